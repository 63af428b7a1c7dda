/*
 * Currency conversion part of shift totals, holding overall sums and counts for the shift plus a
 * per-currency breakdown in Details. Short JSON names such as CalcDocsCnt, AcceptedN and
 * TransfersCnt are mapped onto longer property names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class ShiftTotalsCurrencyConversion
    {
        [JsonProperty("TotalInAdvance")]
        public decimal TotalInAdvance { get; set; }

        [JsonProperty("TotalInAttach")]
        public decimal TotalInAttach { get; set; }

        [JsonProperty("TotalSurrCollection")]
        public decimal TotalSurrCollection { get; set; }

        [JsonProperty("Commission")]
        public decimal Commission { get; set; }

        /// <summary>
        /// Counts are uint, so Json.NET rejects a negative value from the server with a
        /// deserialization error instead of storing it.
        /// </summary>
        [JsonProperty("CalcDocsCnt")]
        public uint CalculationDocumentsCount { get; set; }

        [JsonProperty("AcceptedN")]
        public decimal AcceptedInNationalCurrency { get; set; }

        [JsonProperty("IssuedN")]
        public decimal IssuedInNationalCurrency { get; set; }

        [JsonProperty("CommissionN")]
        public decimal CommissionInNationalCurrency { get; set; }

        [JsonProperty("TransfersCnt")]
        public uint TransfersCount { get; set; }

        /// <summary>
        /// Each entry is a ShiftTotalsCurrencyConversionDetails. The list stays null when the
        /// server omits the field.
        /// </summary>
        [JsonProperty("Details")]
        public List<ShiftTotalsCurrencyConversionDetails> Details { get; set; }
    }
}
