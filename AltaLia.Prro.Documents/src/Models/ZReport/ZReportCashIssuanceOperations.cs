namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// Cash issuance totals of the report period (the ZREPCASH section).
    /// </summary>
    public class ZReportCashIssuanceOperations
    {
        /// <summary>
        /// Sum of cash issued.
        /// </summary>
        public decimal Sum { get; set; }

        /// <summary>
        /// Commission taken for the issuance.
        /// </summary>
        public decimal Commission { get; set; }

        /// <summary>
        /// Number of issuance documents.
        /// </summary>
        public uint OrdersCount { get; set; }

        /// <summary>
        /// Copies each field into the internal model.
        /// </summary>
        public Internal.ZReport.ZReportCashIssuanceOperations ToInternalModel() => new Internal.ZReport.ZReportCashIssuanceOperations
        {
            Sum = Sum,
            Commission = Commission,
            OrdersCount = OrdersCount
        };
    }
}
