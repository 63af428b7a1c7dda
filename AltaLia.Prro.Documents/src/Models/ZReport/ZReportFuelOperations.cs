using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// Fuel section of the report, holding per-product details and per-tank remains.
    /// </summary>
    public class ZReportFuelOperations
    {
        /// <summary>
        /// details of fuel and lubricants operations
        /// </summary>
        public List<ZReportFuelOperationsDetail> Details { get; set; }

        /// <summary>
        /// remaining fuel and lubricants according to report data
        /// </summary>
        public List<ZReportFuelOperationsRemain> Remains { get; set; }

        /// <summary>
        /// A null list stays null after conversion, and an empty list stays empty.
        /// </summary>
        public Internal.ZReport.ZReportFuelOperations ToInternalModel() =>
            new Internal.ZReport.ZReportFuelOperations
            {
                Details = Details?.Select(x => x.ToInternalModel()).ToList(),
                Remains = Remains?.Select(x => x.ToInternalModel()).ToList(),
            };
    }
}
