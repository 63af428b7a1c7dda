/*
 * Registrar entry inside a business unit reply, mapping the server's JSON names NumFiscal,
 * NumLocal, Name and Closed onto readable properties.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits
{
    public class PrroInfo
    {
        [JsonProperty("NumFiscal")]
        public long FiscalNumber { get; set; }

        [JsonProperty("NumLocal")]
        public long LocalNumber { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Closed")]
        public bool IsPrroWasDeletedWithOpenedShift { get; set; }
    }
}
