// Stand-in for MediaDevices.MediaDevice (an MTP device, not served): no device is reached; the
// device's storage is the local folder given, and Connect/Disconnect only keep the state.
using System;
using System.IO;

namespace MediaDevices
{
    public enum MediaDeviceAccess
    {
        Default,
        GenericRead,
        GenericWrite
    }

    public enum MediaDeviceShare
    {
        Default,
        Read,
        Write,
        Delete
    }

    public partial class MediaDevice : IDisposable
    {
        private readonly string _rootPath;

        /// <summary>A device whose storage is the folder rootPath.</summary>
        public MediaDevice(string rootPath)
        {
            _rootPath = rootPath;
        }

        public bool IsConnected { get; private set; }

        public void Connect(MediaDeviceAccess access = MediaDeviceAccess.Default, MediaDeviceShare share = MediaDeviceShare.Default)
        {
            IsConnected = true;
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public MediaDirectoryInfo GetRootDirectory()
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }
            return new MediaDirectoryInfo(new DirectoryInfo(_rootPath));
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
