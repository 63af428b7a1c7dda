/*
 * Request body that asks for one receipt or Z report by its fiscal number; the constructor flag
 * picks the command name, ZRepExt when true and CheckExt otherwise.
 */
using AltaLia.Prro.Documents.Enums;
using Newtonsoft.Json;
using System;

namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class GetReceiptByFiscalNumberCommandInstance : BaseInstance
    {
        [JsonProperty("RegistrarNumFiscal")]
        public ulong PrroFiscalNumber { get; set; }

        [JsonProperty("NumFiscal")]
        public string ReceiptFiscalNumber { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so it is serialized under the name Type; it defaults to
        /// XmlInserted.
        /// </summary>
        public DocumentRequestType Type { get; set; } = DocumentRequestType.XmlInserted;

        public GetReceiptByFiscalNumberCommandInstance(bool isZReport = false)
            : base(isZReport ? "ZRepExt" : "CheckExt", 60000)
        {
        }
    }
}
