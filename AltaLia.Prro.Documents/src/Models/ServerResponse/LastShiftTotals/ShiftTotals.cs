/*
 * Totals of a shift as reported by the server. They are split into sales (JSON Real), returns
 * (Ret), cash issuance, currency conversion and two service amounts.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class ShiftTotals
    {
        [JsonProperty("Real")]
        public ShiftTotalsDetails Sales { get; set; }

        [JsonProperty("Ret")]
        public ShiftTotalsDetails Return { get; set; }

        [JsonProperty("Cash")]
        public ShiftTotalsCashIssuance CashIssuance { get; set; }

        [JsonProperty("Currency")]
        public ShiftTotalsCurrencyConversion CurrencyConversion { get; set; }

        /// <summary>
        /// ServiceInput and ServiceOutput are read as given and are not checked against the other
        /// sections.
        /// </summary>
        [JsonProperty("ServiceInput")]
        public decimal ServiceInput { get; set; }

        [JsonProperty("ServiceOutput")]
        public decimal ServiceOutput { get; set; }
    }
}
