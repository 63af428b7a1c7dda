using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Types
{
    /// <summary>
    /// A date and/or time of the fiscal XML, written with a fixed format in the invariant culture.
    /// The value keeps only the parts the format writes, so the text and the value always agree.
    /// </summary>
    public abstract class FormattedDateTime : IXmlSerializable
    {
        private DateTime _value;

        /// <summary>
        /// Creates a value written with the given format.
        /// </summary>
        protected FormattedDateTime(string format)
        {
            Format = format;
        }

        /// <summary>
        /// The format of the XML text.
        /// </summary>
        public string Format { get; }

        /// <summary>
        /// The value, reduced to the parts the format writes.
        /// </summary>
        public DateTime Value
        {
            get => _value;
            set => _value = Normalize(value);
        }

        /// <summary>
        /// Drops the parts of a value that the format does not write.
        /// </summary>
        protected abstract DateTime Normalize(DateTime value);

        /// <summary>
        /// The XML text.
        /// </summary>
        public override string ToString() => _value.ToString(Format, CultureInfo.InvariantCulture);

        /// <summary>
        /// The plain value; a null reference gives default(DateTime).
        /// </summary>
        public static implicit operator DateTime(FormattedDateTime value) => value?._value ?? default;

        /// <inheritdoc />
        public override bool Equals(object obj) => obj is FormattedDateTime other && other.GetType() == GetType() && other._value == _value;

        /// <inheritdoc />
        public override int GetHashCode() => _value.GetHashCode();

        XmlSchema IXmlSerializable.GetSchema() => null;

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Value = DateTime.ParseExact(reader.ReadElementContentAsString().Trim(), Format, CultureInfo.InvariantCulture);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer) => writer.WriteString(ToString());
    }

    /// <summary>
    /// A date written as ddMMyyyy (e.g. "04012023"); the time of day is dropped.
    /// </summary>
    public class OrderDate : FormattedDateTime
    {
        /// <summary>Default value (for XmlSerializer).</summary>
        public OrderDate() : base("ddMMyyyy") { }

        /// <summary>Keeps the date part of a value.</summary>
        public OrderDate(DateTime value) : this() { Value = value; }

        /// <inheritdoc />
        protected override DateTime Normalize(DateTime value) => new DateTime(value.Year, value.Month, value.Day);

        /// <summary>Keeps the date part of a value.</summary>
        public static implicit operator OrderDate(DateTime value) => new OrderDate(value);
    }

    /// <summary>
    /// A time of day written as HHmmss (e.g. "111006"); the value is that time on 0001-01-01,
    /// without fractions of a second.
    /// </summary>
    public class OrderTime : FormattedDateTime
    {
        /// <summary>Default value (for XmlSerializer).</summary>
        public OrderTime() : base("HHmmss") { }

        /// <summary>Keeps the time of day of a value, in whole seconds.</summary>
        public OrderTime(DateTime value) : this() { Value = value; }

        /// <inheritdoc />
        protected override DateTime Normalize(DateTime value) => new DateTime(1, 1, 1, value.Hour, value.Minute, value.Second);

        /// <summary>Keeps the time of day of a value, in whole seconds.</summary>
        public static implicit operator OrderTime(DateTime value) => new OrderTime(value);
    }

    /// <summary>
    /// A date and time written as ddMMyyyyHHmmss (e.g. "04012023111006"), in whole seconds.
    /// </summary>
    public class OrderDateTime : FormattedDateTime
    {
        /// <summary>Default value (for XmlSerializer).</summary>
        public OrderDateTime() : base("ddMMyyyyHHmmss") { }

        /// <summary>Keeps a value in whole seconds.</summary>
        public OrderDateTime(DateTime value) : this() { Value = value; }

        /// <inheritdoc />
        protected override DateTime Normalize(DateTime value) => new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);

        /// <summary>Keeps a value in whole seconds.</summary>
        public static implicit operator OrderDateTime(DateTime value) => new OrderDateTime(value);
    }
}
