using System;
using System.Linq;
using AltaLia.Prro.Core.Models;
using AltaLia.Prro.Documents.Models.Receipt;

namespace AltaLia.Prro.Core.Services
{
    internal partial class ProgramRegistrar
    {
        /// <summary>
        /// Offline, a receipt may use only the tax groups the current shift already has
        /// (<see cref="CurrentShiftTaxGroups"/>, same letter, name, percent and type); while the
        /// shift has none, any defined group passes. Throws ArgumentException naming the first
        /// group that is not among them.
        /// </summary>
        private void ValidateTaxes(ReceiptBase receipt)
        {
            if (receipt.Tax == null || CurrentShiftTaxGroups.Count == 0)
            {
                return;
            }

            var comparer = new TaxGroupsComparer();
            var unknown = receipt.Tax.FirstOrDefault(tax => !CurrentShiftTaxGroups.Contains(tax, comparer));
            if (unknown != null)
            {
                throw new ArgumentException(
                    $"Tax group \"{unknown.Letter}\" ({unknown.Name}, {unknown.Percent}%) is not used in the current shift " +
                    "and can't be added while offline");
            }
        }
    }
}
