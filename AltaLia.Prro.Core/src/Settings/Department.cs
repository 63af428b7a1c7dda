/*
 * One tax office entry from the embedded region settings JSON, mapping its code, name, district
 * code and district name fields onto properties.
 */
using Newtonsoft.Json;

namespace AltaLia.Prro.Core.Settings
{
    public class Department
    {

        [JsonProperty(PropertyName = "C_STI")]
        public int Code { get; set; }

        [JsonProperty(PropertyName = "NAME_STI")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "C_RAJ")]
        public int DistrictCode { get; set; }

        [JsonProperty(PropertyName = "NAME_RAJ")]
        public string DistrictName { get; set; }
    }
}
