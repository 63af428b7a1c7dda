namespace AltaLia.Prro.Documents.Models.OfflinePackets
{
    /// <summary>
    /// The fiscal server's JSON answer to a packet of offline documents: the offline session
    /// and seed to use next.
    /// </summary>
    public class OfflinePacketsResponse
    {
        /// <summary>
        /// Identifier of the offline session.
        /// </summary>
        public long? OfflineSessionId { get; set; }

        /// <summary>
        /// Seed of the offline control numbers.
        /// </summary>
        public long? OfflineSeed { get; set; }
    }
}
