/*
 * A region from the embedded settings JSON, with its code, its name and the tax offices listed
 * under its ROW_STI array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AltaLia.Prro.Core.Settings
{
    public class Region
    {
        [JsonProperty(PropertyName = "C_REG")]
        public int Code { get; set; }

        [JsonProperty(PropertyName = "NAME_REG")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "ROW_STI")]
        public List<Department> Departments { get; set; }
    }
}
