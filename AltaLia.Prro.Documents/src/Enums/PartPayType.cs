/*
 * Part-payment kinds numbered from 1, each matching its XmlEnum text.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum PartPayType
	{
		[XmlEnum("1")]
		Prepayment = 1,

		[XmlEnum("2")]
		FinalPayment,

		[XmlEnum("3")]
		NextPayment
	}
}
