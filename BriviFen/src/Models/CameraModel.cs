/*
 * JSON shape of a camera entry: its name and two capability flags, held as nullable numbers that
 * stay null when the key is missing.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BriviFen.Models.Default;

namespace BriviFen.Models
{
    public class CameraModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("remoteControlAvailable")]
        public long? RemoteControlAvailable { get; set; }

        [JsonProperty("liveViewAvailable")]
        public long? LiveViewAvailable { get; set; }
    }
}
