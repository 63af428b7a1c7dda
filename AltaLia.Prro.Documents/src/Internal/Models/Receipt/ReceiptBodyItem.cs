/*
 * Models one CHECKBODY row of a receipt, including its discount fields and a nested list of excise
 * labels. The UKTZED and DKPP setters allow at most one of the two product codes to be set at a
 * time. Derived row types registered by XmlInclude are written with an xsi:type attribute. Those
 * types reuse ToViewModel<T> to copy the shared fields into their own view model type.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Internal.Types;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
	[XmlInclude(typeof(ReceiptPawnshopBodyItem))]
	[XmlInclude(typeof(ReceiptPtksBodyItem))]
	[XmlInclude(typeof(ReceiptCurrencyBuyBodyItem))]
	[XmlInclude(typeof(ReceiptGasBodyItem))]
	[Serializable]
	public class ReceiptBodyItem : IIndexedObject
	{
		[XmlAttribute("ROWNUM")]
		public int Index { get; set; }

		[XmlElement("CODE")]
		public LimitedString64 Code { get; set; }

		[XmlElement("BARCODE")]
		public LimitedString64 Barcode { get; set; }

		/// <summary>
		/// Backing field, so that the setter can check DKPP before storing a value.
		/// </summary>
		private UktzedCode _uktzed;

		/// <summary>
		/// Код товара згідно з УКТ ЗЕД
		/// </summary>
		[XmlElement("UKTZED")]
		public UktzedCode UKTZED
		{
			get => _uktzed;
			// A non-null value is refused while DKPP holds a value, but null is never refused. To
			// switch codes, clear DKPP first. Example: with DKPP set, UKTZED = code throws
			// ArgumentException; after DKPP = null, the same assignment succeeds. When read from
			// XML, a row that carries both elements fails on whichever element is set second.
			set
			{
				if (DKPP != null && value != null)
				{
					throw new ArgumentException("You can set only one of UKTZED and DKPP properties", nameof(UKTZED));
				}

				_uktzed = value;
			}
		}

		private UkraineProductCode _dkpp;

		[XmlElement("DKPP")]
		public UkraineProductCode DKPP
		{
			get => _dkpp;
			// The same rule as the UKTZED setter, checking UKTZED before storing.
			set
			{
				if (UKTZED != null && value != null)
				{
					throw new ArgumentException("You can set only one of UKTZED and DKPP properties", nameof(DKPP));
				}

				_dkpp = value;
			}
		}

		[XmlElement("NAME")]
		public LimitedString128 Name { get; set; }

		[XmlElement("DESCRIPTION")]
		public string Description { get; set; }

		[XmlElement("UNITCD")]
		public LimitedPositiveInteger5 UnitCode { get; set; }

		[XmlElement("UNITNM")]
		public LimitedString64 UnitName { get; set; }

		[XmlElement("AMOUNT")]
		public Decimal3 Amount { get; set; }

		[XmlElement("PRICE")]
		public Decimal2 Price { get; set; }

		[XmlElement("LETTERS")]
		public LimitedString15 Letters { get; set; }

		[XmlElement("COST")]
		public Decimal2 Cost { get; set; }

		[XmlElement("USAGETYPE")]
		public uint? UsageType { get; set; }

		[XmlElement("DISCOUNTTYPE")]
		public DiscountType? DiscountType { get; set; }

		[XmlElement("SUBTOTAL")]
		public Decimal2 SubTotal { get; set; }

		[XmlElement("DISCOUNTNUM")]
		public uint? DiscountNumber { get; set; }

		[XmlElement("DISCOUNTTAX")]
		public char? DiscountTax { get; set; }

		[XmlElement("DISCOUNTPERCENT")]
		public Decimal2 DiscountPercent { get; set; }

		[XmlElement("DISCOUNTSUM")]
		public Decimal2 DiscountSum { get; set; }

		[XmlElement("PARTPAYSUM")]
		public Decimal2 PartPaySum { get; set; }

		[XmlElement("COMMENT")]
		public string Comment { get; set; }

		/// <summary>
		/// EXCISELABELS wraps ROW children, and each child carries its own ROWNUM.
		/// </summary>
		[XmlArray("EXCISELABELS")]
		[XmlArrayItem(ElementName = "ROW")]
		public IndexedList<ReceiptBodyItemExciseLabel> ExciseLabels { get; set; }

		/// <summary>
		/// Index is not carried over; rows in the view model are identified by list position only.
		/// Derived rows override it to add their own fields.
		/// </summary>
		public virtual AltaLia.Prro.Documents.Models.Receipt.ReceiptBodyItem ToViewModel() =>
			ToViewModel<AltaLia.Prro.Documents.Models.Receipt.ReceiptBodyItem>();

		/// <summary>
		/// The common row fields on a new view model of type <typeparamref name="T"/>.
		/// </summary>
		protected T ToViewModel<T>() where T : AltaLia.Prro.Documents.Models.Receipt.ReceiptBodyItem, new()
		{
			// The new() constraint lets this base method create the derived view model, so the
			// shared fields are filled in one place. Both product codes are copied as they are,
			// and the setter guards mean at most one of them is non-null. A null ExciseLabels
			// stays null, while an empty list becomes an empty list.
			return new T
			{
				Code = Code,
				Barcode = Barcode,
				Uktzed = UKTZED,
				Dkpp = DKPP,
				Name = Name,
				Description = Description,
				UnitCode = UnitCode,
				UnitName = UnitName,
				Amount = Amount,
				Price = Price,
				Letters = Letters,
				Cost = Cost,
				UsageType = UsageType,
				DiscountType = DiscountType,
				SubTotal = SubTotal,
				DiscountNumber = DiscountNumber,
				DiscountTax = DiscountTax,
				DiscountPercent = DiscountPercent,
				DiscountSum = DiscountSum,
				Comment = Comment,
				PartPaySum = PartPaySum,
				ExciseLabels = ExciseLabels?.Select(x => x.ToViewModel()).ToList(),
			};
		}
	}
}
