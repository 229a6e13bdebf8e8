// Stand-in for the Mir320 camera engine (a device, not served): only the flash kinds and the
// visible-light script conversion that the firmware updater calls.
using System.IO;
using System.Text;

namespace BriviFen.Models.CameraEngines
{
    public class Mir320Engine
    {
        public enum FlashType { Serial, VLCM }

        /// <summary>
        /// Keeps the script's lines that are not empty or comments (';' or '#'), as ASCII bytes
        /// separated by '\n'.
        /// </summary>
        public static byte[] GenerateVisibleLightScript(StreamReader reader)
        {
            var sb = new StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length > 0 && !line.StartsWith(";") && !line.StartsWith("#"))
                {
                    sb.Append(line).Append('\n');
                }
            }
            return Encoding.ASCII.GetBytes(sb.ToString());
        }
    }
}
