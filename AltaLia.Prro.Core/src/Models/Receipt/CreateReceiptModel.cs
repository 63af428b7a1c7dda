using AltaLia.Prro.Documents.Enums;
using System.Collections.Generic;
using AltaLia.Prro.Documents.Models.Receipt;

namespace AltaLia.Prro.Core.Models.Receipt
{
    /// <summary>
    /// The TotalAmount, TotalDiscount and TotalCommission totals are supplied by the caller;
    /// nothing here checks them against the product lines.
    /// </summary>
    public class CreateReceiptModel
    {
        /// <summary>
        /// Общая сумма к оплате/Сумма чека для менджера по онлайн кассам отдает значения вашего округления
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Сумма чека без округления
        /// </summary>
        public decimal? NoRoundAmount { get; set; }

        /// <summary>
        /// Сумма чека с округлением
        /// </summary>
        public decimal? RoundAmount { get; set; }

        /// <summary>
        /// Общая сумма скидки
        /// </summary>
        public decimal TotalDiscount { get; set; }

        /// <summary>
        /// Общая сумма наценки
        /// </summary>
        public decimal TotalCommission { get; set; }

        /// <summary>
        /// Line items of the receipt.
        /// </summary>
        public List<FiscalProduct> Products { get; set; }

        /// <summary>
        /// Payment lines; their TotalPay values are paid amount minus change.
        /// </summary>
        public List<FiscalPayment> PaymentInfos { get; set; }

        /// <summary>
        /// Примечание
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Тип оплаты частями
        /// </summary>
        public PartPayType? PartPayType { get; set; }

        /// <summary>
        /// Сумма оплаты частями
        /// </summary>
        public decimal? PartPaySum { get; set; }

        /// <summary>
        /// Процент оплаты частями
        /// </summary>
        public decimal? PartPayPercent { get; set; }

        /// <summary>
        /// Влияет только на доставку чека, можно игнорировать.
        /// Если есть фискальный номер предоплатного чека - указать
        /// </summary>
        public string PrepaymentFiscalNumber { get; set; }
    }
}
