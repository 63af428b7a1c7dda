/*
 * Extension helpers that compare two receipt tax items on letter, name, percent and type, and map
 * a tax type to its display name.
 */
using System;
using AltaLia.Prro.Core.Enums;
using AltaLia.Prro.Documents.Models.Receipt;

namespace AltaLia.Prro.Core.Utils
{
    internal static class ReceiptTaxUtils
    {
        /// <summary>
        /// Letters and names match ignoring case under invariant culture, so "a" and "A" count as
        /// the same group letter.
        /// </summary>
        private const StringComparison StringComparison = System.StringComparison.InvariantCultureIgnoreCase;

        public static bool IsTaxGroupEqual(this ReceiptTaxItem x, ReceiptTaxItem y)
        {
            // All four parts must match; a null Letter or Name on x throws, while a null on y just
            // gives false.
            return x.IsTaxGroupLetterEqual(y) &&
                   x.IsTaxGroupNameEqual(y) &&
                   x.Percent == y.Percent &&
                   x.Type == y.Type;
        }

        public static bool IsTaxGroupTypeEqual(this ReceiptTaxItem x, ReceiptTaxItem y)
        {
            return x.Type == y.Type;
        }

        public static bool IsTaxGroupLetterEqual(this ReceiptTaxItem x, ReceiptTaxItem y)
        {
            return x.Letter.Equals(y.Letter, StringComparison);
        }

        public static bool IsTaxGroupNameEqual(this ReceiptTaxItem x, ReceiptTaxItem y)
        {
                return x.Name.Equals(y.Name, StringComparison);
        }

        public static string GetTaxGroupNameByType(TaxType type)
        {
            // Any value other than the four listed, such as an undefined enum value, throws
            // InvalidOperationException.
            return type switch
            {
                TaxType.VAT => "ПДВ",
                TaxType.Excise => "АКЦИЗ",
                TaxType.PensionFund => "ПЕНСІЙНИЙ ФОНД",
                TaxType.Mixed => "ЗМІШАНА",
                _ => throw new InvalidOperationException("Тип податкової групи не визначено")
            };
        }
    }
}
