using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using AltaLia.Prro.Documents.Internal.Models.Exceptions;

namespace AltaLia.Prro.Documents.Internal.Types
{
    /// <summary>
    /// A non-negative whole number of the fiscal XML, written as plain digits without padding.
    /// A value outside 0..<see cref="MaxValue"/> is rejected with a <see cref="LimitException"/>.
    /// </summary>
    public abstract class LimitedPositiveInteger : IXmlSerializable
    {
        private int _value;

        /// <summary>
        /// Creates a zero value with the given upper limit.
        /// </summary>
        protected LimitedPositiveInteger(int maxValue)
        {
            MaxValue = maxValue;
        }

        /// <summary>
        /// Creates a value with the given upper limit.
        /// </summary>
        protected LimitedPositiveInteger(int value, int maxValue)
            : this(maxValue)
        {
            Value = value;
        }

        /// <summary>
        /// Largest value allowed.
        /// </summary>
        public int MaxValue { get; }

        /// <summary>
        /// The number; setting one outside 0..MaxValue throws <see cref="LimitException"/>.
        /// </summary>
        public int Value
        {
            get => _value;
            set
            {
                if (value < 0 || value > MaxValue)
                {
                    throw new LimitException($"{GetType().Name} must be within 0..{MaxValue}, got {value}", nameof(value));
                }

                _value = value;
            }
        }

        /// <summary>
        /// The XML text (plain digits).
        /// </summary>
        public override string ToString() => _value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// The plain number; a null reference gives 0.
        /// </summary>
        public static implicit operator int(LimitedPositiveInteger value) => value?._value ?? 0;

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is LimitedPositiveInteger other && other.GetType() == GetType() && other._value == _value;

        /// <inheritdoc />
        public override int GetHashCode() => _value.GetHashCode();

        XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Value = int.Parse(reader.ReadElementContentAsString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer) => writer.WriteString(ToString());
    }

    /// <summary>
    /// A whole number of at most five digits (0..99999), e.g. a unit code.
    /// </summary>
    public class LimitedPositiveInteger5 : LimitedPositiveInteger
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public LimitedPositiveInteger5() : base(99999) { }

        /// <summary>Wraps a number; throws when it is outside 0..99999.</summary>
        public LimitedPositiveInteger5(int value) : base(value, 99999) { }

        /// <summary>Wraps a number.</summary>
        public static implicit operator LimitedPositiveInteger5(int value) => new LimitedPositiveInteger5(value);

        /// <summary>Wraps a number; null stays null (the element is omitted).</summary>
        public static implicit operator LimitedPositiveInteger5(uint? value) => value.HasValue ? new LimitedPositiveInteger5(checked((int)value.Value)) : null;

        /// <summary>The plain number; a null reference gives null.</summary>
        public static implicit operator uint?(LimitedPositiveInteger5 value) => value == null ? null : (uint)value.Value;

        /// <summary>The plain number; a null reference gives 0.</summary>
        public static implicit operator uint(LimitedPositiveInteger5 value) => (uint)(value?.Value ?? 0);
    }

    /// <summary>
    /// A whole number of at most two digits (0..99), e.g. a region or district code.
    /// </summary>
    public class LimitedPositiveInteger99 : LimitedPositiveInteger
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public LimitedPositiveInteger99() : base(99) { }

        /// <summary>Wraps a number; throws when it is outside 0..99.</summary>
        public LimitedPositiveInteger99(int value) : base(value, 99) { }

        /// <summary>Wraps a number.</summary>
        public static implicit operator LimitedPositiveInteger99(int value) => new LimitedPositiveInteger99(value);
    }

    /// <summary>
    /// The month of a reporting period (PERIOD_MONTH), 1..12, written as plain digits.
    /// </summary>
    public class ReportingMonth : LimitedPositiveInteger
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public ReportingMonth() : base(12) { }

        /// <summary>Takes the month of a date.</summary>
        public ReportingMonth(DateTime date) : base(date.Month, 12) { }

        /// <summary>Takes the month of a date.</summary>
        public static implicit operator ReportingMonth(DateTime date) => new ReportingMonth(date);
    }

    /// <summary>
    /// The year of a reporting period (PERIOD_YEAR), written as four digits.
    /// </summary>
    public class ReportingYear : LimitedPositiveInteger
    {
        /// <summary>Zero value (for XmlSerializer).</summary>
        public ReportingYear() : base(9999) { }

        /// <summary>Takes the year of a date.</summary>
        public ReportingYear(DateTime date) : base(date.Year, 9999) { }

        /// <summary>Takes the year of a date.</summary>
        public static implicit operator ReportingYear(DateTime date) => new ReportingYear(date);
    }
}
