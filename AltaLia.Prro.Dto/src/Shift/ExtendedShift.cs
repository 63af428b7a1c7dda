/*
 * Extends the shift entity with who opened and closed the shift, when that happened, and the
 * fiscal numbers of its opening, closing and Z report.
 */
using System;

namespace AltaLia.Prro.Dto.Shift
{
    public class ExtendedShift : ShiftEntity
    {
        public String OpenSubjectKeyId { get; set; }
        public String CloseSubjectKeyId { get; set; }
        public String OpenName { get; set; }
        public String CloseName { get; set; }
        public DateTime OpenedAt { get; set; }
        /// <summary>
        /// Nullable, unlike OpenedAt, so a shift without a close time can be represented.
        /// </summary>
        public DateTime? ClosedAt { get; set; }
        public String ZReportFiscalNumber { get; set; }
        public String OpenShiftFiscalNumber { get; set; }
        public String CloseShiftFiscalNumber { get; set; }
    }
}
