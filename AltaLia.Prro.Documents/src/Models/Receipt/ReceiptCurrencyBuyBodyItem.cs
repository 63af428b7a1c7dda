using System;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    /// <summary>
    /// Currency-exchange line of a receipt. It carries both sides of the exchange, the rate with
    /// its timestamp, and the resulting sums in foreign and national currency.
    /// </summary>
    public class ReceiptCurrencyBuyBodyItem : ReceiptBodyItem
    {
        /// <summary>
        /// Код валюты, в которой совершается покупка
        /// </summary>
        public uint InCurrencyCode { get; set; }
        /// <summary>
        /// Условное буквенное обозначение валюты (код валюты по ISO 4217), в которой совершается покупка
        /// </summary>
        public string InCurrencySymbolicCode { get; set; }
        /// <summary>
        /// Наименование валюты, в которой совершается покупка
        /// </summary>
        public string InCurrencyName { get; set; }
        /// <summary>
        /// Код типа операции с иностранной валютой (0 — покупка иностранной валюты за национальную валюту, 1 — покупка одной иностранной валюты за другую иностранную валюту)
        /// </summary>
        public uint CurrencyOerationType { get; set; }
        /// <summary>
        /// Код валюты, в которой рассчитывается покупка
        /// </summary>
        public uint OutCurrencyCode { get; set; }
        /// <summary>
        /// Условное буквенное обозначение валюты (код валюты по ISO 4217), в которой рассчитывается покупка
        /// </summary>
        public string OutCurrencySymbolicCode { get; set; }
        /// <summary>
        /// Наименование валюты, в которой рассчитывается покупка
        /// </summary>
        public string OutCurrencyName { get; set; }
        /// <summary>
        /// Курс валют
        /// </summary>
        public decimal CurrencyCource { get; set; }
        /// <summary>
        /// Дата и время курса валют
        /// </summary>
        public DateTime CurrencyCourceDateTime { get; set; }
        /// <summary>
        /// Сумма в иностранной валюте
        /// </summary>
        public decimal CurrencyForeignSum { get; set; }
        /// <summary>
        /// Сумма в национальной валюте
        /// </summary>
        public decimal CurrencyNationalSum { get; set; }
        /// <summary>
        /// Комиссия за конвертацию валюты
        /// </summary>
        public decimal CurrencyConvertaionCommission { get; set; }
        /// <summary>
        /// Количество валютных операций (если >1, то формат записи: &lt;номер валютной операции&gt;:&lt;количество валютных операций&gt;)
        /// </summary>
        public uint CurrencyOperationsCount { get; set; }
        /// <summary>
        /// Признак отказа от обмена
        /// </summary>
        public bool CurrencyRefuseSell { get; set; }

        /// <summary>
        /// Copies the common line fields and every property one to one into the internal
        /// currency-exchange item. Values are passed as they are, so sums, rate and commission must
        /// already be consistent when this is called. A property added here must also be added below, or it will not reach the fiscal
        /// document.
        /// </summary>
        public override Prro.Documents.Internal.Models.Receipt.ReceiptCurrencyBuyBodyItem ToInternalModel()
        {
            // CurrencyOerationType is passed through unchecked. Per its summary, 0 means foreign
            // currency bought for national and 1 means one foreign currency bought for another.
            var item = ToInternalModel<Prro.Documents.Internal.Models.Receipt.ReceiptCurrencyBuyBodyItem>();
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
