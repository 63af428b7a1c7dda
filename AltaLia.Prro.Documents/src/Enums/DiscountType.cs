using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// Codes 0 and 1 equal the ordinals. ReceiptTotal holds this type as nullable.
	/// </summary>
	public enum DiscountType
	{
		[XmlEnum("0")]
		Absolute,

		[XmlEnum("1")]
		Percent,

		/// <summary>Alias of Absolute: a discount given as a sum (no XmlEnum: it writes Absolute's code).</summary>
		Amount = Absolute,

		/// <summary>Alias of Absolute: a discount given as a sum in hryvnias (no XmlEnum: it writes Absolute's code).</summary>
		Grn = Absolute
	}
}
