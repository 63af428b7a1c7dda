/*
 * Server reply listing the cashiers (Operators) for one Tin.
 */
namespace AltaLia.Prro.Documents.Models.ServerResponse.CashierList
{
    public class CashierListResponse : UniqueIdentifiedResponse
    {
        public string Tin { get; set; }

        public Cashier[] Operators { get; set; }
    }
}
