/*
 * One responsible person on a cashier form: name, tax number, private key identifier and role,
 * with every field but the role nullable.
 */
using AltaLia.Prro.Documents.Enums;

namespace AltaLia.Prro.Documents.Models.XmlForms
{
    public class CashierModel
    {
        public string? ResponsiblePersonName { get; set; }

        public string? ResponsiblePersonTaxNumber { get; set; }

        public string? ResponsiblePersonPrivateKeyIdentifier { get; set; }

        public ResponsiblePersonRole ResponsiblePersonRole { get; set; }
    }
}
