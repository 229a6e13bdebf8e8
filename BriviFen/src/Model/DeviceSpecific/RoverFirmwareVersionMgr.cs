using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BriviFen.Model.DeviceSpecific
{
    /// <summary>
    /// Reads the videoscope update list (XML whose "version" elements name the firmware releases,
    /// e.g. "v14.05.18") and picks the releases newer than the tool's firmware, oldest first, so
    /// they are installed in order.
    /// </summary>
    internal class RoverFirmwareVersionMgr
    {
        public IEnumerable<string> CanUpdate(string updateListXml, string currentFirmwareVersion)
        {
            var doc = new XmlDocument();
            doc.LoadXml(updateListXml);
            var current = Parse(currentFirmwareVersion);
            return doc.SelectNodes("//*[translate(local-name(),'VERSION','version')='version']").Cast<XmlNode>()
                .Select(n => n.InnerText.Trim())
                .Where(v => Compare(Parse(v), current) > 0)
                .Distinct()
                .OrderBy(v => v, Comparer<string>.Create((a, b) => Compare(Parse(a), Parse(b))))
                .ToList();
        }

        private static int[] Parse(string version)
        {
            return (version ?? "").Trim().TrimStart('v', 'V').Split('.')
                .Select(p => int.TryParse(p, out var n) ? n : 0).ToArray();
        }

        private static int Compare(int[] a, int[] b)
        {
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x = i < a.Length ? a[i] : 0, y = i < b.Length ? b[i] : 0;
                if (x != y) return x.CompareTo(y);
            }
            return 0;
        }
    }
}
