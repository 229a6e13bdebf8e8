/*
 * Battery level and wall-power flag, with an optional error object.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace BriviFen.Models.Response
{
    public class BatteryStatus
    {
        [JsonProperty("battery")]
        public int Battery { get; set; }

        /// <summary>
        /// Has no JsonProperty, so it binds to an "error" or "Error" key by Json.NET's default name
        /// matching.
        /// </summary>
        public Error Error { get; set; }

        [JsonProperty("wall")]
        public bool WALL { get; set; }
    }

}
