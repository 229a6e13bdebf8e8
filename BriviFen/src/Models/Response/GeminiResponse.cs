/*
 * Reads hardware details from JSON: a numeric hardware configuration and three serial numbers.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BriviFen.Models.Response
{
    public class GeminiResponse
    {
        [JsonProperty("camera_hardware_config")]
        public long CameraHardwareConfig { get; set; }

        [JsonProperty("camera_serial_number")]
        public string CameraSerialNumber { get; set; }

        [JsonProperty("gemini_serial_number")]
        public string GeminiSerialNumber { get; set; }

        [JsonProperty("aurora_serial_number")]
        public string AuroraSerialNumber { get; set; }

        public static GeminiResponse FromJson(string json) => JsonConvert.DeserializeObject<GeminiResponse>(json, Converter.Settings);
    }
}
