namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// Service cash movements of the report period (the ZREPBODY section).
    /// </summary>
    public class ZReportBody
    {
        /// <summary>
        /// Cash put into the drawer during the period.
        /// </summary>
        public decimal ServiceInput { get; set; }

        /// <summary>
        /// Cash taken out of the drawer during the period.
        /// </summary>
        public decimal ServiceOutput { get; set; }

        /// <summary>
        /// Vehicle registration number.
        /// </summary>
        public string VehicleRegistrationNumber { get; set; }

        /// <summary>
        /// Copies each field into the internal model.
        /// </summary>
        public Internal.ZReport.ZReportBody ToInternalModel() => new Internal.ZReport.ZReportBody
        {
            ServiceInput = ServiceInput,
            ServiceOutput = ServiceOutput,
            VehicleRegistrationNumber = VehicleRegistrationNumber
        };
    }
}
