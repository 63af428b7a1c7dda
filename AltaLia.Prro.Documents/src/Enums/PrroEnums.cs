using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// IncludeInSchema = false keeps this type out of generated XML schemas. Instances are still
	/// written as M01x codes.
	/// </summary>
	[XmlType(IncludeInSchema = false)]
	public enum CreatePrroFormActionType
	{
		[XmlEnum("M011")]
		Registration,

		[XmlEnum("M012")]
		CancellationRegistration,

		[XmlEnum("M013")]
		ReRegistration,

		[XmlEnum("M014")]
		ResumptionWork,

		[XmlEnum("M015")]
		Changes,

		/// <summary>Alias of Registration (no XmlEnum: it writes Registration's code).</summary>
		RegisterNew = Registration
	}

	[XmlType(IncludeInSchema = false)]
	public enum PrroType
	{
		[XmlEnum("M041")]
		Stationary,

		[XmlEnum("M042")]
		Movable,

		[XmlEnum("M043")]
		SelfServiceCheckout,

		[XmlEnum("M044")]
		InternetTrade,

		/// <summary>Alias of Stationary: a single stationary checkout (no XmlEnum: it writes Stationary's code).</summary>
		PaymentTerminalSingle = Stationary
	}

	/// <summary>
	/// Values are set explicitly, so the number equals the XML code: 2 and 4.
	/// </summary>
	public enum XmlDocumentVersion
	{
		[XmlEnum("2")]
		RegisterCashier = 2,

		[XmlEnum("4")]
		RegisterPrro = 4,
	}
}
