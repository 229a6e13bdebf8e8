// Stand-in for MediaDevices.MediaDirectoryInfo (not served): a folder of the device's storage.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MediaDevices
{
    public partial class MediaFileSystemInfo
    {
        protected readonly FileSystemInfo _info;

        internal MediaFileSystemInfo(FileSystemInfo info)
        {
            _info = info;
        }

        public string Name => _info.Name;

        /// <summary>
        /// Here FullName is the wrapped entry's local disk path, not a device path.
        /// </summary>
        public string FullName => _info.FullName;
    }

    public partial class MediaDirectoryInfo : MediaFileSystemInfo
    {
        internal MediaDirectoryInfo(DirectoryInfo info) : base(info)
        {
        }

        public IEnumerable<MediaDirectoryInfo> EnumerateDirectories()
        {
            return ((DirectoryInfo)_info).EnumerateDirectories().Select(d => new MediaDirectoryInfo(d));
        }

        public IEnumerable<MediaFileInfo> EnumerateFiles()
        {
            return ((DirectoryInfo)_info).EnumerateFiles().Select(f => new MediaFileInfo(f));
        }
    }

    public partial class MediaFileInfo : MediaFileSystemInfo
    {
        internal MediaFileInfo(FileInfo info) : base(info)
        {
        }

        public ulong Length => (ulong)((FileInfo)_info).Length;

        public Stream OpenRead()
        {
            return ((FileInfo)_info).OpenRead();
        }

        public void Delete()
        {
            _info.Delete();
        }
    }
}
