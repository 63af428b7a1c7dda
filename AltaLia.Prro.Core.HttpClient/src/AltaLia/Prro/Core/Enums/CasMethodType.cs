namespace AltaLia.Prro.Core.Enums
{
    /// <summary>
    /// HTTP method used to probe a CA server.
    /// </summary>
    public enum CasMethodType
    {
        /// <summary>Probe with GET.</summary>
        Get,

        /// <summary>Probe with POST and no body.</summary>
        Post
    }
}
