/*
 * Json.NET model of an instrument version document: a top-level object holding an instrument
 * block, which nests a sensor-head block. Each property is bound to a fixed JSON key, so renaming
 * a C# property is harmless, but changing a key string stops that field from being read or
 * written.
 */
using Newtonsoft.Json;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticImagerVersionConfig
    {
        [JsonProperty("instrument")]
        public InstrumentVersionConfig Instrument { get; set; }

        /// <summary>
        /// Like the sensor head's numeric fields, this long goes through ParseStringConverter
        /// instead of Json.NET's default number handling.
        /// </summary>
        [JsonProperty("version")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Version { get; set; }
    }

    public class InstrumentVersionConfig
    {
        [JsonProperty("firmwareVersion")]
        public string FirmwareVersion { get; set; }

        [JsonProperty("fpgaVersion")]
        public string FpgaVersion { get; set; }

        [JsonProperty("modelNumber")]
        public string ModelNumber { get; set; }

        [JsonProperty("sensorHead")]
        public SensorHeadVersionConfig SensorHead { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty("instrumentSerialNumber")]
        public string InstrumentSerialNumber { get; set; }

        [JsonProperty("uiVersion")]
        public string UiVersion { get; set; }

        /// <summary>
        /// Here "type" is a string, whereas the sensor head's "type" key is a long read through
        /// ParseStringConverter.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
    }

    public class SensorHeadVersionConfig
    {
        [JsonProperty("channelCount")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long ChannelCount { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Type { get; set; }

        [JsonProperty("version")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Version { get; set; }
    }


}
