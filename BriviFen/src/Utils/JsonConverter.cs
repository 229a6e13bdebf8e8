using System;
using Newtonsoft.Json;

namespace BriviFen.Utils
{
    /// <summary>
    /// This Class returns "T" type object from json string
    /// </summary>
    internal static class JsonConverter
    {
        /// <summary>
        /// Accepts json data type to convert it into T type model
        /// </summary>
        /// <param name="json"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Convert<T>(string json)
        {
            // Null or empty input gives default(T), which is null for classes and zero for value
            // types. Malformed JSON throws from Json.NET.
            if (!String.IsNullOrEmpty(json))
            {
                return JsonConvert.DeserializeObject<T>(json);
            }

            return default(T);
        }
    }


}
