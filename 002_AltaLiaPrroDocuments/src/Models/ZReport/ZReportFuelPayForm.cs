namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// A single payment method amount for a fuel detail.
    /// </summary>
    public class ZReportFuelPayForm
    {
        /// <summary>
        /// amount
        /// </summary>
        public decimal Amount { get; set; }

        public Internal.ZReport.ZReportFuelPayForm ToInternalModel() =>
            new Internal.ZReport.ZReportFuelPayForm
            {
                Amount = Amount,
            };
    }
}
