// Stand-in for the maker's media device helpers (not served): walks a media device folder.
using System.Collections.Generic;
using System.Linq;
using MediaDevices;

namespace Selmetra.Thermography.IRAccess.Utilities
{
    public static partial class MediaDevicesUtilities
    {
        /// <summary>Taken around media device access, which is not thread safe.</summary>
        public static object LockObject { get; } = new object();

        /// <summary>All files in the folder and its subfolders.</summary>
        public static IEnumerable<MediaFileInfo> FindAllFiles(MediaDirectoryInfo directory)
        {
            return directory.EnumerateFiles().Concat(directory.EnumerateDirectories().SelectMany(FindAllFiles));
        }
    }
}
