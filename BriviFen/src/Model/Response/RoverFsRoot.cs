/*
 * JSON shapes for a filesystem listing reply: RoverFsRoot carries an error object and an array of
 * entries, and FromJson deserializes with the shared Converter settings.
 */
using System;
using BriviFen.Models.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BriviFen.Model.Response
{
	public class RoverFsRoot
	{
		[JsonProperty("error")]
		public Error Error { get; set; }

		[JsonProperty("filesystem")]
		public Filesystem[] Filesystem { get; set; }

		public static RoverFsRoot FromJson(string json) => JsonConvert.DeserializeObject<RoverFsRoot>(json, Converter.Settings);
	}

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
		/// The kind arrives as a number here and as text in Typestr; size, date and time stay
		/// strings.
		/// </summary>
		[JsonProperty("type")]
		public long Type { get; set; }

		[JsonProperty("typestr")]
		public string Typestr { get; set; }
	}
}
