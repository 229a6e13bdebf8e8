// Stand-in for the maker's thermal-image SDK (not served): the loader of zipped image containers.
// It keeps the container's entries as a dictionary (nested by folder) of raw bytes and writes such a
// dictionary back to a zip; it decodes none of the entries.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Selmetra.Thermography.IRAccess
{
    public partial class ZipFileLoader
    {
        /// <summary>The dictionary key under which the named item is kept.</summary>
        public static string GetKeyFor(string itemName)
        {
            return itemName;
        }

        /// <summary>Reads every entry of the archive; folders become nested dictionaries.</summary>
        public static Dictionary<string, object> Deserialize(ZipArchive archive, object log, bool showProgress)
        {
            var result = new Dictionary<string, object>();
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                if (entry.FullName.EndsWith("/"))
                {
                    continue;
                }
                string[] parts = entry.FullName.Split('/');
                Dictionary<string, object> folder = result;
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    object sub;
                    if (!folder.TryGetValue(parts[i], out sub) || !(sub is Dictionary<string, object>))
                    {
                        sub = new Dictionary<string, object>();
                        folder[parts[i]] = sub;
                    }
                    folder = (Dictionary<string, object>)sub;
                }
                using (Stream s = entry.Open())
                using (var ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    folder[parts[parts.Length - 1]] = ms.ToArray();
                }
            }
            return result;
        }

        /// <summary>Writes byte arrays, streams and strings of the dictionary as entries; nested
        /// dictionaries become folders. Returns false when nothing could be written.</summary>
        public static bool SaveToZip(string fileName, Dictionary<string, object> data, object log = null, bool showProgress = false)
        {
            if (string.IsNullOrEmpty(fileName) || data == null)
            {
                return false;
            }
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            using (var archive = new ZipArchive(fs, ZipArchiveMode.Create))
            {
                WriteEntries(archive, "", data);
            }
            return true;
        }

        private static void WriteEntries(ZipArchive archive, string prefix, Dictionary<string, object> data)
        {
            foreach (var kv in data)
            {
                byte[] bytes = null;
                if (kv.Value is Dictionary<string, object> sub)
                {
                    WriteEntries(archive, prefix + kv.Key + "/", sub);
                    continue;
                }
                if (kv.Value is byte[] b) bytes = b;
                else if (kv.Value is MemoryStream ms) bytes = ms.ToArray();
                else if (kv.Value is string s) bytes = Encoding.UTF8.GetBytes(s);
                if (bytes == null)
                {
                    continue;
                }
                using (Stream es = archive.CreateEntry(prefix + kv.Key).Open())
                {
                    es.Write(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
