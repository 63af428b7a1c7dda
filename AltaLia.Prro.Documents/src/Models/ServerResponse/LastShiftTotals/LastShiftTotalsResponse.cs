/*
 * Server reply describing the last shift, carrying the UID inherited from UniqueIdentifiedResponse
 * plus the shift state, test flag and opening data.
 */
using AltaLia.Prro.Dto.Enums;
using System;

namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class LastShiftTotalsResponse : UniqueIdentifiedResponse
    {
        public ShiftState ShiftState { get; set; }

        public bool ZRepPresent { get; set; }

        public bool Testing { get; set; }

        public DateTime Opened { get; set; }
        public string OpenName { get; set; } = null!;
        public string OpenSubjectKeyId { get; set; } = null!;


        /// <summary>
        /// Closing data, the Z-report number and the totals are nullable, so consumers must handle
        /// their absence.
        /// </summary>
        public DateTime? Closed { get; set; }
        public string? CloseName { get; set; }
        public string? CloseSubjectKeyId { get; set; }
        public string? ZRepFiscalNum { get; set; }

        public ShiftTotals? Totals { get; set; }
    }
}
