/*
 * Cashier entry of the cashier list reply, holding SubjectKeyId, RegNum and a chief cashier flag.
 */
namespace AltaLia.Prro.Documents.Models.ServerResponse.CashierList
{
    public class Cashier
    {
        public string SubjectKeyId { get; set; }

        public string RegNum { get; set; }

        public bool ChiefCashier { get; set; }
    }
}
