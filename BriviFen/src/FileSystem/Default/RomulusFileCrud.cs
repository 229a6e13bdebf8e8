/*
 * Lists and downloads files for a device. The listing comes from a response creator resolved with
 * this device's address. Downloads go through the base class's SD-card download.
 */
using BriviFen.Locator;
using BriviFen.Model.Files;
using BriviFen.Model.Response;
using BriviFen.Services;
using System;
using System.Collections.Generic;

namespace BriviFen.FileSystem.Default
{
    class RomulusFileCrud : FileCrudBase
    {
        private readonly IFlashAirResponseCreator _resposeCreator;
        public RomulusFileCrud(string address) : base(address, AppServiceLocator.ServiceLocator.Get<INetworkManager>())
        {
            // The ParameterOverride passes address to the resolved creator's constructor parameter
            // named "url".
            _resposeCreator = AppServiceLocator.ServiceLocator.Get<IFlashAirResponseCreator>(new Unity.Resolution.ParameterOverride("url", address));
        }
        public override bool Download(string dirPath, string hostFolder, string fileName, CameraDirEntry dirEntry, string protocol = null, string token = null)
        {
            // protocol and token are accepted but not forwarded to the download.
            return DownloadFileFromSDCard(dirPath, hostFolder, fileName, dirEntry);
        }
        public override Tuple<IDictionary<string, object>, int> GetDirectoryContents(string dirpath, string protocol = null, string token = null)
        {
            return new Tuple<IDictionary<string, object>, int>(_resposeCreator.GetAllFileEntries(dirpath), 200);
        }
    }
}
