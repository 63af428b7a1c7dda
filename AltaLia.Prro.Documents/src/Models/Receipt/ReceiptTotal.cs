/*
 * Holds a receipt's totals: the overall sum plus optional pawnshop, rounding, untaxed, discount
 * and partial-payment figures and a prepayment fiscal number. ToInternalModel copies all sixteen
 * properties into the internal model. Equals and GetHashCode compare the same sixteen, so equal
 * totals act as one key.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Internal.Models.Receipt;
using System;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    public class ReceiptTotal : IEquatable<ReceiptTotal>
    {
        public decimal TotalSum { get; set; }
        public decimal? PawnshopSumIssued { get; set; }
        public decimal? PawnshopSumReceived { get; set; }
        public decimal? RoundSum { get; set; }
        public decimal? NoRoundSum { get; set; }
        public decimal? NoTaxSum { get; set; }
        public decimal Commission { get; set; }
        public uint? UsageType { get; set; }
        public decimal? SubCheck { get; set; }
        public DiscountType? DiscountType { get; set; }
        public decimal? DiscountPercent { get; set; }
        public decimal DiscountSum { get; set; }
        public decimal? PartPaySum { get; set; }
        public decimal? PartPayPercent { get; set; }
        public PartPayType? PartPayType { get; set; }
        public string PrepaymentFiscalNumber { get; set; }

        public ReceiptTotal()
        { }

        /// <summary>
        /// The bare ReceiptTotal name resolves to this class, so the internal target is qualified;
        /// any property added to this class needs a matching assignment here, or conversion leaves
        /// it at its default.
        /// </summary>
        public Internal.Models.Receipt.ReceiptTotal ToInternalModel() =>
            new Internal.Models.Receipt.ReceiptTotal()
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
                PrepaymentFiscalNumber = PrepaymentFiscalNumber
            };

        public bool Equals(ReceiptTotal other)
        {
            // No == operator is defined, so this is a reference test and a null argument returns
            // false.
            if (other == null)
                return false;

            // A nullable field matches only when both sides are null or both hold equal values, so
            // a RoundSum of null differs from 0. PrepaymentFiscalNumber is compared by ordinal,
            // case-sensitive string equality.
            return
                other.TotalSum == TotalSum &&
                other.PawnshopSumIssued == PawnshopSumIssued &&
                other.PawnshopSumReceived == PawnshopSumReceived &&
                other.RoundSum == RoundSum &&
                other.NoRoundSum == NoRoundSum &&
                other.NoTaxSum == NoTaxSum &&
                other.Commission == Commission &&
                other.UsageType == UsageType &&
                other.SubCheck == SubCheck &&
                other.DiscountType == DiscountType &&
                other.DiscountPercent == DiscountPercent &&
                other.DiscountSum == DiscountSum &&
                other.PartPaySum == PartPaySum &&
                other.PartPayPercent == PartPayPercent &&
                other.PartPayType == PartPayType &&
                other.PrepaymentFiscalNumber == PrepaymentFiscalNumber;
        }

        /// <summary>
        /// The as cast turns any object that is not a ReceiptTotal, including null, into null,
        /// which the typed Equals reports as unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ReceiptTotal);

        /// <summary>
        /// Element order differs from Equals (DiscountSum before DiscountPercent), which is
        /// harmless because equal objects still produce equal tuples. Equal decimals such as 2.0
        /// and 2.00 hash alike, which keeps hashing consistent with Equals.
        /// </summary>
        public override int GetHashCode() => (TotalSum, PawnshopSumIssued, PawnshopSumReceived, RoundSum, NoRoundSum, NoTaxSum, Commission, UsageType, SubCheck, DiscountType, DiscountSum, DiscountPercent, PartPaySum, PartPayPercent, PartPayType, PrepaymentFiscalNumber).GetHashCode();
    }
}
