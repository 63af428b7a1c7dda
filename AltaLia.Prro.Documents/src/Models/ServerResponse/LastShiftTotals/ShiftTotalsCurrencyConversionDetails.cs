/*
 * One currency row in the conversion totals, keyed by a numeric code (ValCd) and a symbolic code
 * (ValSymCd). Most amounts come in pairs: a ValI name is mapped to a foreign currency property and
 * a ValN name to a national currency property. The Stor prefix is mapped to the storno variant of
 * a field.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.LastShiftTotals
{
    public class ShiftTotalsCurrencyConversionDetails
    {
        [JsonProperty("ValCd")]
        public uint CurrencyCode { get; set; }

        [JsonProperty("ValSymCd")]
        public string CurrencySymbolicCode { get; set; }

        /// <summary>
        /// These are four plain totals, buy and sell on each currency side. The four Stor fields
        /// below mirror them one for one.
        /// </summary>
        [JsonProperty("BuyValI")]
        public decimal BuyForeignCurrencyTotalSum { get; set; }

        [JsonProperty("SellValI")]
        public decimal SellForeignCurrencyTotalSum { get; set; }

        [JsonProperty("BuyValN")]
        public decimal BuyNationalCurrencyTotalSum { get; set; }

        [JsonProperty("SellValN")]
        public decimal SellNationalCurrencyTotalSum { get; set; }

        [JsonProperty("StorBuyValI")]
        public decimal StornoBuyForeignCurrencyTotalSum { get; set; }

        [JsonProperty("StorSellValI")]
        public decimal StornoSellForeignCurrencyTotalSum { get; set; }

        [JsonProperty("StorBuyValN")]
        public decimal StornoBuyNationalCurrencyTotalSum { get; set; }

        [JsonProperty("StorSellValN")]
        public decimal StornoSellNationalCurrencyTotalSum { get; set; }

        /// <summary>
        /// Conversion amounts exist only on the foreign currency side. Their storno pair follows as
        /// StorCInValI and StorCOutValI, and StorCommission mirrors Commission.
        /// </summary>
        [JsonProperty("CInValI")]
        public decimal ConversionInForeignCurrency { get; set; }

        [JsonProperty("COutValI")]
        public decimal ConversionOutForeignCurrency { get; set; }

        [JsonProperty("Commission")]
        public decimal Commission { get; set; }

        [JsonProperty("InAdvance")]
        public decimal InAdvance { get; set; }

        [JsonProperty("InAttach")]
        public decimal InAttach { get; set; }

        [JsonProperty("SurrCollection")]
        public decimal SurrCollection { get; set; }

        [JsonProperty("StorCInValI")]
        public decimal StornoConversionInForeignCurrency { get; set; }

        [JsonProperty("StorCOutValI")]
        public decimal StornoConversionOutForeignCurrency { get; set; }

        [JsonProperty("StorCommission")]
        public decimal StornoCommission { get; set; }
    }
}
