namespace AltaLia.Prro.Core.Enums
{
    /// <summary>
    /// Stage of a restore from the fiscal server, reported through ProgressStatusModel.
    /// </summary>
    public enum RestoreStatusType
    {
        /// <summary>Shifts of the period are being fetched.</summary>
        RestoreShift,

        /// <summary>Shifts are fetched; their documents come next.</summary>
        ShiftRestored,

        /// <summary>Documents of the shifts are being fetched.</summary>
        RestoreReceipts,

        /// <summary>Fetched documents are being saved to storage.</summary>
        SaveToDatabase,

        /// <summary>The restore has finished.</summary>
        Finish,

        /// <summary>The restore has failed.</summary>
        Fale
    }
}
