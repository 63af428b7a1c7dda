/*
 * Equality comparer that treats two receipt tax items as the same group when letter and name match
 * ignoring case and percent and type are equal. It lets tax lines be grouped or deduplicated by
 * these four fields. GetHashCode uses the same case-insensitive rule, so items that compare equal
 * also hash equal.
 */
using System;
using System.Collections.Generic;
using AltaLia.Prro.Documents.Models.Receipt;

namespace AltaLia.Prro.Core.Models
{
    public class TaxGroupsComparer : IEqualityComparer<ReceiptTaxItem>
    {
        public bool Equals(ReceiptTaxItem x, ReceiptTaxItem y)
        {
            var comparison = StringComparison.InvariantCultureIgnoreCase;
            // Letter and Name are read from x directly, so they must not be null here. For
            // example, letters "A" and "a" with equal name, percent and type compare equal.
            return x.Letter.Equals(y.Letter, comparison)
                   && x.Name.Equals(y.Name, comparison)
                   && x.Percent == y.Percent
                   && x.Type == y.Type;
        }

        /// <summary>
        /// Letter and Name are hashed ignoring case, as Equals compares them.
        /// </summary>
        public int GetHashCode(ReceiptTaxItem obj) =>
            HashCode.Combine(StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Letter ?? string.Empty),
                StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.Name ?? string.Empty), obj.Percent, obj.Type);
    }
}
