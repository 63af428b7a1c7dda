using System;
using System.Xml.Serialization;
using ViewModelsNs = AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Internal.Types;
using AltaLia.Prro.Documents.Enums;

#nullable enable
namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
	/// <summary>
	/// XML form of the receipt totals block. The element names are the fixed wire names, so a
	/// property can be renamed but an element string cannot.
	/// </summary>
	[Serializable]
	public class ReceiptTotal
	{
		[XmlElement("SUM")]
		public Decimal2 TotalSum { get; set; }

		[XmlElement("PWNSUMISSUED")]
		public Decimal2 PawnshopSumIssued { get; set; }

		[XmlElement("PWNSUMRECEIVED")]
		public Decimal2 PawnshopSumReceived { get; set; }

		[XmlElement("RNDSUM")]
		public Decimal2 RoundSum { get; set; }

		[XmlElement("NORNDSUM")]
		public Decimal2 NoRoundSum { get; set; }

		[XmlElement("NOTAXSUM")]
		public Decimal2 NoTaxSum { get; set; }

		[XmlElement("COMMISSION")]
		public Decimal2 Commission { get; set; }

		[XmlElement("USAGETYPE")]
		public UInt32? UsageType { get; set; }

		[XmlElement("SUBCHECK")]
		public Decimal2 SubCheck { get; set; }

		[XmlElement("DISCOUNTTYPE")]
		public DiscountType? DiscountType { get; set; }

		[XmlElement("DISCOUNTPERCENT")]
		public Decimal2 DiscountPercent { get; set; }

		[XmlElement("DISCOUNTSUM")]
		public Decimal2 DiscountSum { get; set; }

		[XmlElement("PARTPAYTYPE")]
		public PartPayType? PartPayType { get; set; }

		[XmlElement("PARTPAYPERCENT")]
		public Decimal2 PartPayPercent { get; set; }

		[XmlElement("PARTPAYSUM")]
		public Decimal2 PartPaySum { get; set; }

		/// <summary>
		/// The property name differs from its element PARTPAYORDPREPAYNUM; only the element string
		/// reaches the XML.
		/// </summary>
		[XmlElement("PARTPAYORDPREPAYNUM")]
		public LimitedString128 PrepaymentFiscalNumber { get; set; }

		/// <summary>
		/// Maps to the public view model. Each Decimal2 becomes a decimal through FormattedDecimal
		/// (a nullable one stays null when its element is absent), and the prepayment number becomes
		/// a string through LimitedString. UsageType and the two enums are copied unchanged, so null
		/// stays null.
		/// </summary>
		public ViewModelsNs.ReceiptTotal ToViewModel()
		{
			return new ViewModelsNs.ReceiptTotal
			{
				TotalSum = TotalSum,
				PawnshopSumIssued = PawnshopSumIssued,
				PawnshopSumReceived = PawnshopSumReceived,
				RoundSum = RoundSum,
				NoRoundSum = NoRoundSum,
				NoTaxSum = NoTaxSum,
				Commission = Commission,
				UsageType = UsageType,
				SubCheck = SubCheck,
				DiscountType = DiscountType,
				DiscountPercent = DiscountPercent,
				DiscountSum = DiscountSum,
				PartPaySum = PartPaySum,
				PartPayPercent = PartPayPercent,
				PartPayType = PartPayType,
				PrepaymentFiscalNumber = PrepaymentFiscalNumber,
			};
		}
	}
}
