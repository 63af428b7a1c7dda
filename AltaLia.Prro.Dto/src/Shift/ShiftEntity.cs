using System;

namespace AltaLia.Prro.Dto.Shift
{
    /// <summary>
    /// A register's shift as the host stores it.
    /// </summary>
    public class ShiftEntity
    {
        /// <summary>
        /// Storage id, which documents refer to.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The shift's number for its register.
        /// </summary>
        public long ShiftId { get; set; }
        public DateTime OpenedAt { get; set; }
        public DateTime? ClosedAt { get; set; }
        public Guid PrroStateId { get; set; }
        public decimal InitialBalance { get; set; }
        public decimal FinishBalance { get; set; }
        public bool IsTestingMode { get; set; }
    }
}
