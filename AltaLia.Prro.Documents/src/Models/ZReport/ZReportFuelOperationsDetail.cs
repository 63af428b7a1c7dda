using System.Collections.Generic;
using System.Linq;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    using Internal = AltaLia.Prro.Documents.Internal.Models;

    /// <summary>
    /// Fuel turnover for one product. Volumes are in milliliters, so 12.5 liters is stored as
    /// 12500.
    /// </summary>
    public class ZReportFuelOperationsDetail
    {
        /// <summary>
        /// goods name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// the amount accepted for sale
        /// </summary>
        public decimal Accepted { get; set; }

        /// <summary>
        /// volume (in milliliters)
        /// </summary>
        public decimal VolumeInMl { get; set; }

        /// <summary>
        /// the quantity of goods sold without the participation of the equipment, measured during the verification of the tanks (in milliliters)
        /// </summary>
        public decimal VolumeInMlDuringVerification { get; set; }

        /// <summary>
        /// cost
        /// </summary>
        public decimal Cost { get; set; }

        /// <summary>
        /// remnants
        /// </summary>
        public decimal Remains { get; set; }

        /// <summary>
        /// the list of the payment method
        /// </summary>
        public List<ZReportFuelPayForm> PayForms { get; set; }

        /// <summary>
        /// The payment forms are projected into a new list. When PayForms is null, the result is
        /// null.
        /// </summary>
        public Internal.ZReport.ZReportFuelOperationsDetail ToInternalModel() =>
            new Internal.ZReport.ZReportFuelOperationsDetail
            {
                Name = Name,
                Accepted = Accepted,
                VolumeInMl = VolumeInMl,
                VolumeInMlDuringVerification = VolumeInMlDuringVerification,
                Cost = Cost,
                Remains = Remains,
                PayForms = PayForms?.Select(x => x.ToInternalModel()).ToList(),
            };
    }
}
