/*
 * Provides a JSON union type, ModelElement, whose value is either a CameraModel object or a plain
 * string. A converter routes ModelElement reads and writes to it, and shared serializer settings
 * register that converter. The settings also serialize SelmetraDeviceConfiguration arrays through
 * the ToJson extension.
 */
using System;
using System.Globalization;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BriviFen.Models.Default;

namespace BriviFen.Models
{
    public struct ModelElement
    {
        public ModelElement(JsonReader reader, JsonSerializer serializer)
        {
            // A struct constructor must assign every auto-property before it returns, so both are
            // cleared first and then one is filled by the switch.
            CameraModel = null;
            this.String          = null;
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    this.CameraModel = serializer.Deserialize<CameraModel>(reader);
                    break;
                case JsonToken.String:
                // Date tokens are read as strings too. With DateParseHandling.None in the settings
                // below, date-like text normally arrives as a String token anyway.
                case JsonToken.Date:
                    this.String = serializer.Deserialize<string>(reader);
                    break;
                default:
                    // Numbers, booleans, null, arrays and any other token cannot form a
                    // ModelElement and throw.
                    throw new InvalidOperationException("Cannot convert ModelElement");
            }
        }

        public void WriteJson(JsonWriter writer, JsonSerializer serializer)
        {
            // If both members are set, CameraModel takes precedence and the string is not written.
            if (CameraModel != null)
            {
                serializer.Serialize(writer, CameraModel);
                return;
            }
            if (String != null)
            {
                serializer.Serialize(writer, String);
                return;
            }
            // A ModelElement with neither member set cannot be written.
            throw new InvalidOperationException("Union must not be null");
        }

        public CameraModel CameraModel
        {
            get; set;
        }
        public string String
        {
            get; set;
        }
  }

    public static class Serialize
    {
        public static string ToJson(this SelmetraDeviceConfiguration[] self) => JsonConvert.SerializeObject(self, BriviFen.Models.Converter.Settings);
    }


    class Converter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ModelElement);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A ModelElement is boxed and returned as object, as the JsonConverter contract
            // requires.
            if (objectType == typeof(ModelElement)) return new ModelElement(reader, serializer);
            throw new InvalidOperationException("Unknown type");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value.GetType() == typeof(ModelElement))
            {
                ((ModelElement)value).WriteJson(writer, serializer);
                return;
            }
            throw new InvalidOperationException("Unknown type");
        }

        /// <summary>
        /// Ignores $id/$type-style metadata, keeps date text as strings, and registers both the
        /// union converter and an ISO date converter that treats unzoned times as UTC.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling        = DateParseHandling.None,
            Converters               = { new Converter(), new IsoDateTimeConverter{ DateTimeStyles = DateTimeStyles.AssumeUniversal } },
        };
    }
}
