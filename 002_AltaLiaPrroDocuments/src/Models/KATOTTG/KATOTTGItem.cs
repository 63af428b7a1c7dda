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

        /// <summary>
        /// Level of the unit (1 = region ... 5 = city district).
        /// </summary>
        [JsonProperty("level")]
        public int Level { get; set; }

        /// <summary>
        /// Code of the parent unit, or null at the top level.
        /// </summary>
        [JsonProperty("parent")]
        public string Parent { get; set; }

        /// <summary>
        /// Category of the unit (e.g. city, village), if the service gives it.
        /// </summary>
        [JsonProperty("category")]
        public string Category { get; set; }
    }
}
