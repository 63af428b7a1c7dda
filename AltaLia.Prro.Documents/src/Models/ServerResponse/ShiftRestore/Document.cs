/*
 * One entry of a shift's document list, mapped from JSON by Newtonsoft attributes; it has
 * ReceiptInfo's fields plus the local number and date-time.
 */
using AltaLia.Prro.Documents.Enums;
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore
{
    public class Document
    {
        [JsonProperty("NumFiscal")]
        public string NumFiscal { get; set; } = null!;

        [JsonProperty("NumLocal")]
        public string NumLocal { get; set; } = null!;

        /// <summary>
        /// DocDateTime stays the raw JSON string; no date parsing is done here.
        /// </summary>
        [JsonProperty("DocDateTime")]
        public string DocDateTime { get; set; } = null!;

        [JsonProperty("DocClass")]
        public DocumentClass DocClass { get; set; } = DocumentClass.UNDEFINED;

        [JsonProperty("CheckDocType")]
        public DocumentType CheckDocType { get; set; } = DocumentType.UNDEFINED;

        [JsonProperty("CheckDocSubType")]
        public CheckDocumentSubType CheckDocSubType { get; set; }

        /// <summary>
        /// A null Revoked or Storned means the field was absent from the reply.
        /// </summary>
        [JsonProperty("Revoked")]
        public bool? Revoked { get; set; }

        [JsonProperty("Storned")]
        public bool? Storned { get; set; }
    }
}
