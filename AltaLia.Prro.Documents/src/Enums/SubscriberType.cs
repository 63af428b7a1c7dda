using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// Serialized as M01/M02; the ordinals 0 and 1 are not written.
	/// </summary>
	public enum SubscriberType
	{
		[XmlEnum("M01")]
		Individual,

		[XmlEnum("M02")]
		Entities,

		/// <summary>Alias of Individual (no XmlEnum: it writes Individual's code).</summary>
		Taxpayer = Individual,

		/// <summary>Alias of Entities: chosen for an organisation signer (no XmlEnum: it writes Entities's code).</summary>
		AgentTaxService = Entities
	}
}
