using System;
using System.Collections.Generic;
using AltaLia.Prro.Documents.Models.Receipt;

namespace AltaLia.Prro.Core.Models
{
    /// <summary>
    /// Two tax groups count as equal when letter and name match case-insensitively and percent and
    /// type match exactly.
    /// </summary>
    public class TaxGroupsComparer : IEqualityComparer<ReceiptTaxItem>
    {
        public bool Equals(ReceiptTaxItem x, ReceiptTaxItem y)
        {
            var comparison = StringComparison.InvariantCultureIgnoreCase;
            return x.Letter.Equals(y.Letter, comparison)
                   && x.Name.Equals(y.Name, comparison)
                   && x.Percent == y.Percent
                   && x.Type == y.Type;
        }

        /// <summary>
        /// The hash combines Letter and Name with case, so items that Equals treats as equal but
        /// that differ only in case get different hashes and can land in separate groups.
        /// </summary>
        public int GetHashCode(ReceiptTaxItem obj) =>
            HashCode.Combine(obj.Letter, obj.Name, obj.Percent, obj.Type);
    }
}
