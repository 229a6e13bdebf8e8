/*
 * Maps a filesystem listing response: an optional error plus an array of file entries.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BriviFen.Models.Response
{
    public class RexFsRoot
    {
        [JsonProperty("error")]
        public Error Error { get; set; }

        [JsonProperty("filesystem")]
        public Filesystem[] Filesystem { get; set; }

        public static RexFsRoot FromJson(string json) => JsonConvert.DeserializeObject<RexFsRoot>(json, Converter.Settings);
    }

    /// <summary>
    /// Date, time and size stay raw strings, so any parsing or arithmetic is up to the caller. The
    /// file type arrives both as a number and as text.
    /// </summary>
    public class Filesystem
    {
        [JsonProperty("moddate")]
        public string Date { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("size")]
        public string Size { get; set; }

        [JsonProperty("modtime")]
        public string Time { get; set; }

        /// <summary>
        /// Non-nullable, so an entry without a type reads as 0.
        /// </summary>
        [JsonProperty("type")]
        public long Type { get; set; }

        [JsonProperty("typestr")]
        public string Typestr { get; set; }
    }
}
