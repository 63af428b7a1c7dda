using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// Kept out of generated schemas; members serialize as M11/M12.
	/// </summary>
	[XmlType(IncludeInSchema = false)]
	public enum SignerType
	{
		[XmlEnum("M11")]
		Individual,

		[XmlEnum("M12")]
		Entities,

		/// <summary>Alias of Individual: the form carries the signing person's own tax number (no XmlEnum: it writes Individual's code).</summary>
		Director = Individual,

		/// <summary>Alias of Entities: the form carries an organisation's tax number (no XmlEnum: it writes Entities's code).</summary>
		Org = Entities
	}
}
