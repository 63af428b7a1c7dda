/*
 * Request body for the DocumentInfoByLocalNum command; its JSON names are NumFiscal for the
 * register and NumLocal for the document's local number.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetDocumentByOrderNumberInstance : BaseInstance
    {
        public GetDocumentByOrderNumberInstance()
          : base("DocumentInfoByLocalNum", 60000)
        {

        }

        [JsonProperty("NumFiscal")]
        public ulong FiscalNumberPrro { get; set; }

        [JsonProperty("NumLocal")]
        public ulong LocalNumber { get; set; }
    }
}
