namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// Fuel left in one tank, column and faucet position. The identifiers are strings and pass
    /// through unchanged.
    /// </summary>
    public class ZReportFuelOperationsRemain
    {
        /// <summary>
        /// goods name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// the number of fuel and lubricant refueling within the fuel processing unit
        /// </summary>
        public string TankNumber { get; set; }

        /// <summary>
        /// column number
        /// </summary>
        public string ColumnNumber { get; set; }

        /// <summary>
        /// the number of fuel tap and lubricants within the fuel processing unit
        /// </summary>
        public string FaucetNumber { get; set; }

        /// <summary>
        /// remaining volume (in milliliters)
        /// </summary>
        public decimal RemainsInMl { get; set; }

        /// <summary>
        /// A field-for-field copy. The volume stays in milliliters.
        /// </summary>
        public Internal.ZReport.ZReportFuelOperationsRemain ToInternalModel() =>
            new Internal.ZReport.ZReportFuelOperationsRemain
            {
                Name = Name,
                TankNumber = TankNumber,
                ColumnNumber = ColumnNumber,
                FaucetNumber = FaucetNumber,
                RemainsInMl = RemainsInMl,
            };
    }
}
