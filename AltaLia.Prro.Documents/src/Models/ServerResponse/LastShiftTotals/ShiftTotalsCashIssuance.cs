/*
 * Cash issuance part of shift totals, holding a sum, a commission and an unsigned order count.
 */
namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class ShiftTotalsCashIssuance
    {
        public decimal Sum { get; set; }

        public decimal Commission { get; set; }

        public uint OrdersCount { get; set; }
    }
}
