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
		Entities,

		/// <summary>Alias of Entities: the code chosen for an organisation signer (J13) (no XmlEnum: it writes Entities's code).</summary>
		FirstCode = Entities,

		/// <summary>Alias of Individual: the code chosen for an individual signer (F13) (no XmlEnum: it writes Individual's code).</summary>
		SecondCode = Individual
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

		/// <summary>Cash withdrawal (issuance of cash).</summary>
		[XmlEnum("6")]
		CashWithdrawal = 6,

		/// <summary>Currency conversion.</summary>
		[XmlEnum("7")]
		Conversion = 7,

		/// <summary>Corrective check.</summary>
		[XmlEnum("8")]
		Corrective = 8,

		/// <summary>Cash declaration check.</summary>
		[XmlEnum("9")]
		Declaration = 9,

		/// <summary>Double control check.</summary>
		[XmlEnum("10")]
		DoubleControl = 10,

		/// <summary>Alias of CheckGoods: a sale (no XmlEnum: it writes CheckGoods's code).</summary>
		Income = CheckGoods,

		/// <summary>Alias of CheckGoods: a sale (no XmlEnum: it writes CheckGoods's code).</summary>
		Sell = CheckGoods,

		/// <summary>Alias of CheckGoods: a sale (no XmlEnum: it writes CheckGoods's code).</summary>
		Receipt = CheckGoods,

		/// <summary>Alias of CheckReturn: a refund (no XmlEnum: it writes CheckReturn's code).</summary>
		Refund = CheckReturn,

		/// <summary>Alias of CheckReturn: a refund (no XmlEnum: it writes CheckReturn's code).</summary>
		Delivery = CheckReturn,

		/// <summary>Alias of CheckReturn (no XmlEnum: it writes CheckReturn's code).</summary>
		Buy = CheckReturn,

		/// <summary>Alias of ServiceDeposit: cash put into the drawer (no XmlEnum: it writes ServiceDeposit's code).</summary>
		CashIn = ServiceDeposit,

		/// <summary>Alias of ServiceIssue: cash taken out of the drawer (no XmlEnum: it writes ServiceIssue's code).</summary>
		CashOut = ServiceIssue,

		/// <summary>Alias of CheckStorno: cancellation of a check (no XmlEnum: it writes CheckStorno's code).</summary>
		StornoBody = CheckStorno
	}

	public enum DocumentClass
	{
		[XmlEnum("0")]
		Check,

		[XmlEnum("1")]
		ZRep,

		/// <summary>Alias of ZRep (no XmlEnum: it writes ZRep's code).</summary>
		Zreport = ZRep,

		/// <summary>No class known (the default of server replies that omit it).</summary>
		[XmlEnum("-1")]
		UNDEFINED = -1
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
		ClarifyingDocument,

		/// <summary>Alias of ReportingDocument: an ordinary reporting document (no XmlEnum: it writes ReportingDocument's code).</summary>
		No = ReportingDocument
	}
}
