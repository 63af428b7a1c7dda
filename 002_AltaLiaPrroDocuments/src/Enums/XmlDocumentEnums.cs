using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// Only the XmlEnum strings are written; member names and ordinals never reach the XML.
	/// </summary>
	public enum XmlDocumentCode
	{
		[XmlEnum("F13")]
		Individual,

		[XmlEnum("J13")]
		Entities
	}

	public enum CheckDocumentSubType
	{
		[XmlEnum("0")]
		CheckGoods,

		[XmlEnum("1")]
		CheckReturn,

		[XmlEnum("2")]
		ServiceDeposit,

		[XmlEnum("3")]
		AdditionalDeposit,

		[XmlEnum("4")]
		ServiceIssue,

		[XmlEnum("5")]
		CheckStorno,
	}

	public enum DocumentClass
	{
		[XmlEnum("0")]
		Check,

		[XmlEnum("1")]
		ZRep
	}

	/// <summary>
	/// Numbering starts at 1, so default(DocumentStan), which is 0, matches no member.
	/// </summary>
	public enum DocumentStan
	{
		[XmlEnum("1")]
		ReportingDocument = 1,

		[XmlEnum("2")]
		NewReportingDocument,

		[XmlEnum("3")]
		ClarifyingDocument
	}
}
