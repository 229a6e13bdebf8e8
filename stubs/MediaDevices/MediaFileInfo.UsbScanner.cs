// Stand-in for MediaDevices' file and folder info (not served), the members the USB tool scanner
// calls: dates, the parent folder and text reading of a file on the device's storage.
using System;
using System.IO;

namespace MediaDevices
{
    public partial class MediaFileSystemInfo
    {
        public DateTime? LastWriteTime => _info.Exists ? _info.LastWriteTime : (DateTime?)null;

        public void Refresh()
        {
            _info.Refresh();
        }
    }

    public partial class MediaFileInfo
    {
        public MediaDirectoryInfo Directory => new MediaDirectoryInfo(((FileInfo)_info).Directory);

        public StreamReader OpenText()
        {
            return ((FileInfo)_info).OpenText();
        }
    }
}
