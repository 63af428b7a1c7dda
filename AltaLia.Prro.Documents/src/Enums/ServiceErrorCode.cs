/*
 * Service error codes written as their numbers; the explicit values -1, 1 and 100 keep each member
 * equal to its XmlEnum text.
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	public enum ServiceErrorCode
	{
		[XmlEnum("0")]
		Ok,

		[XmlEnum("-1")]
		GeneralError = -1,

		/// <summary>
		/// Set explicitly because after -1 the next implicit value would be 0, the same as Ok.
		/// </summary>
		[XmlEnum("1")]
		InvalidFullPrice = 1,

		[XmlEnum("2")]
		InvalidTotalPrice,

		[XmlEnum("3")]
		InvalidTotalSum,

		[XmlEnum("4")]
		InvalidTotalDiscount,

		[XmlEnum("5")]
		InvalidPayment,

		[XmlEnum("6")]
		ProductNotExistInReceipt,

		[XmlEnum("7")]
		ProductWasRefund,

		[XmlEnum("8")]
		NotFoundReceipt,

		[XmlEnum("9")]
		BadLastShiftReceipt,

		[XmlEnum("100")]
		ShiftNotOpened = 100
	}
}
