/*
 * Document subtype codes; every value is set explicitly, and XmlEnum gives the text written.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum XmlDocumentSubType
	{
		[XmlEnum("918")]
		RegisterCashier = 918,

		[XmlEnum("166")]
		RegisterPRRO = 166,

		[XmlEnum("991")]
		Responce = 991,

		[XmlEnum("0")]
		OtherForm = 992,
	}
}
