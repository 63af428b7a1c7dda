/*
 * Sales or returns section of shift totals, since ShiftTotals uses this type for both. It holds
 * overall sums, rounding figures, currency figures and an order count. It also holds two
 * breakdowns, one by payment form and one by tax.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class ShiftTotalsDetails
    {
        [JsonProperty("Sum")]
        public decimal TotalSum { get; set; }

        [JsonProperty("PwnSumIssued")]
        public decimal PawnshopSumIssued { get; set; }

        [JsonProperty("PwnSumReceived")]
        public decimal PawnShopSumReceived { get; set; }

        /// <summary>
        /// RndSum and NoRndSum are mapped separately, and nothing here derives either one from
        /// TotalSum.
        /// </summary>
        [JsonProperty("RndSum")]
        public decimal RoundSum { get; set; }

        [JsonProperty("NoRndSum")]
        public decimal NoRoundSum { get; set; }

        [JsonProperty("TotalCurrencySum")]
        public decimal TotalCurrencySum { get; set; }

        [JsonProperty("TotalCurrencyCommission")]
        public decimal TotalCurrencyCommission { get; set; }

        [JsonProperty("OrdersCount")]
        public uint OrdersCount { get; set; }

        [JsonProperty("TotalCurrencyCost")]
        public uint TotalCurrencyCost { get; set; }

        /// <summary>
        /// Both lists stay null when the server omits them, so check them before iterating.
        /// </summary>
        [JsonProperty("PayForm")]
        public List<ShiftTotalsDetailsPayForm> PayForms { get; set; }

        [JsonProperty("Tax")]
        public List<ShiftTotalsDetailsTax> Taxes { get; set; }
    }
}
