namespace AltaLia.Prro.Dto.PrroInfo
{
    /// <summary>
    /// A register (PRRO) of a business unit.
    /// </summary>
    public class PrroInfoEntity
    {
        public string Name { get; set; }
        public bool IsPrroWasDeletedWithOpenedShift { get; set; }
        public long LocalNumber { get; set; }
        public long FiscalNumber { get; set; }

        /// <summary>
        /// The Entity code of the business unit the register belongs to.
        /// </summary>
        public long BusinessUnitEntity { get; set; }
        public bool IsTestingMode { get; set; }
        public bool IsManualOfflineMode { get; set; }
    }
}
