/*
 * Server reply describing one fiscal document, mapping the server's JSON names such as NumFiscal
 * onto C# properties through Newtonsoft attributes.
 */
using AltaLia.Prro.Documents.Enums;
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Models.ServerResponse.Receipt
{
    public class ReceiptInfo : UniqueIdentifiedResponse
    {
        [JsonProperty("NumFiscal")]
        public string FiscalNumber { get; set; } = null!;

        /// <summary>
        /// Class and type start as UNDEFINED, and that value stays when the JSON omits them.
        /// </summary>
        [JsonProperty("DocClass")]
        public DocumentClass DocClass { get; set; } = DocumentClass.UNDEFINED;

        [JsonProperty("CheckDocType")]
        public DocumentType CheckDocType { get; set; } = DocumentType.UNDEFINED;

        [JsonProperty("CheckDocSubType")]
        public CheckDocumentSubType CheckDocSubType { get; set; }

        [JsonProperty("Revoked")]
        public bool? Revoked { get; set; }

        [JsonProperty("Storned")]
        public bool? Storned { get; set; }
    }
}
