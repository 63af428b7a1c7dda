/*
 * Cashier form adding a document number and a list of CashierModel entries to the shared form
 * fields.
 */
using System.Collections.Generic;

namespace AltaLia.Prro.Documents.Models.XmlForms
{
    public class CreateCashierForm : BaseCreateXmlForm
    {
        public int DocumentNumber { get; set; }

        public List<CashierModel>? CashierModels { get; set; }
    }
}
