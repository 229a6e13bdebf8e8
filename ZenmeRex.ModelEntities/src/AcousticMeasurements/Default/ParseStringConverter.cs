/*
 * Json.NET converter that reads long values stored as JSON strings and writes longs back out as
 * strings. ReadJson returns null for a JSON null and for any text that Int64.TryParse rejects.
 * WriteJson writes a non-null value as its decimal string.
 */
using System;
using Newtonsoft.Json;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    internal class ParseStringConverter : JsonConverter
    {
        /// <summary>
        /// Shared instance; the converter keeps no state, so one object can serve every serializer.
        /// </summary>
        public static readonly ParseStringConverter Singleton = new ParseStringConverter();

        public override bool CanConvert(Type objectType)
        {
            // Only long and long? targets use this converter.
            return objectType == typeof(long) || objectType == typeof(long?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // The token is first read as text; for example, the string "1234" becomes 1234.
            var value = serializer.Deserialize<string>(reader);
            long number;
            // Text such as "12.5", or a value beyond the long range, fails TryParse and falls
            // through to null.
            if (Int64.TryParse(value, out number))
            {
                return number;
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                serializer.Serialize(writer, null);
                return;
            }

            // Unboxing cast: the value must be a boxed long, otherwise InvalidCastException is
            // thrown. For example, 1234 is written as the JSON string "1234".
            var number = (long)value;
            serializer.Serialize(writer, number.ToString());
        }
    }
}
