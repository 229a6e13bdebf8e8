/*
 * Maps device identity and status JSON, and can write the same shape back out.
 */
using Ionic.Zlib;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace BriviFen.Models.Response
{
    public class RexResponse
    {
        [JsonProperty("firmware_version")]
        public string FirmwareVersion { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("remaining_memory")]
        public string RemainingMemory { get; set; }

        [JsonProperty("serial")]
        public string Serial { get; set; }

        [JsonProperty("camera_serial_number")]
        public string CameraSerialNumber { get; set; }

        [JsonProperty("protocol")]
        public string Protocol { get; set; } = "v1";

        /// <summary>
        /// Has no JsonProperty, so it is written and read under its own name. It therefore survives
        /// a ToJson/FromJson round trip.
        /// </summary>
        public string LocalPath { get; set; }

        public static RexResponse FromJson(string json) => JsonConvert.DeserializeObject<RexResponse>(json, Converter.Settings);
        public static string ToJson(RexResponse  response) => JsonConvert.SerializeObject(response, Converter.Settings);

    }
}
