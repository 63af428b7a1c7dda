/*
 * Request body for the Shifts command, asking for the shifts of one register between From and To.
 */
using Newtonsoft.Json;
using System;

namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetShiftsInfoByPeriodInstance : BaseInstance
    {
        [JsonProperty("From")]
        public DateTime From { get; set; }

        [JsonProperty("To")]
        public DateTime To { get; set; }

        [JsonProperty("NumFiscal")]
        public ulong FiscalNumberPrro { get; set; }

        /// <summary>
        /// Hides the base Guid UniqueId with a string under the same UID name; the constructor
        /// fills it with a new Guid rendered as text.
        /// </summary>
        [JsonProperty("UID")]
        public new string UniqueId { get; set; }

        public GetShiftsInfoByPeriodInstance()
            : base("Shifts", 60000)
        {
            UniqueId = Guid.NewGuid().ToString();
        }
    }
}
