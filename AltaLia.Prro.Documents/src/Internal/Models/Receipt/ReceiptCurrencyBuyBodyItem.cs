using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.Receipt
{
    using Models = AltaLia.Prro.Documents.Models.Receipt;

    /// <summary>
    /// Информация о покупке иностранной валюты
    /// </summary>
    [Serializable]
    public class ReceiptCurrencyBuyBodyItem
        : ReceiptBodyItem
    {
        /// <summary>
        /// Код покупаемой (входящей) валюты
        /// </summary>
        [XmlElement("VALCD")]
        public uint InCurrencyCode { get; set; }

        /// <summary>
        /// Символьный код покупаемой (входящей) валюты
        /// </summary>
        [XmlElement("VALSYMCD")]
        public LimitedString64 InCurrencySymbolicCode { get; set; }

        /// <summary>
        /// Наименование покупаемой (входящей) валюты
        /// </summary>
        [XmlElement("VALNM")]
        public String InCurrencyName { get; set; }

        /// <summary>
        /// Вид операции с валютой.
        /// 1 - покупка наличных
        /// 2 - покупка безналичной валюты
        /// </summary>
        [XmlElement("VALOPERTYPE")]
        public uint CurrencyOerationType { get; set; }

        /// <summary>
        /// Код проданной (исходящей) валюты
        /// </summary>
        [XmlElement("VALOUTCD")]
        public uint OutCurrencyCode { get; set; }

        /// <summary>
        /// Символьный код проданной (исходящей) валюты
        /// </summary>
        [XmlElement("VALOUTSYMCD")]
        public LimitedString64 OutCurrencySymbolicCode { get; set; }

        /// <summary>
        /// Наименование проданной (исходящей) валюты
        /// </summary>
        [XmlElement("VALOUTNM")]
        public String OutCurrencyName { get; set; }

        /// <summary>
        /// Курс покупки валюты к гривне
        /// </summary>
        [XmlElement("VALCOURSE")]
        public Decimal8 CurrencyCource { get; set; }

        /// <summary>
        /// Дата и время получения курса валюты.
        /// </summary>
        [XmlElement("VALCOURSEDATE")]
        public OrderDateTime CurrencyCourceDateTime { get; set; }

        /// <summary>
        /// Сумма в иностранной валюте
        /// </summary>
        [XmlElement("VALFOREIGNSUM")]
        public Decimal2 CurrencyForeignSum { get; set; }

        /// <summary>
        /// Сумма в гривне
        /// </summary>
        [XmlElement("VALNATIONALSUM")]
        public Decimal2 CurrencyNationalSum { get; set; }

        /// <summary>
        /// Комиссионные платы за обмен валюты
        /// </summary>
        [XmlElement("VALCOMMISSION")]
        public Decimal2 CurrencyConvertaionCommission { get; set; }

        /// <summary>
        /// Количество операций
        /// </summary>
        [XmlElement("VALOPERCNT")]
        public LimitedPositiveInteger5 CurrencyOperationsCount { get; set; }

        /// <summary>
        /// Возможность отказа от обратной продаж
        /// </summary>
        [XmlElement("VALREFUSESELL")]
        public bool CurrencyRefuseSell { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create this item while reading
        /// the VALCD, VALOUTCD and other elements, so it must stay even though it does nothing
        /// beyond calling the base.
        /// </summary>
        public ReceiptCurrencyBuyBodyItem()
            : base()
        { }

        /// <summary>
        /// Overrides the base ToViewModel, so a caller holding a ReceiptBodyItem reference gets this
        /// mapping too: the common row fields and the currency fields. The property names keep
        /// their spelling (CurrencyOerationType, CurrencyCource, CurrencyConvertaionCommission) on
        /// both sides, so a rename has to touch the view model too.
        /// </summary>
        public override Models.ReceiptCurrencyBuyBodyItem ToViewModel()
        {
            var item = ToViewModel<Models.ReceiptCurrencyBuyBodyItem>();
            item.InCurrencyCode = InCurrencyCode;
            item.InCurrencySymbolicCode = InCurrencySymbolicCode;
            item.InCurrencyName = InCurrencyName;
            item.CurrencyOerationType = CurrencyOerationType;
            item.OutCurrencyCode = OutCurrencyCode;
            item.OutCurrencySymbolicCode = OutCurrencySymbolicCode;
            item.OutCurrencyName = OutCurrencyName;
            item.CurrencyCource = CurrencyCource;
            item.CurrencyCourceDateTime = CurrencyCourceDateTime;
            item.CurrencyForeignSum = CurrencyForeignSum;
            item.CurrencyNationalSum = CurrencyNationalSum;
            item.CurrencyConvertaionCommission = CurrencyConvertaionCommission;
            item.CurrencyOperationsCount = CurrencyOperationsCount;
            item.CurrencyRefuseSell = CurrencyRefuseSell;
            return item;
        }
    }
}
