/*
 * Response form codes, written in XML as F14 or J14 rather than as names.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum ResponseDocumentCode
	{
		[XmlEnum("F14")]
		Individual,

		[XmlEnum("J14")]
		Entities,
	}
}
