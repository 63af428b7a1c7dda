/*
 * Receipt creation data plus the fiscal number of the receipt being refunded.
 */
namespace AltaLia.Prro.Core.Models.Receipt
{
    public class RefundReceiptModel : CreateReceiptModel
    {
        public string FiscalNumber { get; set; }
    }
}
