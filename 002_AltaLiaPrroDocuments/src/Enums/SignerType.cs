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
		Entities
	}
}
