/*
 * Request body for the TransactionsRegistrarState command, filled by GetPrroStateCommand with the
 * register number and optional offline session values.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetPrroStateInstance : BaseInstance
    {
        public GetPrroStateInstance()
           : base("TransactionsRegistrarState", 60000)
        {

        }

        [JsonProperty("NumFiscal")]
        public ulong FiscalNumberPrro { get; set; }

        /// <summary>
        /// Null unless set; with default Newtonsoft settings a null is written as JSON null rather
        /// than left out.
        /// </summary>
        [JsonProperty("OfflineSessionId")]
        public long? OfflineSessionId { get; set; } = null;

        [JsonProperty("OfflineSeed")]
        public long? OfflineSeed { get; set; } = null;

        [JsonProperty("IncludeTaxObject")]
        public bool IncludeTaxObject { get; set; }
    }
}
