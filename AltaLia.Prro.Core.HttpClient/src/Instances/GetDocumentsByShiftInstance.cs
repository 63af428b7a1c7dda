/*
 * Request body for the Documents command, filled by GetDocumentsByShiftCommand; its three
 * properties are serialized under their JsonProperty names alongside the base Command and UID.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetDocumentsByShiftInstance : BaseInstance
    {
        [JsonProperty("NumFiscal")]
        public long FiscalNumberPrro { get; set; }

        [JsonProperty("ShiftId")]
        public long ShiftId { get; set; }

        [JsonProperty("OpenShiftFiscalNum")]
        public string OpenShiftFiscalNumber { get; set; }

        public GetDocumentsByShiftInstance()
            : base("Documents", 60000)
        {

        }
    }
}
