/*
 * Form data for a PRRO request, extending the shared form fields with the checkout name, local
 * number, type, offline mode, action kind and business unit.
 */
using AltaLia.Prro.Documents.Enums;
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;

namespace AltaLia.Prro.Documents.Models.XmlForms
{
    public class CreatePrroForm : BaseCreateXmlForm
    {
        public string? CheckoutName { get; set; }

        public int PrroLocalNumber { get; set; }

        public PrroType PrroType { get; set; }

        public string? PaymentSystemName { get; set; }

        public PrroOfflineModeWorkType PrroOfflineModeWorkType { get; set; }

        public CreatePrroFormActionType Action { get; set; }

        public BusinessUnit? BusinessUnit { get; set; }

        public string? KOATUU { get; set; }

        public string? KATOTTG { get; set; }

        public string? Ipn { get; set; }

        /// <summary>
        /// The fiscal number is nullable, unlike the local number, so the form can be filled
        /// without one.
        /// </summary>
        public long? PrroFiscalNumber { get; set; }
    }
}
