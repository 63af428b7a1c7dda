using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse
{
    /// <summary>
    /// Base for server responses that echo the client's UID.
    /// </summary>
    public class UniqueIdentifiedResponse
    {
        /// <summary>
        /// Client's provided unique Guid (may be refreshed)
        /// </summary>
        [JsonProperty("UID")]
        public string UniqueId { get; set; } = null!;
    }
}
