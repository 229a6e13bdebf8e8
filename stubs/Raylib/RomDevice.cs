// Stand-in for Raylib.IO.USB.Romulus (a USB camera, not served): no camera is reached. The SD card
// is the local folder given, the device info is what it was given, and no video comes in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Raylib.IO.USB.Romulus
{
    public enum EngineState
    {
        Inactive,
        Connecting,
        Active
    }

    public partial class VersionInfo
    {
        public VersionInfo(int major, int mid, int minor)
        {
            Major = major;
            Mid = mid;
            Minor = minor;
        }

        public int Major { get; }

        public int Mid { get; }

        public int Minor { get; }

        public override string ToString()
        {
            return Major + "." + Mid + "." + Minor;
        }
    }

    public partial class Rom_DeviceInfo
    {
        public string DeviceName { get; set; }

        public string SerialNo { get; set; }

        public VersionInfo FirmwareRev { get; set; }

        public uint Flags { get; set; }
    }

    /// <summary>A frame buffer as the camera sends it: width, height and 32-bit ARGB pixels.</summary>
    public partial class VideoBuffer
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int[] Pixels { get; set; }
    }

    public partial class RomDevice : IDisposable
    {
        private readonly string _sdCardPath;
        private readonly Rom_DeviceInfo _deviceInfo;

        public RomDevice(Rom_DeviceInfo deviceInfo, string sdCardPath)
        {
            _deviceInfo = deviceInfo;
            _sdCardPath = sdCardPath;
        }

        public bool IsDisposed { get; private set; }

        public Rom_DeviceInfo ReadDeviceInfo()
        {
            return _deviceInfo;
        }

        public void SDcardDownloadFile(string sdCardFileName, string hostFileName)
        {
            File.Copy(OnCard(sdCardFileName), hostFileName, true);
        }

        public void SDcardDeleteFile(string fileName)
        {
            File.Delete(OnCard(fileName));
        }

        /// <summary>The card's entries; as the camera reports them, a folder carries attribute 0x40.</summary>
        public List<SDcardDirEntry> SDcardGetDirEntries(string path)
        {
            var directory = new DirectoryInfo(OnCard(path));
            return directory.EnumerateFileSystemInfos().Select(info => new SDcardDirEntry
            {
                FileName = info.Name,
                Attributes = info is DirectoryInfo ? 0x40u : 0u,
                Modified = info.LastWriteTime
            }).ToList();
        }

        /// <summary>The local path of a card path ('\\' or '/' separated, from the card's root).</summary>
        private string OnCard(string cardPath)
        {
            return Path.Combine(_sdCardPath, cardPath.Replace('\\', '/').TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>Firmware companion version: the three parts of the firmware revision.</summary>
        public bool SendRFGetFwcsVersion(ref uint[] arguments)
        {
            var rev = _deviceInfo?.FirmwareRev;
            if (rev == null || arguments == null || arguments.Length < 3)
            {
                return false;
            }
            arguments[0] = (uint)rev.Major;
            arguments[1] = (uint)rev.Mid;
            arguments[2] = (uint)rev.Minor;
            return true;
        }

        /// <summary>No language packs are on a stand-in device.</summary>
        public bool GetLanguageList(int langVersion, ref ArrayList langIds)
        {
            langIds = new ArrayList();
            return false;
        }

        public Bitmap GetVideoBitmap(VideoBuffer videoBuffer)
        {
            return ToBitmap(videoBuffer);
        }

        public Bitmap GetGUIBitmap(VideoBuffer videoBuffer)
        {
            return ToBitmap(videoBuffer);
        }

        private static Bitmap ToBitmap(VideoBuffer videoBuffer)
        {
            var bitmap = new Bitmap(videoBuffer.Width, videoBuffer.Height);
            for (int y = 0; y < videoBuffer.Height; y++)
            {
                for (int x = 0; x < videoBuffer.Width; x++)
                {
                    bitmap.SetPixel(x, y, Color.FromArgb(videoBuffer.Pixels[y * videoBuffer.Width + x]));
                }
            }
            return bitmap;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
