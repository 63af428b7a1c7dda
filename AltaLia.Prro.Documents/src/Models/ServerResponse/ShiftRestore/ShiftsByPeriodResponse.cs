/*
 * Reply listing ShiftInfo entries; Shifts has no JsonProperty, so it binds by its own name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AltaLia.Prro.Documents.Models.ServerResponse.ShiftRestore
{
    public class ShiftsByPeriodResponse : UniqueIdentifiedResponse
    {
        public List<ShiftInfo>? Shifts { get; set; }
    }
}
