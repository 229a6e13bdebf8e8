/*
 * Reads files from a media device that the engine manager's engine exposes, and passes connect,
 * disconnect and dispose calls through to it. The device is fetched lazily on first use of
 * MediaDevice and then cached. RemoveDevice disconnects it and drops the cache, so the next access
 * fetches it again. Dispose only acts on a device that has already been fetched.
 * GetMediaDeviceFile searches second-level folders whose names contain "DCIM" and returns the
 * bytes of the first file with the exact name, or null.
 */
using BriviFen.Utils;
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.SmartView.PTIToolPlugin;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface;
using MediaDevices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MediaDevice = MediaDevices.MediaDevice;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default
{
    public class MediaDeviceWrapper : IMediaDeviceWrapper, IDisposable
    {
        private readonly EngineManager _engineManager;
        private MediaDevice _mediaDevice;
        public MediaDeviceWrapper(EngineManager engineManager)
        {
            _engineManager = engineManager;
        }


        /// <summary>
        /// Every member that uses this property, including IsConnected, Connect and Disconnect,
        /// triggers the fetch when nothing is cached.
        /// </summary>
        public MediaDevice MediaDevice
        {
            get
            {
                if (_mediaDevice == null)
                {
                    _mediaDevice = _engineManager.Engine.PTITool_MediaDevice;
                }
                return _mediaDevice;
            }
        }

        public bool IsConnected => MediaDevice.IsConnected;

        /// <summary>
        /// Returns the lock object held by the media-device utilities, so callers that lock on it
        /// share one instance with that code.
        /// </summary>
        public static object LockObject => MediaDevicesUtilities.LockObject;

        public byte[] GetMediaDeviceFile(string fileName)
        {
            var sdCard = MediaDevice.GetRootDirectory();

            var fileList = new List<MediaFileInfo>();
            foreach (MediaDirectoryInfo directory in sdCard.EnumerateDirectories())
            {
                Regex dcimDirexcl = null;
                dcimDirexcl = new Regex(@"DCIM");

                // Only folders one level below the root's directories are tested, so files lying
                // directly inside the top-level directories are never collected. Match finds
                // "DCIM" anywhere in the name, so "DCIM" and "OldDCIM2" both pass, while "dcim"
                // fails because the pattern is case-sensitive.
                foreach (MediaDirectoryInfo subDir in directory.EnumerateDirectories())
                {
                    if (ReferenceEquals(dcimDirexcl, null) || dcimDirexcl.Match(subDir.Name).Success)
                    {
                        var tempFileList = MediaDevicesUtilities.FindAllFiles(subDir);
                        fileList.AddRange(tempFileList);
                    }
                }
            }

            if (fileList.Any())
            {
                // The comparison is exact and case-sensitive. If two collected files share the
                // name, the first one collected is returned.
                var file = fileList.Where(x => x.Name == fileName).FirstOrDefault();

                if (file is not null)
                {
                    var stream = file.OpenRead();

                    var reader = new EndianBinaryReader(stream);

                    // Reads the whole file in one call, sized by the length the device reports.
                    var fileContents = reader.ReadBytes((int)file.Length);
                    reader.Close();

                    return fileContents;
                }
            }
            return null;
        }

        public void Disconnect()
        {
            MediaDevice.Disconnect();
        }

        public void Connect()
        {
            MediaDevice.Connect(MediaDeviceAccess.Default, MediaDeviceShare.Default);
        }

        public void Dispose()
        {
             _mediaDevice?.Dispose();
        }
        public void RemoveDevice()
        {
            if (_mediaDevice is not null)
            {
                _mediaDevice.Disconnect();
                _mediaDevice = null;
            }
        }
    }
}
