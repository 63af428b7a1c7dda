using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.KATOTTG
{
    /// <summary>
    /// One territorial unit of the KATOTTG codifier.
    /// </summary>
    public class KATOTTGItem
    {
        /// <summary>
        /// The KATOTTG code (e.g. "UA05000000000010236"); it is what a registration form carries.
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Name of the unit.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
