/*
 * Request body for the LastShiftTotals command, carrying only the register fiscal number as
 * NumFiscal alongside Command and UID.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetLastShiftTotalsInstance : BaseInstance
    {
        public GetLastShiftTotalsInstance()
           : base("LastShiftTotals", 60000)
        {

        }

        [JsonProperty("NumFiscal")]
        public ulong FiscalNumberPrro { get; set; }
    }
}
