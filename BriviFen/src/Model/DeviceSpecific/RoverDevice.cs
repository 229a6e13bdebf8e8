/*
 * Represents a rover-type Selmetra device that lists, downloads and deletes files in one remote
 * folder through a lazily created file service, and installs firmware updates. Every operation
 * first calls InitilaizeFileCrud, so the shared _fileCrud instance is built on first use and
 * reused afterwards. LocalDrivePath chooses the mode: file listing and download refuse to run when
 * it is set, while the firmware check and update refuse to run when it is empty. A firmware update
 * fetches a version manifest and downloads one archive per listed version. Each archive is then
 * either uploaded to the device with an update command, or copied onto the local drive once all
 * downloads are done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BriviFen.CustomException;
using BriviFen.CustomExceptions;
using BriviFen.FileSystems;
using static BriviFen.Locator.AppServiceLocator;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Models.Response;
using BriviFen.Services.Default;
using Microsoft.Win32.SafeHandles;
using Unity.Resolution;

namespace BriviFen.Model.DeviceSpecific
{
    public class RoverDevice : SelmetraDevice
    {
        /// <summary>
        /// When set, firmware archives are copied beneath this folder instead of being uploaded to
        /// the device.
        /// </summary>
        internal string LocalDrivePath { get; set; }

        /// <summary>
        /// Null until the first call to InitilaizeFileCrud; after that the same instance serves
        /// every operation.
        /// </summary>
        private IFileCrud _fileCrud;
        /// <summary>
        /// Compared with BatteryStatus.Battery; a reading of 9 stops the update, while 10 or more
        /// lets it proceed.
        /// </summary>
        private const int OPTIMAL_BATTER_LEVEL = 10;

        public RoverDevice() : base()
        {
            Type = DeviceType.ROVER;
        }

        protected override Tuple<IEnumerable<string>, int> Download(string                     destFolder, 
                                                                     IEnumerable<ISelmetraFileInfo> fileInfo,
                                                                     ParallelOptions             cancellationToken, 
                                                                     Action<int, int>            progressUpdate,
                                                                     List<string>                failedFiles, 
                                                                     string protocol = null, string token = null)
        {
            // Downloading is available only in network mode, with no local drive path set.
            if (!string.IsNullOrEmpty(LocalDrivePath))
            {
                throw new NotSupportedException();
            }

            InitilaizeFileCrud();
            // Built from the Protocol property, not from the protocol argument; a file named
            // "a.jpg" is fetched from this prefix plus "/a.jpg".
            var prefixPath = string.Format(Config.ResourcePaths["fileListMMC"], Protocol);

            return GenericDownload(destFolder,
                                   fileInfo,
                                   cancellationToken,
                                   progressUpdate,
                                   failedFiles, 
                                   file => prefixPath+"/"+file.FileName, 
                                   _fileCrud);
        }

        protected override Tuple<IEnumerable<ISelmetraFileInfo>, int>  GetAllFilesFromFileSystem(ParallelOptions cancellationToken, string protocol = null, string token = null)
        {
            if(!string.IsNullOrEmpty(LocalDrivePath))
            {
                throw new NotSupportedException();
            }

            InitilaizeFileCrud();

            // The file list comes from a single remote directory; no subfolders are walked.
            return GetAgreegatedFiles(cancellationToken);
        }

        protected override bool CheckFirmwareUpdates()
        {
            // The firmware check needs a local drive path; without one it throws instead of
            // returning false.
            if(string.IsNullOrEmpty(LocalDrivePath))
            {
                throw new NotSupportedException();
            }

            InitilaizeFileCrud();

            // An empty manifest response means no update is reported.
            string result = _fileCrud.GetResponse(GetTargetUrl());
            if(!string.IsNullOrEmpty(result))
            {
                var roverVersionManager = new RoverFirmwareVersionMgr();

                // Any version returned by CanUpdate counts as an available update.
                var canUpdate = roverVersionManager.CanUpdate(result, this.FirmwareVersion);

                if(canUpdate != null && canUpdate.Any())
                {
                    return true;
                }
            }

            return false;
        }

        protected override Task UpdateFirmwareForTool(CancellationToken cancelToken, Action<long, long, int> onUpdatingDelegete)
        {
            if(string.IsNullOrEmpty(LocalDrivePath))
            {
                throw new NotSupportedException();
            }

            InitilaizeFileCrud();

            // This runs the same check again and turns "nothing to install" into an
            // InvalidOperationException before any work starts.
            if(!this.CheckFirmwareUpdates())
            {
                throw new InvalidOperationException();
            }

            // The token is passed to StartNew, so a token already cancelled keeps the body from
            // running; exceptions raised inside surface through the returned task.
            var t = Task.Factory.StartNew(() =>
            {
                // With no local drive path, the battery is read from the "power" resource first; a
                // null status ends the task without updating.
                if(string.IsNullOrEmpty(this.LocalDrivePath))
                {
                    var bitterStatusDelegete = string.Format(Config.ResourcePaths["power"], Protocol);

                    var batteryStatus = _fileCrud.GetResponse<BatteryStatus>(bitterStatusDelegete);

                    if(batteryStatus != null)
                    {
                        if(batteryStatus.Battery < OPTIMAL_BATTER_LEVEL)
                        {
                            throw new InSufficientBatteryException();
                        }

                        UpdateTool(cancelToken, onUpdatingDelegete);
                    }
                }
                else
                {
                    UpdateTool(cancelToken, onUpdatingDelegete);
                }
            }, cancelToken);

            return t;
        }

        protected override Task AuthenticateCameraPin(string pin, string lockIdentifier, Action<AuthenticateResponse> value)
        {
            throw new NotSupportedException();
        }

        protected override Task VerifyCameraLockStatus(string lockIdentifier, Action<LockStatusResponse> value)
        {
            throw new NotSupportedException();
        }

        private void InitilaizeFileCrud()
        {
            if(_fileCrud == null)
            {
                // The service is resolved under the name "Rover", with the address built by string
                // concatenation of Address and Config.Port.
                _fileCrud = ServiceLocator.Get<IFileCrud>("Rover", new ParameterOverride("address", Address + Config.Port));
            }
        }


        private Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAgreegatedFiles(ParallelOptions cancellationToken)
        {
            // Item1 of the directory result is wrapped in a one-element list so the base
            // AggregateResults can handle it; cancellation is checked only after the fetch
            // returns.
            var rawdata = _fileCrud.GetDirectoryContents(string.Format(Config.ResourcePaths["fileListMMC"], Protocol)).Item1;
            CancelIfRequested(cancellationToken);
            var directories = new List<IDictionary<string, object>>() {rawdata};
            return AggregateResults(directories);
        }

        public override Tuple<IEnumerable<string>, IEnumerable<string>> Delete(IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken, Action<int, int> progressUpdate, string protocol = null, string token = null)
        {
            InitilaizeFileCrud();
            // Deletion uses the same prefix-plus-file-name scheme as Download, but it is not
            // restricted by LocalDrivePath.
            var prefixPath = string.Format(Config.ResourcePaths["fileListMMC"], Protocol);

            return GenericDelete(fileInfo ,
                                _fileCrud,
                                file => prefixPath+"/"+file.FileName,
                               cancellationToken,
                               progressUpdate);
        }

        private string GetTargetUrl()
        {
            // A case-insensitive match on "ds703" in the model name selects that model's manifest;
            // every other model gets the other one.
            if (Model.ToLower().Contains("ds703"))
            {
                return "https://assets.toolmaker.example/SmartView/TUpdates/videoscope/DS703FC.xml";
            }

            return "https://assets.toolmaker.example/SmartView/TUpdates/videoscope/DS701FC.xml";
        }

        private string GetTargetFileUrl()
        {
            var isDS703 = Model.ToLower().Contains("ds703");
            // Archive base folder shared by all models.
            return "https://assets.toolmaker.example/SmartView/TUpdates/videoscope";
        }

        private void UpdateTool(CancellationToken cancelToken, Action<long, long, int> onUpdatingDelegete)
        {

            try
            {
                var result = _fileCrud.GetResponse(GetTargetUrl());
                if(!string.IsNullOrEmpty(result))
                {
                    var roverVersionManager = new RoverFirmwareVersionMgr();

                    IEnumerable<string> canUpdate = roverVersionManager.CanUpdate(result, this.FirmwareVersion);

                    if(canUpdate != null && canUpdate.Any())
                    {
                        // The total number of archives is passed as the third progress argument,
                        // so a caller can show which file is downloading out of how many.
                        var totalFileToDownload = canUpdate.Count();

                        var downloadFileQueue = new Queue<Tuple<string, string>>();
                        foreach (var firmwareVersion in canUpdate)
                        {
                            // A version "v1.2.3" becomes the archive name "1.2.3.tar"; only
                            // leading 'v' characters are removed.
                            var firmwareFileName = firmwareVersion.TrimStart('v') + ".tar";
                            var firmwareFileURL  = GetTargetFileUrl() + "/" + firmwareFileName;
                            var filePath = _fileCrud.DownloadFile(firmwareFileURL, cancelToken, 
                                                                 (v, t) =>
                                                                  {
                                                                      onUpdatingDelegete(v, t, totalFileToDownload);
                                                                  },
                                                                  firmwareFileName, "application/json");
                            // An empty path means the download produced no file, and that version
                            // is skipped.
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                // In network mode each archive is uploaded as soon as it is
                                // downloaded; in local mode it is queued so copying starts only
                                // after every download has finished.
                                if(string.IsNullOrEmpty(LocalDrivePath))
                                {
                                    firmwareFileURL = UpdateViaWifi(filePath);
                                }
                                else
                                {
                                    downloadFileQueue.Enqueue(new Tuple<string, string>(filePath, firmwareFileName));
                                }
                            }

                        }

                        while (downloadFileQueue.Count > 0) //Removen after downloading
                        {
                            var fileInfo = downloadFileQueue.Dequeue();
                            // The destination is LocalDrivePath joined with "\\" and the archive
                            // name; a false result is treated as a lost connection.
                            if(!_fileCrud.WriteToLocaloDevice(fileInfo.Item1, LocalDrivePath + "\\" + fileInfo.Item2))
                            {
                                throw new SelmetraDeviceDisConnectedException();
                            }
                        }
                    }
                }
            }
            catch (IOException)
            {
                // Only IOException is mapped to a disconnection error; other exceptions, including
                // those from UpdateViaWifi, pass through unchanged.
                throw new SelmetraDeviceDisConnectedException();
            }
        }

        private string UpdateViaWifi(string filePath)
        {
            // Only the bare name is sent to the device, which refers to the archive already
            // uploaded into its file folder.
            string firmwareFileName = Path.GetFileName(filePath);
            var    uploadUrl        = string.Format(Config.ResourcePaths["fileListMMC"], Protocol);
            // The archive goes to the same remote folder that file listing reads from; a failed
            // write aborts the update as cancelled.
            if(!this._fileCrud.WriteToDevice(uploadUrl, filePath))
            {
                throw new OperationCanceledException();
            }

            // Send command to tool  to start-upload
            uploadUrl = string.Format(Config.ResourcePaths["update"], Protocol);
            // For an archive "1.2.3.tar" the body is { "file": "1.2.3.tar" }; the name is inserted
            // without escaping.
            var data = "{ \"file\": \"" + firmwareFileName + "\" }";

            var resultFromTool = _fileCrud.Update(uploadUrl, data);
            // An empty reply is accepted; a non-empty reply must contain "ok" in any letter case,
            // or the update is treated as cancelled.
            if(!string.IsNullOrEmpty(resultFromTool) && !resultFromTool.ToLower().Contains("ok"))
            {
                throw new OperationCanceledException();
            }

            // The returned value is the update endpoint URL, not a file path.
            return uploadUrl;
        }
    }
}
