/*
 * Holds one camera directory listing entry, filled either from a JSON object by the JContainer
 * constructor or field by field through the parameterless constructor, and exposes the raw strings
 * plus a typed entry kind and a parsed, cached modification timestamp.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BriviFen.Model.Files
{
    [DataContract]
	public class CameraDirEntry
	{
		[DataMember]
		internal string filename;

		[DataMember(Name = "type")]
		internal string type;

		[DataMember(Name = "moddate")]
		internal string moddate;

		[DataMember(Name = "modtime")]
		internal string modtime;

		[DataMember(Name = "size")]
		internal uint size;

		[DataMember(Name = "imageLocation")]
		internal string imageLocation;

		private DateTime? _parsedDateTime;

		public CameraDirEntry() { }

		public CameraDirEntry(JContainer data)
		{
			filename = (string)data["filename"];
			type = (string)data["type"];
			moddate = (string)data["moddate"];
			modtime = (string)data["modtime"];
			// The size arrives as a hexadecimal string, so "1A" becomes 26; a missing or non-hex
			// value throws.
			size = uint.Parse((string)data["size"], System.Globalization.NumberStyles.HexNumber);
		}

		public string ImageLocation => imageLocation;
		public string Filename => filename;

		public DirectoryEntryType Type
		{
			get
			{
				// Matching ignores case, so "DIR" and "Dir" both give DirectoryEntry; any other
				// text, including null, gives Unknown.
				if (string.Compare("dir", type, true) == 0)
					return DirectoryEntryType.DirectoryEntry;
				if (string.Compare("file", type, true) == 0)
					return DirectoryEntryType.FileEntry;

				return DirectoryEntryType.Unknown;
			}
		}

		public string ModDate => moddate;
		public string ModTime => modtime;

		public DateTime ModifiedTimestamp
		{
			get
			{
				// The timestamp is parsed once with en-US rules and then reused for every later
				// read.
				if (!_parsedDateTime.HasValue)
				{
					var formatProvider = new System.Globalization.CultureInfo("en-US", true);
					_parsedDateTime = DateTime.Parse(moddate + " " + modtime, formatProvider, System.Globalization.DateTimeStyles.AllowInnerWhite);
				}

				return _parsedDateTime.Value;
			}
		}

		public uint Size => size;
	}
}
