using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Types
{
    /// <summary>
    /// A decimal written to the fiscal XML with a dot and a fixed number of fraction digits
    /// (e.g. "12.50" for two digits). The value is rounded (half away from zero) to those digits
    /// when set, so the text and the value always agree.
    /// </summary>
    public abstract class FormattedDecimal : IXmlSerializable
    {
        private decimal _value;

        /// <summary>
        /// Creates a zero value with the given number of fraction digits.
        /// </summary>
        protected FormattedDecimal(int digits)
        {
            Digits = digits;
        }

        /// <summary>
        /// Creates a value with the given number of fraction digits.
        /// </summary>
        protected FormattedDecimal(int digits, decimal value)
            : this(digits)
        {
            Value = value;
        }

        /// <summary>
        /// Number of fraction digits written to the XML.
        /// </summary>
        public int Digits { get; }

        /// <summary>
        /// The value, rounded to <see cref="Digits"/> fraction digits.
        /// </summary>
        public decimal Value
        {
            get => _value;
            set => _value = Math.Round(value, Digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The XML text: invariant culture, a dot, exactly <see cref="Digits"/> fraction digits.
        /// </summary>
        public override string ToString() => _value.ToString("F" + Digits.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

        /// <summary>
        /// The plain value; a null reference gives 0.
        /// </summary>
        public static implicit operator decimal(FormattedDecimal value) => value?._value ?? 0m;

        /// <summary>
        /// The plain value; a null reference gives null.
        /// </summary>
        public static implicit operator decimal?(FormattedDecimal value) => value?._value;

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is FormattedDecimal other && other.GetType() == GetType() && other._value == _value;

        /// <inheritdoc />
        public override int GetHashCode() => _value.GetHashCode();

        XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Value = decimal.Parse(reader.ReadElementContentAsString().Trim(), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer) => writer.WriteString(ToString());
    }

    /// <summary>
    /// A whole number in the fiscal XML (no fraction digits), e.g. "1".
    /// </summary>
    public class Decimal0 : FormattedDecimal
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public Decimal0() : base(0) { }

        /// <summary>The value rounded to a whole number.</summary>
        public Decimal0(decimal value) : base(0, value) { }

        /// <summary>Wraps a decimal.</summary>
        public static implicit operator Decimal0(decimal value) => new Decimal0(value);

        /// <summary>Wraps a decimal; null stays null (the element is omitted).</summary>
        public static implicit operator Decimal0(decimal? value) => value.HasValue ? new Decimal0(value.Value) : null;
    }

    /// <summary>
    /// A sum in the fiscal XML with two fraction digits, e.g. "12.50".
    /// </summary>
    public class Decimal2 : FormattedDecimal
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public Decimal2() : base(2) { }

        /// <summary>The value rounded to two fraction digits.</summary>
        public Decimal2(decimal value) : base(2, value) { }

        /// <summary>Wraps a decimal.</summary>
        public static implicit operator Decimal2(decimal value) => new Decimal2(value);

        /// <summary>Wraps a decimal; null stays null (the element is omitted).</summary>
        public static implicit operator Decimal2(decimal? value) => value.HasValue ? new Decimal2(value.Value) : null;
    }

    /// <summary>
    /// A quantity in the fiscal XML with three fraction digits, e.g. "1.500".
    /// </summary>
    public class Decimal3 : FormattedDecimal
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public Decimal3() : base(3) { }

        /// <summary>The value rounded to three fraction digits.</summary>
        public Decimal3(decimal value) : base(3, value) { }

        /// <summary>Wraps a decimal.</summary>
        public static implicit operator Decimal3(decimal value) => new Decimal3(value);

        /// <summary>Wraps a decimal; null stays null (the element is omitted).</summary>
        public static implicit operator Decimal3(decimal? value) => value.HasValue ? new Decimal3(value.Value) : null;
    }

    /// <summary>
    /// A rate in the fiscal XML with eight fraction digits, e.g. "36.56860000".
    /// </summary>
    public class Decimal8 : FormattedDecimal
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public Decimal8() : base(8) { }

        /// <summary>The value rounded to eight fraction digits.</summary>
        public Decimal8(decimal value) : base(8, value) { }

        /// <summary>Wraps a decimal.</summary>
        public static implicit operator Decimal8(decimal value) => new Decimal8(value);

        /// <summary>Wraps a decimal; null stays null (the element is omitted).</summary>
        public static implicit operator Decimal8(decimal? value) => value.HasValue ? new Decimal8(value.Value) : null;
    }
}
