/*
 * Reply listing documents under the JSON key Documents; the list is null when that key is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore
{
    public class DocumentsResponse : UniqueIdentifiedResponse
    {
        [JsonProperty("Documents")]
        public List<Document>? DocumentList { get; set; }
    }
}
