/*
 * Public form of a Z report's payment totals, with nested payment forms and taxes. ToInternalModel
 * converts it into the internal model and in turn calls ToInternalModel on every ZReportPayForm
 * and ZReportTax it holds. Equals and GetHashCode read the same set of fields and walk both lists
 * element by element in order, so values that Equals accepts also hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models.ZReport;
    using IndexedList = AltaLia.Prro.Documents.Internal.Models.IndexedList<AltaLia.Prro.Documents.Internal.Models.ZReport.ZReportPayForm>;
    using TaxIndexedList = AltaLia.Prro.Documents.Internal.Models.IndexedList<AltaLia.Prro.Documents.Internal.Models.ZReport.ZReportTax>;

    public class ZReportPay : IEquatable<ZReportPay>
    {
        public decimal Sum { get; set; }

        /// <summary>
        /// Сумма выданная ломбардом
        /// </summary>
        public decimal PawnshopSumIssued { get; set; }

        /// <summary>
        /// Сумма полученная ломбардом
        /// </summary>
        public decimal PawnshopSumReceived { get; set; }

        /// <summary>
        /// Сумма приходов с округлением
        /// </summary>
        public decimal RoundSum { get; set; }

        /// <summary>
        /// Сумма приходов без округления
        /// </summary>
        public decimal NoRoundSum { get; set; }

        /// <summary>
        /// Количество документов
        /// </summary>
        public uint OrdersCount { get; set; }

        /// <summary>
        /// Курсовая стоимость
        /// </summary>
        public uint TotalCurrencyCost { get; set; }

        /// <summary>
        /// Общая сумма валюты
        /// </summary>
        public decimal TotalCurrencySum { get; set; }

        /// <summary>
        /// Общая сумма комиссии
        /// </summary>
        public decimal TotalCurrencyCommission { get; set; }

        /// <summary>
        /// Null and empty are kept apart here and in ToInternalModel. GetHashCode, however, gives
        /// both 0, and Equals reads a null list on this side as empty.
        /// </summary>
        public List<ZReportPayForm>? PayForms { get; set; }

        public List<ZReportTax>? Taxes { get; set; }

        public ZReportPay()
        { }

        /// <summary>
        /// Scalars copy straight across. Each list that is present is rebuilt in the same order
        /// from its elements' internal models and cast to the matching IndexedList type, while a
        /// null list stays null.
        /// </summary>
        public Internal.ZReportPay ToInternalModel() => new Internal.ZReportPay
        {
            Sum = Sum,
            PawnshopSumIssued = PawnshopSumIssued,
            PawnshopSumReceived = PawnshopSumReceived,
            RoundSum = RoundSum,
            NoRoundSum = NoRoundSum,
            OrdersCount = OrdersCount,
            TotalCurrencyCost = TotalCurrencyCost,
            TotalCurrencySum = TotalCurrencySum,
            TotalCurrencyCommission = TotalCurrencyCommission,
            PayForms = PayForms == null ? null : (IndexedList)PayForms.Select(x => x.ToInternalModel()).ToList(),
            Taxes = Taxes == null ? null : (TaxIndexedList)Taxes.Select(x => x.ToInternalModel()).ToList()
        };

        public bool Equals(ZReportPay? other)
        {
            if (other == null)
                return false;

            // When other's list is null, the lists match only if this one is null too; otherwise
            // each element is compared in order through its own Equals. For example,
            // other.PayForms holding [] and PayForms null compare equal, since the null is read as
            // an empty list.
            return
                other.Sum == Sum
                && other.PawnshopSumIssued == PawnshopSumIssued
                && other.PawnshopSumReceived == PawnshopSumReceived
                && other.RoundSum == RoundSum
                && other.NoRoundSum == NoRoundSum
                && other.TotalCurrencySum == TotalCurrencySum
                && other.TotalCurrencyCost == TotalCurrencyCost
                && other.TotalCurrencyCommission == TotalCurrencyCommission
                && (other.PayForms?.SequenceEqual(PayForms ?? new List<ZReportPayForm>()) ?? other.PayForms == PayForms)
                && (other.Taxes?.SequenceEqual(Taxes ?? new List<ZReportTax>()) ?? other.Taxes == Taxes);
        }

        /// <summary>
        /// The as cast turns null, or any object that is not a ZReportPay, into null, which the
        /// typed Equals answers with false.
        /// </summary>
        public override bool Equals(object? obj) => Equals(obj as ZReportPay);

        /// <summary>
        /// The lists are hashed by their elements, as Equals compares them.
        /// </summary>
        public override int GetHashCode() => (Sum, PawnshopSumIssued, PawnshopSumReceived, RoundSum, NoRoundSum, TotalCurrencySum, TotalCurrencyCost,
            (TotalCurrencyCommission, PayForms?.Aggregate(0, (hash, form) => HashCode.Combine(hash, form)) ?? 0, Taxes?.Aggregate(0, (hash, tax) => HashCode.Combine(hash, tax)) ?? 0)).GetHashCode();
    }
}
