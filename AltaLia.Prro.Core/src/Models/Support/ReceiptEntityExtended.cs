/*
 * Wraps a receipt entity with a deletion flag and an old fiscal number string.
 */
using AltaLia.Prro.Dto.Receipt;

namespace AltaLia.Prro.Core.Models.Support
{
    public class ReceiptEntityExtended
    {
        public ReceiptEntity Receipt { get; set; }

        public bool IsDeleted { get; set; }

        public string OldFiscalNumber { get; set; }
    }
}
