/*
 * Holds shift state, fiscal and next local numbers, and nullable offline session values as a plain
 * settable record with a generated Id.
 */
using System;
using AltaLia.Prro.Dto.Enums;

namespace AltaLia.Prro.Dto.PrroState
{
    public class PrroStateEntity
    {
        /// <summary>
        /// Each new instance gets a fresh Guid unless the setter overwrites it.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public ShiftState CurrentShiftState { get; set; }
        public long PrroFiscalNumber { get; set; }
        public long NextLocalNumber { get; set; }
        public bool OfflineSupported { get; set; }
        public long? OfflineSessionId { get; set; }
        public long? OfflineSeed { get; set; }
        public long? OfflineNextLocalNumber { get; set; }
        public long? OfflineSessionDuration { get; set; }
        public long? OfflineSessionsMonthlyDuration { get; set; }
    }
}
