/*
 * Holds one tax line of a receipt as a mutable value object. Clone and ToInternalModel copy all
 * nine properties into a new public or internal instance. Equals and GetHashCode use those same
 * nine, so items with equal fields count as one key in sets and dictionaries.
 */
using AltaLia.Prro.Documents.Internal.Models.Receipt;
using System;

namespace AltaLia.Prro.Documents.Models.Receipt
{
    public class ReceiptTaxItem : IEquatable<ReceiptTaxItem>
    {
        public uint Type { get; set; }
        public string Name { get; set; }
        public string Letter { get; set; }
        public decimal Percent { get; set; }
        public bool Sign { get; set; }
        public decimal Turnover { get; set; }
        public decimal TurnoverDiscount { get; set; }
        public decimal? SourceSum { get; set; }
        public decimal Sum { get; set; }

        public ReceiptTaxItem()
        { }

        /// <summary>
        /// Every property is a value type or an immutable string, so the copy shares nothing
        /// mutable with the source.
        /// </summary>
        public ReceiptTaxItem Clone() =>
            new ReceiptTaxItem()
            {
                Type = Type,
                Name = Name,
                Letter = Letter,
                Percent = Percent,
                Sign = Sign,
                Turnover = Turnover,
                TurnoverDiscount = TurnoverDiscount,
                SourceSum = SourceSum,
                Sum = Sum
            };

        /// <summary>
        /// The target is qualified because the bare name resolves to this class; a new property
        /// needs an assignment here or conversion drops it.
        /// </summary>
        public Internal.Models.Receipt.ReceiptTaxItem ToInternalModel() =>
            new Internal.Models.Receipt.ReceiptTaxItem()
            {
                Type = Type,
                Name = Name,
                Letter = Letter,
                Percent = Percent,
                Sign = Sign,
                Turnover = Turnover,
                TurnoverDiscount = TurnoverDiscount,
                SourceSum = SourceSum,
                Sum = Sum
            };

        public bool Equals(ReceiptTaxItem other)
        {
            // This is a reference test since == is not overloaded, so null yields false instead of
            // throwing.
            if (other == null)
                return false;

            // Decimal == compares values, so 1.0 matches 1.00; a null SourceSum matches only null,
            // not 0.
            return
            other.Type == Type &&
            other.Name == Name &&
            other.Letter == Letter &&
            other.Percent == Percent &&
            other.Sign == Sign &&
            other.Turnover == Turnover &&
            other.TurnoverDiscount == TurnoverDiscount &&
            other.SourceSum == SourceSum &&
            other.Sum == Sum;
        }

        public override bool Equals(object obj) => Equals(obj as ReceiptTaxItem);

        public override int GetHashCode() => (Sum, Type, Name, Letter, Percent, Sign, Turnover, TurnoverDiscount, SourceSum).GetHashCode();
    }
}
