namespace AltaLia.Prro.Core.Enums
{
    /// <summary>
    /// How the registrar works at the moment (see BaseCommandService.GetWorkMode).
    /// </summary>
    public enum WorkMode
    {
        /// <summary>Documents go to the fiscal server.</summary>
        Online,

        /// <summary>The server is unreachable; documents are made offline.</summary>
        Offline,

        /// <summary>Offline switched on by the user.</summary>
        ManualOffline,

        /// <summary>Offline without an offline session or without offline support: no documents can be made.</summary>
        Blocked
    }
}
