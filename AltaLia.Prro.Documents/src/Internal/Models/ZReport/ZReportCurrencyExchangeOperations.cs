/*
 * Carries the ZREPVAL section of a Z-report, which holds totals and document counts for currency
 * exchange plus per-currency DETAILS rows and TAXES rows. Each list is written as a wrapper
 * element holding ROW children. ToViewModel copies the scalar values and turns each row into its
 * view model by calling that row's own ToViewModel.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    public class ZReportCurrencyExchangeOperations
    {
        [XmlElement("TOTALINADVANCE")] public Decimal2 TotalInAdvance { get; set; }

        [XmlElement("TOTALINATTACH")] public Decimal2 TotalInAttach { get; set; }

        [XmlElement("TOTALSURRCOLLECTION")] public Decimal2 TotalSurrCollection { get; set; }

        [XmlElement("COMMISSION")] public Decimal2 Commission { get; set; }

        /// <summary>
        /// Both counts are uint value types, so XmlSerializer writes them even when they are zero,
        /// whereas a null list is left out.
        /// </summary>
        [XmlElement("CALCDOCSCNT")] public uint CalculationDocumentsCount { get; set; }

        [XmlElement("ACCEPTEDN")] public Decimal2 AcceptedInNational { get; set; }

        [XmlElement("ISSUEDN")] public Decimal2 IssuedInNational { get; set; }

        [XmlElement("COMMISSIONN")] public Decimal2 CommissionInNational { get; set; }

        [XmlElement("TRANSFERSCNT")] public uint TransferDocumentsCount { get; set; }

        /// <summary>
        /// This is written as a DETAILS element whose ROW children each carry their Index as the
        /// ROWNUM attribute, and a null list leaves out DETAILS entirely.
        /// </summary>
        [XmlArray("DETAILS")]
        [XmlArrayItem(typeof(ZReportCurrencyExchangeOperationsDetail), ElementName = "ROW")]
        public IndexedList<ZReportCurrencyExchangeOperationsDetail> Details { get; set; }

        /// <summary>
        /// TAXES follows the same wrapper and ROW layout as DETAILS, but its rows are ZReportTax.
        /// </summary>
        [XmlArray("TAXES")]
        [XmlArrayItem(typeof(ZReportTax), ElementName = "ROW")]
        public IndexedList<ZReportTax> Taxes { get; set; }

        public Documents.Models.ZReport.ZReportCurrencyExchangeOperations ToViewModel() => new Documents.Models.ZReport.ZReportCurrencyExchangeOperations
        {
            TotalInAdvance = TotalInAdvance,
            TotalInAttach = TotalInAttach,
            TotalSurrCollection = TotalSurrCollection,
            Commission = Commission,
            CalculationDocumentsCount = CalculationDocumentsCount,
            AcceptedInNational = AcceptedInNational,
            IssuedInNational = IssuedInNational,
            CommissionInNational = CommissionInNational,
            TransferDocumentsCount = TransferDocumentsCount,
            Details = Details?.Select(x => x.ToViewModel()).ToList(),
            Taxes = Taxes?.Select(x => x.ToViewModel()).ToList()
        };
    }
}
