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
        /// The codes of this page.
        /// </summary>
        [JsonProperty("results")]
        public List<KATOTTGItem> Results { get; set; }
    }
}
