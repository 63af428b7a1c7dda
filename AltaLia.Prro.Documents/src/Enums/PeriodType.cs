/*
 * Reporting periods written as 1 to 5; default(PeriodType), which is 0, names no member.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum PeriodType
	{
		[XmlEnum("1")]
		Month = 1,

		[XmlEnum("2")]
		Quarter,

		[XmlEnum("3")]
		Semester,

		[XmlEnum("4")]
		NineMonths,

		[XmlEnum("5")]
		Year
	}
}
