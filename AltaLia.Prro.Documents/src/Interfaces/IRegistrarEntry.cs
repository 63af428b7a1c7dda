/*
 * An entry with a settable head; Json.NET can't construct an interface, so
 * JsonIRegistrarEntryConverter handles it.
 */
using AltaLia.Prro.Documents.Utils;
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Interfaces
{
	[JsonConverter(typeof(JsonIRegistrarEntryConverter))]
	public interface IRegistrarEntry
	{
		IRegistrarEntryHead Head { get; set; }
	}
}
