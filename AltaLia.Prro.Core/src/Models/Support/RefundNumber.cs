/*
 * Internal pair of a previous refund number and a new fiscal number.
 */
namespace AltaLia.Prro.Core.Models.Support
{
    class RefundNumber
    {
        public string PreviousRefundNumber { get; set; }

        public string NewFiscalNumber { get; set; }
    }
}
