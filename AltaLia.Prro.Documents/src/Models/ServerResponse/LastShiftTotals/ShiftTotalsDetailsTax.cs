/*
 * One tax line in a shift totals section, mapped from short JSON names such as Prc and Sign.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class ShiftTotalsDetailsTax
    {
        [JsonProperty("Type")]
        public int Type { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("Letter")]
        public string Letter { get; set; }

        /// <summary>
        /// Prc is read as given. Turnover, discount turnover, source sum and tax sum also come
        /// straight from the server and are not computed here.
        /// </summary>
        [JsonProperty("Prc")]
        public decimal Percent { get; set; }

        [JsonProperty("Sign")]
        public bool Sign { get; set; }

        [JsonProperty("Turnover")]
        public decimal Turnover { get; set; }

        [JsonProperty("TurnoverDiscount")]
        public decimal TurnoverDiscount { get; set; }

        [JsonProperty("SourceSum")]
        public decimal SourceSum { get; set; }

        [JsonProperty("Sum")]
        public decimal Sum { get; set; }
    }
}
