using System;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ZReport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AltaLia.Prro.Documents.Utils
{
    public class JsonIRegistrarEntryConverter : JsonConverter<IRegistrarEntry>
    {
        /// <summary>
        /// Returning false makes the serializer write these objects itself, so WriteJson is never
        /// reached.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, IRegistrarEntry value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override IRegistrarEntry? ReadJson(JsonReader reader, Type objectType, IRegistrarEntry? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            try
            {
                JObject jsonObject = JObject.Load(reader);

                IRegistrarEntry? registrarEntry;
                // Both names are matched ignoring case, so {"head":{"isZReport":true}} selects
                // ZReportContent; a missing Head or IsZReport raises a NullReferenceException,
                // which the catch below does not handle.
                if (((JObject)jsonObject.GetValue("Head", StringComparison.InvariantCultureIgnoreCase)!).GetValue("IsZReport", StringComparison.InvariantCultureIgnoreCase)!.Value<bool>())
                {
                    registrarEntry = new ZReportContent();
                }
                else
                {
                    registrarEntry = new ReceiptBase();
                }

                // A fresh reader over the loaded object is used because the original reader has
                // already been consumed by the load.
                serializer.Populate(jsonObject.CreateReader(), registrarEntry);

                return registrarEntry;
            }
            catch (JsonReaderException)
            {
                // Only JSON that cannot be read, such as truncated text, returns null here.
                return null;
            }
        }
    }
}
