using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using AltaLia.Prro.Documents.Internal.Models.Exceptions;

namespace AltaLia.Prro.Documents.Internal.Types
{
    /// <summary>
    /// A text value of the fiscal XML, written as the element text unchanged. A value longer
    /// than <see cref="MaxLength"/> or shorter than <see cref="MinLength"/> is rejected with a
    /// <see cref="LimitException"/>.
    /// </summary>
    public abstract class LimitedString : IXmlSerializable
    {
        private string _value;

        /// <summary>
        /// Creates an empty value with the given limits.
        /// </summary>
        protected LimitedString(int maxLength, int minLength = 0)
        {
            MaxLength = maxLength;
            MinLength = minLength;
        }

        /// <summary>
        /// Creates a value with the given limits.
        /// </summary>
        protected LimitedString(string value, int maxLength, int minLength = 0)
            : this(maxLength, minLength)
        {
            Value = value;
        }

        /// <summary>
        /// Most characters the value may hold.
        /// </summary>
        public int MaxLength { get; }

        /// <summary>
        /// Fewest characters the value may hold.
        /// </summary>
        public int MinLength { get; }

        /// <summary>
        /// The text; setting a text outside the limits throws <see cref="LimitException"/>.
        /// </summary>
        public string Value
        {
            get => _value;
            set
            {
                if (value != null && (value.Length > MaxLength || value.Length < MinLength))
                {
                    throw new LimitException($"{GetType().Name} must hold {MinLength}..{MaxLength} characters, got {value.Length}", nameof(value));
                }

                _value = value;
            }
        }

        /// <summary>
        /// The XML text (the value itself).
        /// </summary>
        public override string ToString() => _value;

        /// <summary>
        /// The plain text; a null reference gives null.
        /// </summary>
        public static implicit operator string(LimitedString value) => value?._value;

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is LimitedString other && other.GetType() == GetType() && other._value == _value;

        /// <inheritdoc />
        public override int GetHashCode() => _value?.GetHashCode() ?? 0;

        XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Value = reader.ReadElementContentAsString();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer) => writer.WriteString(_value ?? string.Empty);
    }

    /// <summary>
    /// A text of at most 15 characters.
    /// </summary>
    public class LimitedString15 : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public LimitedString15() : base(15, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public LimitedString15(string value) : base(value, 15, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator LimitedString15(string value) => value == null ? null : new LimitedString15(value);
    }

    /// <summary>
    /// A text of at most 64 characters.
    /// </summary>
    public class LimitedString64 : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public LimitedString64() : base(64, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public LimitedString64(string value) : base(value, 64, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator LimitedString64(string value) => value == null ? null : new LimitedString64(value);
    }

    /// <summary>
    /// A text of at most 128 characters.
    /// </summary>
    public class LimitedString128 : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public LimitedString128() : base(128, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public LimitedString128(string value) : base(value, 128, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator LimitedString128(string value) => value == null ? null : new LimitedString128(value);
    }

    /// <summary>
    /// A text of at most 256 characters.
    /// </summary>
    public class LimitedString256 : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public LimitedString256() : base(256, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public LimitedString256(string value) : base(value, 256, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator LimitedString256(string value) => value == null ? null : new LimitedString256(value);
    }

    /// <summary>
    /// A text that must hold at least one character (an empty text throws).
    /// </summary>
    public class AtLeastOneCharacter : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public AtLeastOneCharacter() : base(int.MaxValue, 1) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public AtLeastOneCharacter(string value) : base(value, int.MaxValue, 1) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator AtLeastOneCharacter(string value) => value == null ? null : new AtLeastOneCharacter(value);
    }

    /// <summary>
    /// A DRFO (individual taxpayer) code, e.g. the TIN element; kept as text, leading zeros included.
    /// </summary>
    public class DrfoCode : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public DrfoCode() : base(int.MaxValue, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public DrfoCode(string value) : base(value, int.MaxValue, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator DrfoCode(string value) => value == null ? null : new DrfoCode(value);
    }

    /// <summary>
    /// An IPN (VAT payer) code kept as text, so leading zeros are not lost.
    /// </summary>
    public class ZeroLeadingIpnCode : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public ZeroLeadingIpnCode() : base(int.MaxValue, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public ZeroLeadingIpnCode(string value) : base(value, int.MaxValue, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator ZeroLeadingIpnCode(string value) => value == null ? null : new ZeroLeadingIpnCode(value);
    }

    /// <summary>
    /// A tax number (DRFO or EDRPOU code) kept as text.
    /// </summary>
    public class TaxNumber : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public TaxNumber() : base(int.MaxValue, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public TaxNumber(string value) : base(value, int.MaxValue, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator TaxNumber(string value) => value == null ? null : new TaxNumber(value);
    }

    /// <summary>
    /// The code of a tax office (C_STI_ORIG), kept as text.
    /// </summary>
    public class DpiCode : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public DpiCode() : base(int.MaxValue, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public DpiCode(string value) : base(value, int.MaxValue, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator DpiCode(string value) => value == null ? null : new DpiCode(value);
    }

    /// <summary>
    /// A goods code of the UKTZED nomenclature, kept as text.
    /// </summary>
    public class UktzedCode : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public UktzedCode() : base(int.MaxValue, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public UktzedCode(string value) : base(value, int.MaxValue, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator UktzedCode(string value) => value == null ? null : new UktzedCode(value);
    }

    /// <summary>
    /// A product code of the DKPP classifier, kept as text.
    /// </summary>
    public class UkraineProductCode : LimitedString
    {
        /// <summary>Empty value (for XmlSerializer).</summary>
        public UkraineProductCode() : base(int.MaxValue, 0) { }

        /// <summary>Wraps a text; throws <see cref="AltaLia.Prro.Documents.Internal.Models.Exceptions.LimitException"/> when it breaks the limits.</summary>
        public UkraineProductCode(string value) : base(value, int.MaxValue, 0) { }

        /// <summary>Wraps a text; null stays null (the element is omitted).</summary>
        public static implicit operator UkraineProductCode(string value) => value == null ? null : new UkraineProductCode(value);
    }
}
