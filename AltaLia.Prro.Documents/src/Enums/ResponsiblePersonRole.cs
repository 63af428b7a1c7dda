/*
 * Roles numbered 0 to 3; with no XmlEnum, XML holds the member names.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum ResponsiblePersonRole
	{
		None,
		Cashier,
		ChiefCashier,
		Stoppage
	}
}
