using AltaLia.Prro.Documents.Enums;
using System;

namespace AltaLia.Prro.Documents.Models.XmlForms
{
    /// <summary>
    /// Shared header and footer fields for the XML forms that register registers and cashiers; the
    /// derived forms add only their own body fields.
    /// </summary>
    public class BaseCreateXmlForm
    {
        public string? CompanyName { get; set; }

        public string? SenderEmail { get; set; }

        /// <summary>
        /// Код області
        /// </summary>
        public int RegionCode { get; set; }

        /// <summary>
        /// Код району
        /// </summary>
        public int DistrictCode { get; set; }

        /// <summary>
        /// Kept apart from DocumentCNT; the two counters are set independently.
        /// </summary>
        public int DocumentNumberInPeriod { get; set; }

        public int DocumentCNT { get; set; }

        /// <summary>
        /// Read together with PeriodType to say which reporting period the form belongs to.
        /// </summary>
        public DateTime ReportingDate { get; set; }

        public PeriodType PeriodType { get; set; }

        public DocumentStan DocumentStan { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Номер ІПН особи, що склала доументи
        /// </summary>
        public string? TaxNumber { get; set; }

        /// <summary>
        /// Чий IPN вказан в документі звверненні про реєстрацію або зняття з реєстрації РРО, КРРО, ПРРО
        /// </summary>
        public SignerType SignerType { get; set; }

        /// <summary>
        /// Tax number printed in the footer, kept apart from TaxNumber in the header.
        /// </summary>
        public string? TaxNumberFooter { get; set; }

        public string? SignerName { get; set; }

        /// <summary>
        /// Set independently of CreatedDate, so the signing date can differ from the creation date.
        /// </summary>
        public DateTime SigningDate { get; set; }
    }
}
