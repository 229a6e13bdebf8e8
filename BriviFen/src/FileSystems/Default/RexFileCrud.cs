/*
 * Lists and downloads files on a device that reports directory contents as JSON.
 * GetDirectoryContents GETs a directory and turns each listed item into a CameraDirEntry keyed by
 * file name, recording the listed directory in imageLocation. Download later joins that directory
 * and the file name into the remote path and hands it to the base class's SD-card download. The
 * network manager comes from the service locator.
 */
using BriviFen.Locator;
using BriviFen.Model;
using BriviFen.Model.Files;
using BriviFen.Model.Response;
using BriviFen.Models;
using BriviFen.Models.Response;
using BriviFen.Services;
using BriviFen.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriviFen.FileSystems.Default
{
    internal class RexFileCrud : BriviFen.FileSystem.Default.FileCrudBase
    {
        public RexFileCrud(string address) : base(address, AppServiceLocator.ServiceLocator.Get<INetworkManager>())
        {
        }

        public override bool Download(string dirPath, string hostFolder, string fileName, CameraDirEntry dirEntry, string protocol = null, string token = null)
        {
            // dirPath is not used here; the path is rebuilt from the entry, e.g. "/DCIM" + "/" +
            // "a.jpg" gives "/DCIM/a.jpg", which the base class then appends to _address.
            string completeURL = dirEntry.ImageLocation + "/" + dirEntry.Filename;
            return DownloadFileFromSDCard(completeURL, hostFolder, fileName, dirEntry, protocol, token);
        }

        public override Tuple<IDictionary<string, object>, int> GetDirectoryContents(string dirpath, string protocol = null, string token = null)
        {
            Dictionary<string, object> dirFiles = new Dictionary<string, object>();
            string fullPath = _address + dirpath;
            string retVal;
            // A bearer Authorization header is sent only for PROTOCOL_VERSION2 with a non-null
            // token; every other case sends no headers.
            if (protocol == CommonConstants.PROTOCOL_VERSION2 && token != null)
            {
                var headers = new Dictionary<string, string>() { { "Authorization", "Bearer " + token } };
                retVal = _neworkMgr.Get(fullPath, headers);
            }
            else
            {
                retVal = _neworkMgr.Get(fullPath, null);
            }

            // Any body containing "error" is read as an ErrorResponse and returned with an empty
            // dictionary and its StatusCode; every other body, including an empty one or an empty
            // listing, returns 200.
            if (!string.IsNullOrEmpty(retVal) && retVal.Contains("error"))
            {
                ErrorResponse error = JsonConvert.DeserializeObject<ErrorResponse>(retVal);
                return new Tuple<IDictionary<string, object>, int>(dirFiles, error.StatusCode);
            }
            else
            {
                RexFsRoot fsRoot = RexFsRoot.FromJson(retVal);
                if (fsRoot != null && fsRoot.Filesystem != null && fsRoot.Filesystem.Any())
                {
                    foreach (Models.Response.Filesystem fs in fsRoot.Filesystem)
                    {
                        CameraDirEntry cDirEntry = new CameraDirEntry();
                        cDirEntry.filename = fs.Filename;
                        cDirEntry.moddate = fs?.Date.ToString();
                        cDirEntry.modtime = fs?.Time.ToString();
                        cDirEntry.type = fs.Typestr;

                        // The size arrives as hexadecimal text, e.g. "1F4" parses to 500; text
                        // that is not hex or exceeds UInt32.MaxValue makes Parse throw.
                        cDirEntry.size = UInt32.Parse(fs.Size, System.Globalization.NumberStyles.HexNumber);
                        cDirEntry.imageLocation = dirpath;
                        // Dictionary.Add throws ArgumentException if the same file name appears
                        // twice in one listing.
                        dirFiles.Add(fs.Filename, cDirEntry);

                    }
                }
                return new Tuple<IDictionary<string, object>, int>(dirFiles, 200);
            }
        }

    }
}
