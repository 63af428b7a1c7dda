using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum FiscalServerConnectionStatus
	{
		[XmlEnum("0")]
		Enabled,

		[XmlEnum("1")]
		Error,

		[XmlEnum("2")]
		NotConnected
	}

	/// <summary>
	/// Serialized as M05x codes; the ordinals 0–2 never appear in XML.
	/// </summary>
	public enum PrroOfflineModeWorkType
	{
		[XmlEnum("M051")]
		NotWorking,

		[XmlEnum("M052")]
		Working,

		[XmlEnum("M053")]
		WorkingWithReservePrro,

		/// <summary>Alias of Working: the register works in the usual way, offline mode included (no XmlEnum: it writes Working's code).</summary>
		WORK_USUAL = Working
	}
}
