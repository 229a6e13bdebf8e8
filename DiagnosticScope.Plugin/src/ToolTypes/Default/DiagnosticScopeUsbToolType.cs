/*
 * Manages camera tools that appear as USB storage devices: it turns scanner connect and disconnect
 * events into tool notifications, lists and downloads media files, and keeps firmware current.
 * Each connect starts a background check that downloads the model's version XML and keeps the
 * server versions dated later than the device's firmware. If the user accepts, the files are
 * downloaded one at a time by a polling loop that waits for each web client completion callback,
 * then uploaded to the first connected device. A shared cancellation token and two volatile flags
 * link this loop with the cancel, completion and disconnect handlers.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Net;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Collections.Generic;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using BriviFen.Models;
using ZenmeRex.Utils.Interface;
using ZenmeRex.ToolPluginsFactory;
using ZenmeRex.ToolPluginsFactory.Interface;
using ZenmeRex.UsbScanner;
using ZenmeRex.UsbScanner.Interface;

namespace DiagnosticScope.Plugin.ToolTypes.Default
{
    public class DiagnosticScopeUsbToolType : BaseDiagnosticScopeToolType
    {
        #region Constructors
        public DiagnosticScopeUsbToolType()
        {
            // Firmware archives are staged in a "Rover" folder under the common program data
            // folder; the upload reads from it and Dispose deletes it.
            _localRoverFirmwareLocation = _fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), "Rover");
            _mediaDeviceWrappers = new List<IRoverMediaDeviceWrapper>();
            // The scanner comes from the plugin service provider, and its two events are the only
            // way devices enter or leave _mediaDeviceWrappers.
            _usbToolScanner = ServiceLocator.Default.ResolveType<IToolPluginServiceProvider>().GetUsbToolScanner();
            _usbToolScanner.RoverToolConnect += UsbToolScanner_RoverToolConnect;
            _usbToolScanner.OnToolDisconnect += UsbToolScanner_OnToolDisconnect;
            _basicWebClient = new BasicWebClient();
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
            _applicationMessageService = ServiceLocator.Default.ResolveType<IApplicationMessageService>();
        }
        #endregion
        #region overriden methods
        /// <summary>
        /// Clean up
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing first stops the scanner from calling back into this instance while it
            // is being torn down.
            if (disposing)
            {
                _usbToolScanner.RoverToolConnect -= UsbToolScanner_RoverToolConnect;
                _usbToolScanner.OnToolDisconnect -= UsbToolScanner_OnToolDisconnect;

                CancelFirmwareUpdateProcess();

                _mediaDeviceWrappers.Clear();
                _fileUtilInstance.DeleteFolder(_localRoverFirmwareLocation, true);
                base.Dispose(true);
            }
        }

        /// <summary>
        /// Acts only when a scan pause is set: it clears the pause and re-raises a connect for
        /// every device already held, so listeners get back tools that connected earlier.
        /// </summary>
        public override void StartToolScanAndNotify()
        {
            if (_isPauseScan)
            {
                _isPauseScan = false;
                if (_mediaDeviceWrappers.Any())
                {
                    IList<ITool> tools = new List<ITool>();
                    foreach (IRoverMediaDeviceWrapper usbMediaDevice in _mediaDeviceWrappers)
                    {
                        tools.Add(new ZenmeRex.Services.Tools.Default.Tool(this, usbMediaDevice.Model, usbMediaDevice.SerialNumber,
                                                    usbMediaDevice.Channel, usbMediaDevice.Model,
                                                    ConnectedToolType.UsbStorage, usbMediaDevice.FirmwareVersion));
                    }
                    RaiseOnToolsConnect(tools, null);
                }
            }
        }

        /// <summary>
        /// Does the tool type have any tools connected
        /// </summary>
        /// <returns>true if connected, false otherwise</returns>
        public override bool IsConnected()
        {
            return _mediaDeviceWrappers.Any();
        }

        /// <summary>
        /// Gets the items in the media directory
        /// </summary>
        /// <param name="path">The directory path</param>
        /// <returns>Items in the media directory</returns>
        public override IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            // Tools are matched to wrappers by serial number; an unknown serial gives an empty
            // list rather than an error.
            var rMediaWrapper = _mediaDeviceWrappers.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
            if (rMediaWrapper != null)
                return rMediaWrapper.GetDirectoryContents("*.jpg;*.avi;*.mp4", null);

            return new List<IToolFile>();
        }

        /// <summary>
        /// Download files
        /// </summary>
        /// <param name="tool">The tool</param>
        /// <param name="toolFiles">Files to be downloaded</param>
        /// <param name="newMeasDetailFolderId">New measurement detail folder</param>
        /// <param name="addMeasurementFailures">The add measurement failures</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>The downloaded files local directory</returns>
        public override List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute = null)
        {
            // Each file is handled on its own, so one failure does not stop the rest; failures go
            // to the DownloadFailed list, which the dictionary must already hold because the
            // indexer does not create it.
            var downloadLocations = new List<string>();

            // If no wrapper matches the serial this stays null, the DownloadFile call throws for
            // each file, and the catch records every file as failed.
            var rMediaWrapper = _mediaDeviceWrappers.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));

            foreach (string fileName in toolFiles.Select(x => x.FileName))
            {
                try
                {
                    // Files are saved under the measurement folder with their device file name; if
                    // that name is taken, the file utility supplies another.
                    var newLocalFileLocation = _fileUtilInstance.Combine(newMeasDetailFolderId, _fileUtilInstance.GetFileName(fileName));

                    if (_fileUtilInstance.FileExists(newLocalFileLocation))
                    {
                        newLocalFileLocation = _fileUtilInstance.ChangeNameForDuplicateFile(newMeasDetailFolderId, newLocalFileLocation, 2);
                    }

                    using (var memoryStream = new MemoryStream())
                    {
                        // The device writes into memory first, so a failed transfer leaves no
                        // partial file on disk.
                        var isDownloadSuccess = rMediaWrapper.DownloadFile(fileName, memoryStream);

                        if (isDownloadSuccess)
                        {
                            using (var file = File.Create(newLocalFileLocation))
                            {
                                memoryStream.Position = 0;///////IMPORTANT
                                memoryStream.CopyTo(file);//without doing this, the download will be blank.
                            }

                            downloadLocations.Add(newLocalFileLocation);
                        }
                        else
                        {
                            addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(fileName);
                            ZenmeRexLogger.Logger.LogDebug("DiagnosticScopeUsbToolType Download Failed : " + fileName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(fileName);
                    ZenmeRexLogger.Logger.LogException("DiagnosticScopeUsbToolType Download Failed : " + fileName, ex);
                }
            }
            return downloadLocations;
        }

        public override void DeleteFilesAsync(ITool tool, IEnumerable<IToolFile> toolFiles,
            ParallelOptions parallelOptions, Action<int,int> progressUpdate = null)
        {
            // Deletion is handed to the matching wrapper along with the progress callback; an
            // unknown serial deletes nothing.
            var rMediaWrapper = _mediaDeviceWrappers.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));

            if (rMediaWrapper != null)
            {
                rMediaWrapper.DeleteFiles(toolFiles, progressUpdate);
            }
        }

        public override void CheckForFirmwareUpdates(object device)
        {
            // A request made while a download is running is ignored.
            if (!_isFirmwareUpdateInProgress)
            {
                // A cancelled token source stays cancelled, so after a disconnect or dispose a new
                // source is made; otherwise every check in UpdateFirmware would end the process at
                // once.
                if (_cancellationToken.IsCancellationRequested)
                {
                    _cancellationTokenSource = new CancellationTokenSource();////needs recreation after cancellation
                    _cancellationToken = _cancellationTokenSource.Token;
                }
                                
                UpdateFirmware();                
            }
        }
        #endregion
        #region private methods
        /// <summary>
        /// Cancelling the token is enough for the polling loop; the web client cancel, unsubscribe
        /// and DownloadComplete also close the progress view when a download is running.
        /// </summary>
        private void CancelFirmwareUpdateProcess()
        {
            _cancellationTokenSource?.Cancel();

            if (_isFirmwareUpdateInProgress)
            {
                _basicWebClient?.CancelAsync();
                _applicationMessageService.DownloadCancelled -= ApplicationMessageService_DownloadCancelled;
                _applicationMessageService.DownloadComplete();
            }
        }

        private void FetchAvailableFirmwareUpdates(string data, string curVersion)
        {
            // Every descendant of each "versions" element counts as a version entry, and the
            // entry's element name is the version string.
            var doc = XDocument.Parse(data);

            // The device version is read as "v" then day, month and two-digit year joined by dots;
            // the dots become colons to match the "dd:MM:yy" pattern, and a value in any other
            // form throws here, outside the per-element try.
            var firmwareVersion = curVersion.TrimStart('v').Replace('.', ':');

            DateTime currentFirmWareDateInstalled = DateTime.ParseExact(firmwareVersion, "dd:MM:yy",null);

            foreach (var element in doc.Descendants("versions").Descendants())
            {
                try
                {
                    var versionAvailableOnSever = element.Name.ToString();

                    // The last eight characters of the element name hold its date with
                    // underscores, which become colons before parsing the same way.
                    var serverVersionDate = versionAvailableOnSever.Substring(versionAvailableOnSever.Length - 8, 8);

                    DateTime newFirmWareDate = DateTime.ParseExact(serverVersionDate.Replace('_', ':'), "dd:MM:yy", null);

                    // Only strictly later dates are kept, in document order; an equal date is
                    // treated as already installed.
                    if (newFirmWareDate > currentFirmWareDateInstalled) //has a later firmware date trigger a update
                    {
                        _firmwareUpdateVersionsRequired.Add(versionAvailableOnSever);
                    }
                }
                catch (Exception ex)
                {
                    // A badly formed entry is logged and skipped, and the rest are still compared.
                    ZenmeRexLogger.Logger.LogException("FetchAvailableFirmwareUpdates :", ex);
                }
            }
        }

        /// <summary>
        /// The URL is joined to file names by plain concatenation, so any separator must be part of
        /// the setting.
        /// </summary>
        private readonly string _firmwareUpdateURL = System.Configuration.ConfigurationManager.AppSettings["RoverFirmwareURL"];

        private readonly IUsbToolScanner _usbToolScanner;

        /// <summary>
        /// Connected devices in arrival order; firmware checks, uploads and messages use only the
        /// first entry.
        /// </summary>
        private readonly List<IRoverMediaDeviceWrapper> _mediaDeviceWrappers;

        private readonly IBasicWebClient _basicWebClient;

        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;

        private readonly IApplicationMessageService _applicationMessageService;


        private const string DS703FC_FIRMWARE_FILENAME = "DS703FC.xml"; 
        private const string DS701FC_FIRMWARE_FILENAME = "DS701FC.xml";

        private const int COMPARE_VALUES = 8;

        private string _localRoverFirmwareLocation;

        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// A copy of the current source's token, replaced together with the source on each connect
        /// and after cancellation.
        /// </summary>
        private CancellationToken _cancellationToken;

        /// <summary>
        /// True while one archive download is running; the polling loop sets it and the completion
        /// handler clears it on success, so it also works as the loop's wait signal.
        /// </summary>
        private volatile bool _isFirmwareUpdateInProgress;
        
        private string _currentFirmwareVersion = string.Empty;

        /// <summary>
        /// Versions newer than the device, filled by FetchAvailableFirmwareUpdates, cleared on each
        /// connect, then downloaded and uploaded in this order.
        /// </summary>
        private IList<string> _firmwareUpdateVersionsRequired = new List<string>();

        private string _firmwareVersionFileName;
        
        private string _newVersion;

        /// <summary>
        /// Set by the user cancel or a download error; the polling loop returns as soon as it sees
        /// it.
        /// </summary>
        private volatile bool _isFirmwareUpdateCancelled;

        #endregion

        #region Events
        private void UsbToolScanner_RoverToolConnect(IList<IRoverMediaDeviceWrapper> tools)
        {
            // The whole handler is skipped when the "Rover Release One Enabled" toggle reports
            // true.
            if (!_featureToggleService.IsFeatureToBeToggled("Rover Release One Enabled"))
            {
                IList<ITool> fccUsbTools = new List<ITool>();

                foreach (IRoverMediaDeviceWrapper usbMediaDevice in tools)
                {
                    fccUsbTools.Add(new ZenmeRex.Services.Tools.Default.Tool(this, usbMediaDevice.Model, usbMediaDevice.SerialNumber,
                                                  usbMediaDevice.Channel, usbMediaDevice.Model,
                                                  ConnectedToolType.UsbStorage, usbMediaDevice.FirmwareVersion));

                    _mediaDeviceWrappers.Add(usbMediaDevice);
                }

                RaiseOnToolsConnect(fccUsbTools, null);

                // A fresh source per connect makes sure a cancel from an earlier disconnect does
                // not stop the new check.
                _cancellationTokenSource = new CancellationTokenSource();/////IMP
                _cancellationToken = _cancellationTokenSource.Token;
                
                var task = _asyncUtilsSingleton.ExecuteAsync(() =>
                {
                    // Clearing first keeps versions found for an earlier device out of this check.
                    _firmwareUpdateVersionsRequired.Clear(); ////IMP

                    EnableUpdateFromMenu = false;
                    _isFirmwareUpdateInProgress = false;
                    _isFirmwareUpdateCancelled = false;

                    if (IsNewFirmwareVersionAvailable())
                    {
                        // A disconnect during the server request cancels the token, and the prompt
                        // is then skipped.
                        if (_cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        DownloadFirmwareDataFromServer();
                    }
                });
            }
        }

        private void UsbToolScanner_OnToolDisconnect(IList<string> tools)
        {
            if (!_featureToggleService.IsFeatureToBeToggled("Rover Release One Enabled"))
            {
                foreach (var tool in tools)
                {
                    // Each departing serial cancels any running update and resets the menu and
                    // progress flags before its wrappers are removed.
                    CancelFirmwareUpdateProcess();

                    EnableUpdateFromMenu = false;
                    _isFirmwareUpdateInProgress = false;

                    _mediaDeviceWrappers.RemoveAll(x => x.SerialNumber.Equals(tool));
                }
                // Listeners hear of the disconnect only after the wrappers are gone, so queries
                // they make then no longer see those devices.
                RaiseOnToolsDisconnect(tools);
            }
        }

        private void UpdateFirmware()
        {
            // The cancel handler is attached before the progress view appears, so a cancel from
            // that view always reaches it.
            _applicationMessageService.DownloadCancelled += ApplicationMessageService_DownloadCancelled;
            _applicationMessageService.ShowDownloadProgressViewModel();

            _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                // Old archives are cleared before staging so the upload sees only this run's
                // files.
                _fileUtilInstance.DeleteFilesInDirectory(_localRoverFirmwareLocation);//remove prev firmware files                

                _fileUtilInstance.CreateDirectory(_localRoverFirmwareLocation);                

                var counter = 0;
                // Example with two versions: the first pass starts download one and sets the flag;
                // passes every two seconds wait until its completion clears the flag; the next
                // pass starts download two and counter reaches 2; the loop keeps waiting because
                // the flag is set, then ends and uploads.
                var totalCount = _firmwareUpdateVersionsRequired.Count;

                try
                {
                    do
                    {
                        // A new download starts only when none is running and nothing was
                        // cancelled.
                        if (!_isFirmwareUpdateInProgress && !_isFirmwareUpdateCancelled)
                        {
                            try
                            {
                                var version = _firmwareUpdateVersionsRequired[counter++];

                                version = version.Replace("v", "") + ".tar";

                                var localFileName = _fileUtilInstance.Combine(_localRoverFirmwareLocation, version);

                                _isFirmwareUpdateInProgress = true;

                                if (_isFirmwareUpdateCancelled || _cancellationToken.IsCancellationRequested)
                                {
                                    return;
                                }

                                _basicWebClient.DownloadFileAsync(_firmwareUpdateURL + version, localFileName, WebClient_DownloadFileCompleted,
                                                      WebClient_DownloadProgressChanged);

                                // The counter was already incremented, so the message reads 1 of N
                                // for the first archive.
                                _applicationMessageService.UpdateDownloadInformation(LanguageLookup.GetString(
                                    "DOWNLOADING_LATEST_MULTIPLE_FIRMWARES",counter,totalCount));
                            }
                            catch (Exception ex)
                            {
                                ZenmeRexLogger.Logger.LogException(nameof(UpdateFirmware), ex);
                            }
                        }

                        // Checked on every pass so a cancel or download error stops the wait
                        // within one sleep.
                        if (_isFirmwareUpdateCancelled || _cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }
                        Thread.Sleep(2000); //increaed it to 2 second to make sure prev download is over etc..
                    }
                    while (counter < totalCount || _isFirmwareUpdateInProgress);

                    ZenmeRexLogger.Logger.LogWarning("finished downloading" );

                    if (_isFirmwareUpdateCancelled || _cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    UploadFirmwareFilesToTool();
                }
                finally
                {
                    // Flags are reset and staged files removed on every exit path, including
                    // cancel, so a later CheckForFirmwareUpdates can start again.
                    _isFirmwareUpdateCancelled = false;
                    _isFirmwareUpdateInProgress = false;
                    _fileUtilInstance.DeleteFilesInDirectory(_localRoverFirmwareLocation);
                }
            });
        }

        private void ApplicationMessageService_DownloadCancelled(object sender, EventArgs e)
        {
            // The handler removes itself, so a later update has to subscribe again in
            // UpdateFirmware.
            _applicationMessageService.DownloadCancelled -= ApplicationMessageService_DownloadCancelled;

            // Cancelling the web client makes its completion callback report Cancelled, and the
            // flag set below stops the polling loop at its next check.
            _basicWebClient.CancelAsync();

            UpdateFirmwareMenuIteminUI();

            _fileUtilInstance.DeleteFilesInDirectory(_localRoverFirmwareLocation);

            _isFirmwareUpdateCancelled = true;
        }

        private void UpdateFirmwareMenuIteminUI()
        {
            // The menu is enabled at most once until some caller resets EnableUpdateFromMenu, and
            // the notice names the first device's serial.
            if (!EnableUpdateFromMenu && _mediaDeviceWrappers.Any())
            {
                EnableUpdateFromMenu = true;
                RaiseOnFirmwareAvailable(_mediaDeviceWrappers[0].SerialNumber);
            }
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _applicationMessageService.UpdateDownloadProgress(
                e.ProgressPercentage);
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Three outcomes: a cancel only re-enables the menu; an error closes the progress view
            // and stops the loop through the cancelled flag; success clears the in-progress flag
            // so the loop can start the next archive.
            if (e.Cancelled || _cancellationToken.IsCancellationRequested)
            {
                UpdateFirmwareMenuIteminUI();
            }
            else if (e.Error != null)
            { 
                _applicationMessageService.DownloadCancelled -= ApplicationMessageService_DownloadCancelled;

                _applicationMessageService.DownloadComplete();

                _isFirmwareUpdateCancelled = true;//so that the whole process stops.

                // now enable the menu to retry the update if user initiates it from there
                UpdateFirmwareMenuIteminUI();
            }
            else if (e.Error == null)
                _isFirmwareUpdateInProgress = false;
        }

        private void UploadFirmwareFilesToTool()
        {
            // Stays false when no device is connected, so that case shows the failure message.
            var isUploadedToToolSuccess = false;

            if (_mediaDeviceWrappers.Any())
            {
                // Archives go to the first device in version order under the same name used when
                // staging, and the first failed upload stops the rest.
                foreach (var firmwareUpdateVersion in _firmwareUpdateVersionsRequired)
                {
                    var version = firmwareUpdateVersion.Replace("v", "") + ".tar";

                    var localFileName = _fileUtilInstance.Combine(_localRoverFirmwareLocation, version);

                    isUploadedToToolSuccess = _mediaDeviceWrappers[0].UploadFile(localFileName, version);

                    if (!isUploadedToToolSuccess) //if one file fails
                    {
                        break;
                    }
                }
            }
            // The progress view is closed and the cancel handler removed before the result message
            // is shown.
            _applicationMessageService.DownloadCancelled -= ApplicationMessageService_DownloadCancelled;

            _applicationMessageService.DownloadComplete();

            // After a disconnect no message is shown for a device that has gone.
            if (_cancellationToken.IsCancellationRequested)
            {
                return;
            }

            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                var message = string.Empty;
                if (isUploadedToToolSuccess)
                {
                    message = LanguageLookup.GetString("UNMOUNT_THE_DEVICE_TO_UPDATE_THE_FIRMWARE");
                }
                else
                {
                    message = LanguageLookup.GetString("FIRMWARE_UPDATE_FAILED");
                    ZenmeRexLogger.Logger.LogWarning("Firmware update failed");
                }

                var model = string.Empty;
                // The device may have gone by the time the message runs on the UI thread, so the
                // title then gets an empty model.
                if (_mediaDeviceWrappers.Any())
                    model = _mediaDeviceWrappers[0].Model;

                _applicationMessageService.Show(message, LanguageLookup.GetString("SELMETRA_FC_FIRMWARE_INFORMATION", model),
                    MessageButton.OKCancel, MessageImage.Information);
            });
        }

        private bool IsNewFirmwareVersionAvailable()
        {
            try
            {
                if (!_mediaDeviceWrappers.Any())
                    return false;
                
                _currentFirmwareVersion = _mediaDeviceWrappers[0].FirmwareVersion;

                // A DS703FC model, matched case-insensitively, gets its own version file; any
                // other model gets the DS701FC file.
                _firmwareVersionFileName = 
                    _mediaDeviceWrappers[0].Model.Equals("DS703FC", StringComparison.InvariantCultureIgnoreCase) ? DS703FC_FIRMWARE_FILENAME : DS701FC_FIRMWARE_FILENAME;

                // The version file is fetched synchronously; this runs on the background task
                // started by the connect handler.
                var data = _basicWebClient.DownloadData(_firmwareUpdateURL + _firmwareVersionFileName);

                string versionFileContent = Encoding.UTF8.GetString(data);

                FetchAvailableFirmwareUpdates(versionFileContent, _currentFirmwareVersion);
            }
            catch (Exception ex)
            {
                // A failed download or parse is logged, and the result then depends only on
                // versions already gathered.
                ZenmeRexLogger.Logger.LogException(nameof(IsNewFirmwareVersionAvailable), ex);
            }

            // The last gathered version is the one shown in the prompt.
            if (_firmwareUpdateVersionsRequired.Any() && !_cancellationToken.IsCancellationRequested)
            {
                _newVersion = _firmwareUpdateVersionsRequired.Last();
                return true;
            }

            return false;
        }

        private void DownloadFirmwareDataFromServer()
        {
            //Below UI thread is for the menu to reflect new updates
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                if (!_mediaDeviceWrappers.Any())
                    return;


                var sb = new StringBuilder();
                sb.Append(LanguageLookup.GetString("FIRMWARE_AVAILABLE"));
                sb.Append(Environment.NewLine);
                sb.Append(_newVersion);

                // Result blocks until the user answers the Yes/No prompt.
                var buttonTapped = _applicationMessageService.Show(sb.ToString(), 
                    LanguageLookup.GetString("SELMETRA_FC_FIRMWARE_INFORMATION", _mediaDeviceWrappers[0].Model), 
                    MessageButton.YesNo, MessageImage.Information).Result;

                // The device may be unplugged while the prompt is open, and the cancelled token
                // then drops the answer.
                if (_cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Yes starts the staged download and upload; No only enables the menu item, so the
                // user can start the update later through CheckForFirmwareUpdates.
                if (buttonTapped == MessageResult.Yes)
                {
                    UpdateFirmware();
                }
                else
                {
                    UpdateFirmwareMenuIteminUI();
                }
            });
        }

        #endregion
    }
}
