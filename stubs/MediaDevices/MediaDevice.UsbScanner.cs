// Stand-in for MediaDevices.MediaDevice (an MTP device, not served), the members the USB tool
// scanner calls: the devices plugged in are the subfolders of DevicesFolder (environment variable
// MEDIADEVICES_FOLDER, default <temp>/MediaDevices); a device path such as @"User Data\a.txt" or
// "\DCIM" names a file under the device's folder, and the paths handed out are device paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MediaDevices
{
    public partial class MediaDevice
    {
        /// <summary>Plugging a device in is creating a folder here; unplugging is deleting it.</summary>
        public static string DevicesFolder { get; set; } =
            Environment.GetEnvironmentVariable("MEDIADEVICES_FOLDER") ?? Path.Combine(Path.GetTempPath(), "MediaDevices");

        public static IEnumerable<MediaDevice> GetDevices()
        {
            if (!Directory.Exists(DevicesFolder))
            {
                return new List<MediaDevice>();
            }
            return Directory.GetDirectories(DevicesFolder).OrderBy(d => d).Select(d => new MediaDevice(d)).ToList();
        }

        public string DeviceId => Path.GetFileName(_rootPath.TrimEnd('/', '\\'));

        public string FriendlyName => DeviceId;

        public bool FileExists(string path) => File.Exists(Local(path));

        public bool DirectoryExists(string path) => Directory.Exists(Local(path));

        public MediaFileInfo GetFileInfo(string path)
        {
            var info = new FileInfo(Local(path));
            if (!info.Exists)
            {
                throw new FileNotFoundException("No such file on the device", path);
            }
            return new MediaFileInfo(info);
        }

        public MediaDirectoryInfo GetDirectoryInfo(string path)
        {
            var info = new DirectoryInfo(Local(path));
            if (!info.Exists)
            {
                throw new DirectoryNotFoundException(path);
            }
            return new MediaDirectoryInfo(info);
        }

        public string[] GetDirectories(string path) => GetDirectories(path, "*", SearchOption.TopDirectoryOnly);

        public string[] GetDirectories(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetDirectories(Local(path), searchPattern, searchOption).Select(DevicePath).ToArray();
        }

        /// <summary>The pattern may list several patterns separated by ';'.</summary>
        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            string folder = Local(path);
            return searchPattern.Split(';').SelectMany(p => Directory.GetFiles(folder, p.Trim(), searchOption))
                .Distinct().OrderBy(f => f).Select(DevicePath).ToArray();
        }

        public void DownloadFile(string path, Stream stream)
        {
            using (var file = File.OpenRead(Local(path)))
            {
                file.CopyTo(stream);
            }
        }

        public void UploadFile(string source, string path)
        {
            File.Copy(source, Local(path), true);
        }

        public void DeleteFile(string path)
        {
            string local = Local(path);
            if (!File.Exists(local))
            {
                throw new FileNotFoundException("No such file on the device", path);
            }
            File.Delete(local);
        }

        public void DeleteDirectory(string path, bool recursive)
        {
            Directory.Delete(Local(path), recursive);
        }

        /// <summary>
        /// The file behind a device path; a path already inside the device's folder (as
        /// MediaDirectoryInfo.FullName gives) is taken as it is.
        /// </summary>
        private string Local(string path)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }
            string root = Path.GetFullPath(_rootPath);
            if (!Directory.Exists(root))
            {
                throw new IOException("The device is gone");
            }
            if (!string.IsNullOrEmpty(path) && Path.IsPathRooted(path) && Path.GetFullPath(path).StartsWith(root))
            {
                return path;
            }
            string relative = (path ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar)
                .Trim(Path.DirectorySeparatorChar);
            return relative.Length == 0 ? root : Path.Combine(root, relative);
        }

        private string DevicePath(string local)
        {
            return Path.DirectorySeparatorChar + local.Substring(Path.GetFullPath(_rootPath).Length).Trim(Path.DirectorySeparatorChar);
        }
    }
}
