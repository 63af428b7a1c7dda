using System.Collections.Generic;
using AltaLia.Prro.Documents.Utils;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// Currency exchange totals for the report period, with separate breakdowns per currency and
    /// per tax.
    /// </summary>
    public class ZReportCurrencyExchangeOperations
    {
        /// <summary>
        /// the amount received in advance
        /// </summary>
        public decimal TotalInAdvance { get; set; }

        /// <summary>
        /// the amount accepted in addition
        /// </summary>
        public decimal TotalInAttach { get; set; }
        
        /// <summary>
        /// the amount of return currency (amount issued in foreign currency)
        /// </summary>
        public decimal TotalSurrCollection { get; set; }
        
        /// <summary>
        /// service fee
        /// </summary>
        public decimal Commission { get; set; }
        
        /// <summary>
        /// number of calculation documents
        /// </summary>
        public uint CalculationDocumentsCount { get; set; }
        
        /// <summary>
        /// amount accepted in national currency
        /// </summary>
        public decimal AcceptedInNational { get; set; }
        
        /// <summary>
        /// amount issued in national currency
        /// </summary>
        public decimal IssuedInNational { get; set; }
        
        /// <summary>
        /// service fee in national currency
        /// </summary>
        public decimal CommissionInNational { get; set; }
        
        /// <summary>
        /// number of transfer documents
        /// </summary>
        public uint TransferDocumentsCount { get; set; }
        
        /// <summary>
        /// the list of transactions by currency
        /// </summary>
        public List<ZReportCurrencyExchangeOperationsDetail> Details { get; set; }
        
        /// <summary>
        /// the list of taxes of the service fee
        /// </summary>
        public List<ZReportTax> Taxes { get; set; }

        /// <summary>
        /// Scalar values are copied one by one. The lists are projected into new internal lists,
        /// and a null list stays null rather than becoming empty.
        /// </summary>
        public Internal.ZReport.ZReportCurrencyExchangeOperations ToInternalModel() =>
            new Internal.ZReport.ZReportCurrencyExchangeOperations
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
                Details = Details?.Select(x => x.ToInternalModel()).ToList(),
                Taxes = Taxes?.Select(x => x.ToInternalModel()).ToList(),
            };
    }
}
