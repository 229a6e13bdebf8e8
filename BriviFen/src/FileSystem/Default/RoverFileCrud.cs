/*
 * Builds a file listing from a device's JSON filesystem reply. It keeps only media entries and
 * converts each into a CameraDirEntry keyed by its bare file name. Downloads use the base class's
 * SD-card download.
 */
using BriviFen.Locator;
using BriviFen.Model.Files;
using BriviFen.Model.Response;
using BriviFen.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BriviFen.FileSystem.Default
{
    internal class RoverFileCrud : FileCrudBase
    {
        /// <summary>
        /// Member order fixes the integer values 0 to 4 that the device's type field is compared
        /// against.
        /// </summary>
        enum RoverFileTypes
        {
            UNKNOWN,
            IMAGE,
            AUDIO,
            VIDEO,
            VIDEO_THUMBNAIL
        }
        public RoverFileCrud(string address) : base(address, AppServiceLocator.ServiceLocator.Get<INetworkManager>())
        { }
        public override Tuple<IDictionary<string, object>, int> GetDirectoryContents(string dirpath, string protocol = null, string token = null)
        {
            var url = _address + dirpath;
            Dictionary<string, object> roverFileSystem = null;
            var roverFs = RoverFsRoot.FromJson(_neworkMgr.Get(url, null));
            // A missing or empty filesystem leaves the result null, not an empty dictionary. The
            // status is 200 either way.
            if (roverFs != null && roverFs.Filesystem != null && roverFs.Filesystem.Any())
            {
                roverFileSystem = new Dictionary<string, object>();
                foreach (var fs in roverFs.Filesystem)
                {
                    // Keeps IMAGE and VIDEO entries and VIDEO_THUMBNAIL entries whose name ends in
                    // "thumb"; everything else is skipped.
                    if ((int)fs.Type != (int)RoverFileTypes.IMAGE && (int)fs.Type != (int)RoverFileTypes.VIDEO &&
                        ((int)fs.Type != (int)RoverFileTypes.VIDEO_THUMBNAIL || !fs.Filename.EndsWith("thumb")))
                    {
                        continue;
                    }
                    CameraDirEntry dirEntry = new CameraDirEntry();
                    dirEntry.filename = fs.Filename;
                    dirEntry.moddate = fs?.Date.ToString();
                    dirEntry.modtime = fs?.Time.ToString();
                    dirEntry.type = fs.Typestr;
                    // Size arrives as text, and a non-numeric value throws from the converter.
                    dirEntry.size = (uint)new UInt32Converter().ConvertFromString(fs.Size);
                    // Add throws ArgumentException on a repeated file name.
                    roverFileSystem.Add(fs.Filename, dirEntry);
                }
            }

            return new Tuple<IDictionary<string, object>, int>(roverFileSystem, 200);
        }
        public override bool Download(string dirPath, string hostFolder, string fileName, CameraDirEntry dirEntry, string protocol = null, string token = null)
        {
            return DownloadFileFromSDCard(dirPath, hostFolder, fileName, dirEntry);
        }
    }
}
