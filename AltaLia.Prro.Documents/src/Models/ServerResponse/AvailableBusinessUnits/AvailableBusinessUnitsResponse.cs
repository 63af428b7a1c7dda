/*
 * Server reply carrying the business units, read from the JSON field TaxObjects into
 * BusinessUnits.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits
{
    public class AvailableBusinessUnitsResponse : UniqueIdentifiedResponse
    {
        [JsonProperty("TaxObjects")]
        public BusinessUnit[] BusinessUnits { get; set; }
    }
}
