using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Dto.BusinessUnit;
using AltaLia.Prro.Dto.PrroInfo;
using System;

namespace AltaLia.Prro.Documents.Models.ZReport
{
    /// <summary>
    /// Header of an end-of-day report; ToInternalModel copies every field one for one into the
    /// internal model, so a new property here needs a matching line there.
    /// </summary>
    public class ZReportHead : IRegistrarEntryHead
    {
        /// <summary>
        /// Always true, which tells this header apart from other registrar entry heads.
        /// </summary>
        public bool IsZReport => true;
        public Guid UniqueId { get; set; }
        public string Tin { get; set; }
        public string Ipn { get; set; }
        public string OrganizationName { get; set; }
        public string PointName { get; set; }
        public string PointAddress { get; set; }
        public DateTime Date { get; set; }
        public DateTime Time { get; set; }
        public long OrderNumber { get; set; } // it's local number of order (doc number) during 24 hours period, incremented by 1 for each new receipt in scope of this object, resets in 00:00 every day. have to be unique
        public long LocalrroNumber { get; set; }
        public long FiscalrroNumber { get; set; }
        public string CashierName { get; set; }
        public int Version { get; set; } // Document version. Should be "2".
        public string FiscalNumber { get; set; } // self computed from server after send to front (if server online) or computed after save to local DB (if server ofline)
        public bool Offline { get; set; }
        public string? PreviousDocumentOfflineHash { get; set; } = null;
        /// <summary>
        /// Set only when document was not send to fiscal server and shift confiscate is in progress
        /// </summary>
        public bool? Revoked { get; set; }
        /// <summary>
        /// With this key, the formation and sending of the fiscal document is only test
        /// (turnover is not taken into account and is not sent to the ServerRRO) 
        /// which must be confirmed by fiscal registrar with SignTestLocal via ICryptoModule.
        /// </summary>
        public bool? TestMode { get; set; } // v2

        public ZReportHead()
        {

        }
        public ZReportHead(BusinessUnitEntity businessUnit, PrroInfoEntity prroInfo, string cashierName, Guid? lastFiscalDocumentId)
        {
            // The last fiscal document id is reused as this report's UniqueId when given; a fresh
            // Guid is made only when it is null.
            UniqueId = lastFiscalDocumentId ?? Guid.NewGuid();
            // Date and Time read the clock in two separate calls, so they can differ by a few
            // ticks and can fall on different days right at midnight.
            Date = DateTime.Now;
            Time = DateTime.Now;

            // Organization and point details are copied once here; later changes to the business
            // unit do not reach this header.
            Tin = businessUnit.Tin;
            Ipn = businessUnit.Ipn;
            OrganizationName = businessUnit.OrgName;
            PointName = businessUnit.Name;
            PointAddress = businessUnit.Address;

            // Register numbers come from prroInfo; OrderNumber, Version and FiscalNumber stay at
            // their defaults and must be set before sending.
            LocalrroNumber = prroInfo.LocalNumber;
            FiscalrroNumber = prroInfo.FiscalNumber;
            CashierName = cashierName;
        }

        /// <summary>
        /// Shallow copy: strings and nullable flags are shared by value, and nothing is checked or
        /// converted.
        /// </summary>
        public Internal.Models.ZReport.ZReportHead ToInternalModel()
        {
            return new Internal.Models.ZReport.ZReportHead()
            {
                UniqueId = UniqueId,
                Tin = Tin,
                Ipn = Ipn,
                OrganizationName = OrganizationName,
                PointName = PointName,
                PointAddress = PointAddress,
                Date = Date,
                Time = Time,
                OrderNumber = OrderNumber,
                LocalrroNumber = LocalrroNumber,
                FiscalrroNumber = FiscalrroNumber,
                CashierName = CashierName,
                Version = Version,
                FiscalNumber = FiscalNumber,
                Offline = Offline,
                PreviousDocumentOfflineHash = PreviousDocumentOfflineHash,
                Revoked = Revoked,
                TestMode = TestMode
            };
        }
    }
}
