/*
 * Maps device status JSON the same way as RexResponse, with an added error member. This file also
 * defines the shared Error shape and the Converter settings that every FromJson and ToJson in this
 * namespace uses.
 */
using Ionic.Zlib;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Globalization;
using System.Net.Http;

namespace BriviFen.Models.Response
{
    public class RoverResponse
    {
        [JsonProperty("error")]
        public Error Error { get; set; }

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

        /// <summary>
        /// The default applies only when "protocol" is absent from the input.
        /// </summary>
        [JsonProperty("protocol")]
        public string Protocol { get; set; } = "v1";

        /// <summary>
        /// Not named by JsonProperty, so it is serialized under "LocalPath".
        /// </summary>
        public string LocalPath { get; set; }
        public static string ToJson(RoverResponse response) => JsonConvert.SerializeObject(response, Converter.Settings);
        public static RoverResponse FromJson(string json) => JsonConvert.DeserializeObject<RoverResponse>(json, Converter.Settings);
        
    }

    /// <summary>
    /// Error payload nested in several responses: a numeric code and a message.
    /// </summary>
    public class Error
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("msg")]
        public string Msg { get; set; }
    }

    /// <summary>
    /// Unlike the settings in BriviFen.Models, these register no ModelElement converter. Code in
    /// this namespace that names Converter binds here first.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        /// Ignores metadata properties and leaves date-like strings unparsed. The ISO converter
        /// treats times without a zone as UTC when a DateTime property is present.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling        = DateParseHandling.None,
            Converters               = { new IsoDateTimeConverter() { DateTimeStyles = DateTimeStyles.AssumeUniversal } },
        };
    }
}
