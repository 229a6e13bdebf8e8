// Stand-in for the Gemini camera engine (a device, not served): no camera is reached; the
// images, flash writes and reboots sent to it are kept so callers and tests can read them back.
using System;
using System.Collections.Generic;
using System.IO;

namespace BriviFen.Models.CameraEngines
{
    public class GeminiCamera
    {
        public List<Tuple<string, uint, byte[]>> Writes { get; } = new List<Tuple<string, uint, byte[]>>();
        public int RebootCount { get; private set; }

        public string ShowLCDImage(Stream colorStream, string imageFileName, string ipAddress)
        {
            var ms = new MemoryStream();
            colorStream.CopyTo(ms);
            Writes.Add(Tuple.Create("LCD:" + imageFileName, 0u, ms.ToArray()));
            return "OK";
        }

        public void FlashProgram(Mir320Engine.FlashType flashType, uint startBlock, byte[] data)
        {
            Writes.Add(Tuple.Create(flashType.ToString(), startBlock, data));
        }

        /// <summary>Target and device type are the caller's enums (FirmwareTarget, CoreLibrary_DeviceType).</summary>
        public void FlashProgram_Cinder640(Enum target, byte[] data, Enum deviceType)
        {
            Writes.Add(Tuple.Create(target + "/" + deviceType, 0u, data));
        }

        public void UpdateOsImage(byte[] data)
        {
            Writes.Add(Tuple.Create("OS", 0xFFFFFFFFu, data));
        }

        public void Reboot()
        {
            RebootCount++;
        }
    }
}
