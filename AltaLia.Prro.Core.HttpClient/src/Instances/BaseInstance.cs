/*
 * Base for request bodies: each holds a command name and a fresh random UID, and ToJson serializes
 * the whole derived object with Newtonsoft.
 */
using Newtonsoft.Json;
using System;

namespace AltaLia.Prro.Core.HttpClient.Instances
{
    public class BaseInstance
    {
        public string Command { get; }

        [JsonProperty("UID")]
        public Guid UniqueId { get; set; } = Guid.NewGuid();

        public BaseInstance(
            string commandName,
            int? timeout = 60000)
        {
            Command = commandName;
        }

        public string ToJson() => JsonConvert.SerializeObject(this);
    }
}
