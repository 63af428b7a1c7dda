using System.Collections.Generic;
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.KATOTTG
{
    /// <summary>
    /// One page of KATOTTG codes as the service answers it.
    /// </summary>
    public class KATOTTGResponse
    {
        /// <summary>
        /// Number of codes matching the query (all pages).
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Address of the next page, or null.
        /// </summary>
        [JsonProperty("next")]
        public string Next { get; set; }

        /// <summary>
        /// Address of the previous page, or null.
        /// </summary>
        [JsonProperty("previous")]
        public string Previous { get; set; }

        /// <summary>
        /// The codes of this page.
        /// </summary>
        [JsonProperty("results")]
        public List<KATOTTGItem> Results { get; set; }
    }
}
