/*
 * Server reply carrying a document as Base64 text with a result code and text; GetDataBytes
 * decodes it for callers.
 */
using AltaLia.Prro.Documents.Enums;
using Newtonsoft.Json;
using System;

namespace AltaLia.Prro.Documents.Models.ServerResponse.Receipt
{
    public class ReceiptExtInfo : UniqueIdentifiedResponse
    {
        [JsonProperty("Data")]
        public string Base64Data { get; set; } = null!;

        [JsonProperty("ResultCode")]
        public ErrorCode ResultCode { get; set; }

        [JsonProperty("ResultText")]
        public string? ResultText { get; set; }

        /// <summary>
        /// Convert.FromBase64String throws if Base64Data is null or not valid Base64.
        /// </summary>
        public byte[] GetDataBytes()
        {
            return Convert.FromBase64String(Base64Data);
        }
    }
}
