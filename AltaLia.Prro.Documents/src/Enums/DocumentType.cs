using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// Type of a document (the DOCTYPE element of a CHECK). Only the XmlEnum codes reach the XML;
	/// the aliases carry no XmlEnum and write the code of the member they name.
	/// </summary>
	public enum DocumentType
	{
		/// <summary>No type known (the default of server replies that omit it).</summary>
		[XmlEnum("-1")]
		UNDEFINED = -1,

		/// <summary>An ordinary check (sale, refund, cash in/out, storno: see DOCSUBTYPE).</summary>
		[XmlEnum("0")]
		Receipt = 0,

		/// <summary>Service deposit document.</summary>
		[XmlEnum("1")]
		ServiceIn = 1,

		/// <summary>Service issue document.</summary>
		[XmlEnum("2")]
		ServiceOut = 2,

		/// <summary>Cash balance request.</summary>
		[XmlEnum("3")]
		CashBalanceRequest = 3,

		/// <summary>Cash outflow amount report.</summary>
		[XmlEnum("4")]
		CashOutflowAmountReport = 4,

		/// <summary>Check of the tax service.</summary>
		[XmlEnum("5")]
		TaxServiceCheck = 5,

		/// <summary>Payment of expenses.</summary>
		[XmlEnum("6")]
		PaymentExpenses = 6,

		/// <summary>Opening of a shift.</summary>
		[XmlEnum("100")]
		OpenShift = 100,

		/// <summary>Closing of a shift.</summary>
		[XmlEnum("101")]
		StopCheckbox = 101,

		/// <summary>Start of an offline session.</summary>
		[XmlEnum("102")]
		StartOfflineSession = 102,

		/// <summary>End of an offline session.</summary>
		[XmlEnum("103")]
		StopOfflineSession = 103,

		/// <summary>Alias of Receipt: an ordinary check.</summary>
		Cheque = Receipt,

		/// <summary>Alias of OpenShift: opening of a shift.</summary>
		StartCheckbox = OpenShift,

		/// <summary>Alias of StartOfflineSession: start of an offline session.</summary>
		OfflineReceiptOffline = StartOfflineSession,

		/// <summary>Alias of StopOfflineSession: end of an offline session.</summary>
		OfflineEnd = StopOfflineSession,

		/// <summary>Alias of StopOfflineSession: end of an offline session.</summary>
		OfflineReceiptOnline = StopOfflineSession
	}
}
