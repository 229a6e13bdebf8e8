/*
 * Data object for a JSON IP geolocation response; each JsonProperty attribute maps a snake_case
 * key, such as country_code, onto its property when Newtonsoft.Json deserializes it.
 */
using Newtonsoft.Json;

namespace ZenmeRex.Desktop.Services.Default
{
    public class IPGeographicalLocation
    {

        [JsonProperty("ip")]
        public string IP { get; set; }
        [JsonProperty("country_code")]
        public string CountryCode { get; set; }
        [JsonProperty("country_name")]
        public string CountryName { get; set; }
        [JsonProperty("region_code")]
        public string RegionCode { get; set; }
        [JsonProperty("region_name")]
        public string RegionName { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("zip")]
        public string zip { get; set; }

    }
}
