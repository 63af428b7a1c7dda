/*
 * One payment form line in a shift totals section, holding its code, name and summed amount.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class ShiftTotalsDetailsPayForm
    {
        [JsonProperty("PayFormCode")]
        public int Code { get; set; }

        [JsonProperty("PayFormName")]
        public string Name { get; set; }

        [JsonProperty("Sum")]
        public decimal Sum { get; set; }
    }
}
