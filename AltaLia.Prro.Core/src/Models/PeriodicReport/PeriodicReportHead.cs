/*
 * Holds the header of a periodic report: the covered period, the order date, organization and
 * point details, the registrar's local and fiscal numbers and the cashier name, as plain settable
 * properties.
 */
using System;

namespace AltaLia.Prro.Core.Models.PeriodicReport
{
    /// <summary>
    /// Header of a periodic report.
    /// </summary>
    public class PeriodicReportHead
    {
        /// <summary>
        /// FromDate and ToDate are set independently; no order between them is enforced here.
        /// </summary>
        public DateTime FromDate { get; set; }

        public DateTime ToDate { get; set; }

        public DateTime OrderDate { get; set; }

        public string Tin { get; set; }

        public string Ipn { get; set; }

        public string OrganizationName { get; set; }

        public string PointName { get; set; }

        public string PointAddress { get; set; }

        public long LocalPrroNumber { get; set; }

        public long FiscalPrroNumber { get; set; }

        public string CashierName { get; set; }

        public PeriodicReportHead()
        {
            // Uses local machine time, not UTC.
            OrderDate = DateTime.Now;
        }
    }
}
