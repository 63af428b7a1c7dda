using AltaLia.Prro.Documents.Interfaces;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// A daily closing report. Every section except Head may be null when it is absent from the
    /// input.
    /// </summary>
    public class ZReportContent : IRegistrarEntry
    {
        /// <summary>
        /// Report header
        /// </summary>
        public IRegistrarEntryHead Head { get; set; }

        /// <summary>
        /// Calculations for the goods 
        /// </summary>
        public ZReportPay Sales { get; set; }

        /// <summary>
        /// Calculations for return of goods 
        /// </summary>
        public ZReportPay Refunds { get; set; }

        /// <summary>
        /// Cash in and out operations
        /// </summary>
        public ZReportCashIssuanceOperations CashIssuanceOperations { get; set; }

        /// <summary>
        /// Currency Exchange Operations
        /// </summary>
        public ZReportCurrencyExchangeOperations CurrencyExchangeOperations { get; set; }

        /// <summary>
        /// Data summary of fuel and lubricants trading operations using fuel processing equipment
        /// </summary>
        public ZReportFuelOperations FuelOperations { get; set; }

        /// <summary>
        /// Report text including any nonfiscal printing
        /// </summary>
        public ZReportBody Body { get; set; }

        /// <summary>
        /// Head must actually be a ZReportHead, otherwise the cast throws. A null Head causes a
        /// NullReferenceException, while null sections map to null.
        /// </summary>
        public Internal.ZReport.ZReportContent ToInternalModel() =>
            new Internal.ZReport.ZReportContent
            {
                Head = ((ZReportHead)Head).ToInternalModel(),
                Sales = Sales?.ToInternalModel(),
                Refunds = Refunds?.ToInternalModel(),
                CashIssuanceOperations = CashIssuanceOperations?.ToInternalModel(),
                CurrencyExchangeOperations = CurrencyExchangeOperations?.ToInternalModel(),
                FuelOperations = FuelOperations?.ToInternalModel(),
                Body = Body?.ToInternalModel(),
            };
    }
}
