/*
 * Reads an entry header as a ZReportHead or a ReceiptHead, depending on its own IsZReport flag,
 * and never writes one.
 */
using System;
using AltaLia.Prro.Documents.Interfaces;
using AltaLia.Prro.Documents.Models.Receipt;
using AltaLia.Prro.Documents.Models.ZReport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AltaLia.Prro.Documents.Utils
{
    public class JsonIRegistrarEntryHeadConverter : JsonConverter<IRegistrarEntryHead>
    {
        /// <summary>
        /// Turning writing off leaves output to the serializer's default handling.
        /// </summary>
        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, IRegistrarEntryHead value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override IRegistrarEntryHead? ReadJson(JsonReader reader, Type objectType, IRegistrarEntryHead? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            try
            {
                JObject jsonObject = JObject.Load(reader);

                IRegistrarEntryHead? registrarEntryHead;
                // The flag is read from the header object itself, ignoring case; a false value or
                // any value other than true selects ReceiptHead, and a missing flag throws a
                // NullReferenceException.
                if (jsonObject.GetValue("IsZReport", StringComparison.InvariantCultureIgnoreCase)!.Value<bool>())
                {
                    registrarEntryHead = new ZReportHead();
                }
                else
                {
                    registrarEntryHead = new ReceiptHead();
                }

                // The header is populated in place on the concrete type, so that type's own member
                // mapping applies.
                serializer.Populate(jsonObject.CreateReader(), registrarEntryHead);

                return registrarEntryHead;
            }
            catch (JsonReaderException)
            {
                // A JsonReaderException is turned into a null header, and any other exception
                // propagates to the caller.
                return null;
            }
        }
    }
}
