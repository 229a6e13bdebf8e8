/*
 * Tracks the acoustic imager devices reported by the USB scanner, exposes them as tools, lists,
 * downloads and deletes their recordings, and runs a firmware update flow for them. On each
 * connect event the devices are added to _mediaDeviceWrappers and a tool-connect event is raised;
 * a background task may then fetch an XML list of firmware files and versions into
 * _firmwaresToUpdate, compare each entry with the connected devices, and ask the user whether to
 * update. Accepting calls UpdateFirmware, which shows a progress view and downloads the file to
 * the common program data folder. WebClient_DownloadFileCompleted then uploads the file to the
 * device, deletes the local copy, shows the result and logs an analytics event. _firmwareFile,
 * _newVersion and _mediaDeviceWrapperForFirmwareUpdate are set by the check and read by every
 * later step, while disconnect and Dispose cancel the shared token and reset that state.
 */
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.Services;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.ToolPluginsFactory.Interface;
using ZenmeRex.UsbScanner.Delegates;
using ZenmeRex.UsbScanner.Interface;
using ZenmeRex.UsbScanner.Plugin.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using BriviFen.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using ZenmeRex.Language;
using System.Net;
using Catel.Services;
using Catel.IoC;
using System.Configuration;
using Catel.Collections;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using System.ComponentModel;

namespace ZenmeRex.UsbScanner.Plugin.Default
{
    /// <summary>
    /// This class manages the operations for Acoustic imager assets.
    /// </summary>
    public class AcousticImagerToolType : BaseUsbToolType, IAcousticImagerToolType
    {
        /// <summary>
        /// Base address read from the application settings; both the version list name and each
        /// firmware file name are appended to it by plain string concatenation.
        /// </summary>
        private readonly string _firmwareUpdateURL = ConfigurationManager.AppSettings["ii900FirmwareURL"];
        /// <summary>
        /// Name of the XML version list that DownloadFirmwareVersionData fetches from under
        /// _firmwareUpdateURL.
        /// </summary>
        private readonly string _firmwareVersionFileName = "ii900_fw_version.xml";
        /// <summary>
        /// Event name sent with the analytics record after a successful firmware upload.
        /// </summary>
        private const string FIRMWARE_UPDATE = "Firmware Update";
        private readonly IUsbToolScanner _usbToolScanner;
        private readonly IFeatureToggleService _featureToggleService;
        /// <summary>
        /// Devices currently connected, filled on connect and pruned on disconnect; all per-tool
        /// methods look a device up here by serial number.
        /// </summary>
        private readonly List<IMediaDeviceWrapper> _mediaDeviceWrappers;
        private readonly IFileUtilInstance _fileUtilInstance;
        private readonly IBasicWebClient _basicWebClient;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private readonly IApplicationMessageService _applicationMessageService;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        /// <summary>
        /// Firmware file name from the queue entry being checked; it builds the download URL, the
        /// local file path and the target name for the upload to the device.
        /// </summary>
        private string _firmwareFile;
        /// <summary>
        /// Replaced with a new source on every connect event, and by CheckForFirmwareUpdates only
        /// when the current one is already cancelled.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Copy of the source's token, checked before and after each firmware step; until the first
        /// connect it is the default token, which never reports cancellation.
        /// </summary>
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Version string from the queue entry being checked; compared with the device firmware and
        /// shown in the prompt and in the success message.
        /// </summary>
        private string _newVersion;
        /// <summary>
        /// Local path the firmware file is downloaded to; the completion handler deletes it after
        /// the upload attempt.
        /// </summary>
        private string _firmwareFileCopiedLocation;
        /// <summary>
        /// True from UpdateFirmware until the download completes or is cancelled;
        /// CancelFirmwareUpdateProcess stops the web client and closes the progress view only while
        /// it is set.
        /// </summary>
        private bool _isFirmwareUpdateInProgress;
        /// <summary>
        /// Device picked by IsNewFirmwareVersionAvailable, which is the first device found with
        /// older firmware, or the last one examined; the prompt, upload, result message and
        /// analytics all use it.
        /// </summary>
        private IMediaDeviceWrapper _mediaDeviceWrapperForFirmwareUpdate;
        private Version _imagerVersion;
        private Version _serverVersion;
        /// <summary>
        /// Each entry is a one-pair dictionary of firmware file name to version, in the order the
        /// XML lists them; only disconnect clears it.
        /// </summary>
        private Queue<Dictionary<string, string>> _firmwaresToUpdate;
        /// <summary>
        /// Set once the update prompt has run, so the connect loop stops before checking further
        /// entries.
        /// </summary>
        private bool _isFirmwareUpdateCancelled;
        #region Constructor
        public AcousticImagerToolType()
        {
            // Resolves its services from the service locator and subscribes to the scanner's
            // connect and disconnect events, which Dispose unsubscribes again.
            _mediaDeviceWrappers = new List<IMediaDeviceWrapper>();
            _featureToggleService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _usbToolScanner = ServiceLocator.Default.ResolveType<IToolPluginServiceProvider>().GetUsbToolScanner();
            _usbToolScanner.AcousticToolConnect += UsbToolScanner_OnIi900ToolConnect;
            _usbToolScanner.OnToolDisconnect += UsbToolScanner_OnIi900ToolDisconnect;
            _fileUtilInstance = FileUtilInstance.Instance;
            _basicWebClient = new BasicWebClient();
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
            _applicationMessageService = ServiceLocator.Default.ResolveType<IApplicationMessageService>();
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.Default.ResolveType(typeof(IMixPanelAnalytics));
            var fcServicesFactory = (IFcServicesFactory)ServiceLocator.Default.ResolveType(typeof(IFcServicesFactory));
            _mixPanelService = fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _firmwaresToUpdate = new Queue<Dictionary<string, string>>();
        }

        /// <summary>
        /// For Unit Testing
        /// </summary>
        public AcousticImagerToolType(IAsyncUtilsSingleton asyncUtilsSingleton, IBasicWebClient basicWebClient, IFileUtilInstance fileUtilInstance)
        {
            // Same wiring as the default constructor, except that the async helper, web client and
            // file utility come from the caller, so the download, scheduling and file steps can be
            // replaced.
            _mediaDeviceWrappers = new List<IMediaDeviceWrapper>();
            _featureToggleService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _usbToolScanner = ServiceLocator.Default.ResolveType<IToolPluginServiceProvider>().GetUsbToolScanner();
            _usbToolScanner.AcousticToolConnect += UsbToolScanner_OnIi900ToolConnect;
            _usbToolScanner.OnToolDisconnect += UsbToolScanner_OnIi900ToolDisconnect;
            _fileUtilInstance = fileUtilInstance;
            _basicWebClient = basicWebClient;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _applicationMessageService = ServiceLocator.Default.ResolveType<IApplicationMessageService>();
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.Default.ResolveType(typeof(IMixPanelAnalytics));
            var fcServicesFactory = (IFcServicesFactory)ServiceLocator.Default.ResolveType(typeof(IFcServicesFactory));
            _mixPanelService = fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _firmwaresToUpdate = new Queue<Dictionary<string, string>>();
        }
        #endregion constructor

        /// <summary>
        /// Gets a value indicating whether type supports deleting files
        /// </summary>
        /// <value>
        /// <c>true</c>
        /// </value>
        public override bool SupportsDelete => true;

        #region Public methods
        /// <summary>
        /// Resumes scanning and notifies about the connected tools.
        /// </summary>
        public override void StartToolScanAndNotify()
        {
            // Only acts while the base class has scanning paused: it clears the pause, and with
            // devices remembered it raises one connect event for all of them; with none it just
            // returns after clearing the flag.
            if (_isPauseScan)
            {
                _isPauseScan = false;
                if (!_mediaDeviceWrappers.Any())
                    return;
                IList<ITool> tools = new List<ITool>();
                foreach (IMediaDeviceWrapper mediaDeviceWrapper in _mediaDeviceWrappers)
                    tools.Add(new Tool(this, mediaDeviceWrapper.Name, mediaDeviceWrapper.SerialNumber, mediaDeviceWrapper.Channel, mediaDeviceWrapper.Model, ZenmeRex.Utils.ConnectedToolType.Acoustic, mediaDeviceWrapper.FirmwareVersion));
                RaiseOnToolsConnect(tools, null);
            }
        }

        /// <summary>
        /// Checks for firmware updates.
        /// </summary>
        /// <param name="device">The device.</param>
        public override void CheckForFirmwareUpdates(object device)
        {
            // A disconnect cancels the token; a new source is made here so UpdateFirmware is not
            // stopped at its first check. The update reuses the file and version left by the last
            // connect check.
            if (_cancellationToken.IsCancellationRequested)
            {
                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationToken = _cancellationTokenSource.Token;
            }
            UpdateFirmware();
        }
        /// <summary>
        /// Determines whether this instance is connected.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsConnected()
        {
            return _mediaDeviceWrappers.Any();
        }

        /// <summary>
        /// Downloads the file from the tool to temporary location.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="fileName">The file names.</param>
        /// <param name="newMeasDetailFolderId">The destination path</param>
        /// <param name="addMeasurementFailures">the addMeasurementFailures</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="onDownloadExecute">Initialize progress value and current processing file name</param>
        /// <param name="cusomMessage">Additional information on where its being called from</param>
        /// <returns>
        /// List of string, containing downloaded file.
        /// </returns>
        public override List<string> DownloadFile_Ex(ITool tool, List<string> fileName, string newMeasDetailFolderId,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
            System.Threading.CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute,
            string cusomMessage = null)
        {
            // Collects the local paths of the files that were saved; each failing file is logged
            // and added under DownloadFailed, so the caller's dictionary must already hold a list
            // for that key.
            List<string> downloadedFileNames = new List<string>();
            try
            {
                // When no connected device has the tool's serial number this is null, and each
                // file then fails inside the inner try and is recorded as DownloadFailed.
                IMediaDeviceWrapper mediaDeviceWrapper = _mediaDeviceWrappers.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));

                foreach (var file in fileName)
                {
                    try
                    {
                        // Only the file name is kept; for example folder "C:\m\42" and device path
                        // "User Data\Storage\a.as2" give "C:\m\42\a.as2".
                        string combinedFile = _fileUtilInstance.Combine(newMeasDetailFolderId, System.IO.Path.GetFileName(file));
                        if (_fileUtilInstance.FileExists(combinedFile))
                        {
                            // When that name is already taken, the file utility is asked for
                            // another name in the same folder, with 2 as its third argument.
                            combinedFile = _fileUtilInstance.ChangeNameForDuplicateFile(newMeasDetailFolderId,
                                combinedFile, 2);
                        }

                        // The device download goes to memory first, so a file is created on disk
                        // only when DownloadFile reports success.
                        using (MemoryStream memStream = new MemoryStream())
                        {
                            if (mediaDeviceWrapper.DownloadFile(file, memStream))
                            {
                                using (System.IO.FileStream fileStream = System.IO.File.Create(combinedFile))
                                {
                                    // Rewinds so the copy starts at the first byte whatever
                                    // position DownloadFile left the stream at.
                                    memStream.Position = 0;
                                    memStream.CopyTo(fileStream);
                                }
                                downloadedFileNames.Add(combinedFile);
                            }
                            else
                            {
                                addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file);
                                ZenmeRexLogger.Logger.LogDebug(("AcousticImager Download Failed : " + file));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file);
                        ZenmeRexLogger.Logger.LogException("AcousticImager Download Failed : " + file, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only if the loop itself fails; the files saved before that point are
                // still returned.
                ZenmeRexLogger.Logger.LogException("Exception in DownloadFile_Ex : ", ex);
            }

            return downloadedFileNames;
        }

        /// <summary>
        /// Retrieves the directory contents from tool in streaming mode.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="path">The path.</param>
        /// <returns>
        /// IEnumerable of IToolFile
        /// </returns>
        public override IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path)
        {
            // An unknown serial number gives an empty list; a null path falls back to the device's
            // "User Data\Storage" folder, and only "*.as2" files are asked for.
            IMediaDeviceWrapper mediaDeviceWrapper = _mediaDeviceWrappers.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
            if (mediaDeviceWrapper != null)
            {
                path = path == null ? "User Data\\Storage" : path;
                return mediaDeviceWrapper.GetDirectoryContents("*.as2", path);
            }
            return new List<IToolFile>();
        }

        /// <summary>
        /// Delete a list of files by tool
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="files">List of file</param>
        /// <param name="progressUpdate"></param>
        /// <param name="cancellationToken"></param>
        protected override void OnDeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken)
        {
            // Needs the tool to be connected: with no device matching the serial number the call
            // on the next line throws to the caller.
            var mediaDeviceWrapper = _mediaDeviceWrappers.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
            mediaDeviceWrapper.DeleteFiles(files, progressUpdate);
        }

        /// <summary>
        /// Get all directories by tool without file.
        /// </summary>
        /// <param name="tool">Current tool.</param>
        /// <param name="path">Directory path insides the tool.</param>
        /// <returns></returns>
        public override IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null)
        {
            // Unlike GetDirectoryContents, a null path is passed to the device unchanged.
            IMediaDeviceWrapper mediaDeviceWrapper = _mediaDeviceWrappers.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
            if (mediaDeviceWrapper != null)
                return mediaDeviceWrapper.GetDirectories("*.as2", path);
            return new List<IToolFile>();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes first so no connect or disconnect event arrives while the device list
            // is being cleared.
            if (_usbToolScanner != null)
            {
                _usbToolScanner.AcousticToolConnect -= UsbToolScanner_OnIi900ToolConnect;
                _usbToolScanner.OnToolDisconnect -= UsbToolScanner_OnIi900ToolDisconnect;
            }
            // Stops any firmware check or download and closes its progress view before the device
            // list is emptied.
            CancelFirmwareUpdateProcess();
            _mediaDeviceWrappers.Clear();
            base.Dispose(disposing);
        }
        #endregion Public methods

        #region Event Methods
        private void UsbToolScanner_OnIi900ToolConnect(IList<IMediaDeviceWrapper> tools, IList<ISelmetraDevice> selmetraDevices = null)
        {
            // With this feature toggle set, connect events are ignored entirely and no device is
            // tracked.
            if (_featureToggleService.IsFeatureToBeToggled("SqueakyLemurToolConnect")) return;

            IList<ITool> toolList = new List<ITool>();
            foreach (IMediaDeviceWrapper mediaDeviceWrapper in tools)
            {
                toolList.Add(new Tool(this, mediaDeviceWrapper.Model, mediaDeviceWrapper.SerialNumber, mediaDeviceWrapper.Channel, mediaDeviceWrapper.Model, ZenmeRex.Utils.ConnectedToolType.Acoustic, mediaDeviceWrapper.FirmwareVersion));
                // Added without a duplicate check, so a device reported twice is stored twice.
                _mediaDeviceWrappers.Add(mediaDeviceWrapper);
            }
            RaiseOnToolsConnect(toolList, selmetraDevices);
            // A second toggle keeps the connect notification but skips the firmware check.
            if (_featureToggleService.IsFeatureToBeToggled("SqueakyLemurFirmwareUpdate")) return;
            // ToUpper makes the model match case-insensitive; one matching device in the batch
            // skips the check for every device in it.
            if (tools.Any(mediaDeviceWrapper => mediaDeviceWrapper.Model != null && (mediaDeviceWrapper.Model.ToUpper().Contains("II1030") || mediaDeviceWrapper.Model.ToUpper().Contains("II1050"))))
            {
                //For Lemur II, firmware check should be done only when camera is connected
                return;
            }
            // A new source per connect keeps a cancellation from an earlier disconnect from
            // blocking this check.
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;
            _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                EnableUpdateFromMenu = false;
                _isFirmwareUpdateInProgress = false;
                _isFirmwareUpdateCancelled = false;
                // Appends to the queue; entries from an earlier connect stay unless a disconnect
                // cleared them.
                DownloadFirmwareVersionData();
                // Loops over a snapshot so the Dequeue calls below don't break the enumeration;
                // each Dequeue removes the head, which is the entry just handled because the queue
                // is first in, first out.
                foreach (var firmwareToUpdate in _firmwaresToUpdate.ToList())
                {
                    if (_isFirmwareUpdateCancelled)
                        break;
                    _firmwareFile = firmwareToUpdate.Keys.FirstOrDefault();
                    _newVersion = firmwareToUpdate.Values.FirstOrDefault();

                    // When no connected device is older than this entry, the entry is dropped and
                    // the next one is checked.
                    if (!IsNewFirmwareVersionAvailable())
                    {
                        _mediaDeviceWrapperForFirmwareUpdate = null;
                        _firmwaresToUpdate.Dequeue();
                        continue;
                    }
                    // Returning ends the whole background task, leaving the remaining entries
                    // queued.
                    if (_cancellationToken.IsCancellationRequested)
                        return;
                    // Shows the prompt for the first newer entry; the flag it sets ends the loop
                    // afterwards.
                    DownloadFirmwareDataFromServer();
                    _firmwaresToUpdate.Dequeue();

                }
            });
        }

        private void DownloadFirmwareDataFromServer()
        {
            // Shows the update prompt on the UI thread rather than downloading anything; Yes
            // starts UpdateFirmware, No enables the menu update and raises the firmware-available
            // event with the device's serial number.
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                StringBuilder message = new StringBuilder();
                message.Append(LanguageLookup.GetString("FIRMWARE_AVAILABLE"));
                message.Append(Environment.NewLine);
                message.Append(_newVersion);
                var messageText = message.ToString();
                // Title uses the device chosen by IsNewFirmwareVersionAvailable, which must be set
                // before this runs.
                var title = LanguageLookup.GetString("SELMETRA_FC_FIRMWARE_INFORMATION", _mediaDeviceWrapperForFirmwareUpdate.Model);
                var result = _applicationMessageService.Show(messageText, title, MessageButton.YesNo, MessageImage.Information);
                if (result.Result == MessageResult.Yes)
                {
                    UpdateFirmware();
                }
                else
                {
                    EnableUpdateFromMenu = true;
                    RaiseOnFirmwareAvailable(_mediaDeviceWrapperForFirmwareUpdate.SerialNumber);
                }

                // Set on both answers, so each connect produces at most one prompt.
                _isFirmwareUpdateCancelled = true;
                return;

            });
        }
        private void UpdateFirmware()
        {
            if (_cancellationToken.IsCancellationRequested)
                return;

            // Marks the update as running before any cancel can arrive, so
            // CancelFirmwareUpdateProcess will stop the web client and close the view.
            _isFirmwareUpdateInProgress = true;
            // Subscribes before the progress view is shown, so a cancel from that view reaches the
            // handler below.
            _applicationMessageService.DownloadCancelled += ApplicationMessageService_DownloadCancelled;
            _applicationMessageService.ShowDownloadProgressViewModel();
            _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                // Example: file "f.bin" from the version list is fetched from base URL + "f.bin"
                // into the common program data folder as "f.bin".
                _firmwareFileCopiedLocation = _fileUtilInstance.Combine(_fileUtilInstance.GetSelmetraCommonProgramDataFolder(), System.IO.Path.GetFileName(_firmwareFile));
                _basicWebClient.DownloadFileAsync(_firmwareUpdateURL + _firmwareFile, _firmwareFileCopiedLocation, WebClient_DownloadFileCompleted, WebClient_DownloadProgressChanged);
                _applicationMessageService.UpdateDownloadInformation(LanguageLookup.GetString("DOWNLOADING_LATEST_FIRMWARE"));
                // DownloadFileAsync only starts the transfer; the result comes through
                // WebClient_DownloadFileCompleted.
                ZenmeRexLogger.Logger.LogWarning("finished downloading");
            });
        }
        private void ApplicationMessageService_DownloadCancelled(object sender, EventArgs e)
        {
            // Removes itself first, so one cancel is handled once; the web client cancel then
            // reports a cancelled completion, which the completion handler ignores.
            _applicationMessageService.DownloadCancelled -= ApplicationMessageService_DownloadCancelled;
            _basicWebClient.CancelAsync();
            _isFirmwareUpdateInProgress = false;
            // If the user accepted the prompt and then cancelled, the menu update is enabled and
            // the event raised so the update can be retried; when it was already enabled, nothing
            // is raised a second time.
            if (!EnableUpdateFromMenu)
            {
                EnableUpdateFromMenu = true;
                RaiseOnFirmwareAvailable(_mediaDeviceWrapperForFirmwareUpdate.SerialNumber);
            }
        }

        private void WebClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Forwards the web client's percentage (0 to 100) to the progress view.
            _applicationMessageService.UpdateDownloadProgress(e.ProgressPercentage);
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Cancel paths have already unsubscribed and closed the view, so nothing is cleaned up
            // here.
            if (e.Cancelled || _cancellationToken.IsCancellationRequested)
                return;

            bool isUploadedToToolSuccess = false;
            // The upload is tried only after an error-free download; otherwise the flag stays
            // false and the failure message is shown.
            if (e.Error == null)
                isUploadedToToolSuccess = _mediaDeviceWrapperForFirmwareUpdate.UploadFile(_firmwareFileCopiedLocation, _firmwareFile);

            // The local copy is deleted whether or not the upload worked.
            _fileUtilInstance.DeleteFile(_firmwareFileCopiedLocation);
            _applicationMessageService.DownloadCancelled -= ApplicationMessageService_DownloadCancelled;
            _applicationMessageService.DownloadComplete();
            _isFirmwareUpdateInProgress = false;

            // A disconnect during the upload cancels the token, so no result message is shown for
            // a device that is gone.
            if (_cancellationToken.IsCancellationRequested)
                return;

            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                StringBuilder message = new StringBuilder();
                string messageText;
                if (isUploadedToToolSuccess)
                {
                    message.Append(LanguageLookup.GetString("SELMETRA_ACOUSTIC_IMAGER_FIRMWARE_DOWNLOAD_SUCCESS", _newVersion, _mediaDeviceWrapperForFirmwareUpdate.Model));
                    messageText = message.ToString();
                }
                else
                {
                    message.Append(LanguageLookup.GetString("FIRMWARE_UPDATE_FAILED"));
                    messageText = message.ToString();
                    ZenmeRexLogger.Logger.LogWarning("Firmware update failed");
                }

                var title = LanguageLookup.GetString("SELMETRA_FC_FIRMWARE_INFORMATION", _mediaDeviceWrapperForFirmwareUpdate.Model);
                _applicationMessageService.Show(messageText, title, MessageButton.OK, MessageImage.Information);
            });
            // Analytics are sent only for a successful upload.
            if (isUploadedToToolSuccess)
                LogReportActions();
        }

        /// <summary>
        /// Downloads the firmware version data from server.
        /// </summary>
        private void DownloadFirmwareVersionData()
        {
            // Runs on the connect task's background thread, so the blocking DownloadData call
            // doesn't hold the UI.
            XmlDocument document = new XmlDocument();
            try
            {
                using (var memoryStream = new MemoryStream(_basicWebClient.DownloadData(_firmwareUpdateURL + _firmwareVersionFileName)))
                {
                    SerializationUtils.Load(document, memoryStream);
                }
                // Expects units/unit/Firmware elements each with firmware_file and Version
                // children; an element missing either, or with either empty, is skipped.
                var par = document.SelectNodes("units/unit/Firmware");
                foreach (XmlNode node in par)
                {
                    XmlNode firmwarefile = node.SelectSingleNode("firmware_file");
                    XmlNode firmwareversion = node.SelectSingleNode("Version");
                    if (firmwarefile != null && !string.IsNullOrEmpty(firmwarefile.InnerText) && firmwareversion != null && !string.IsNullOrEmpty(firmwareversion.InnerText))
                    {
                        Dictionary<string, string> dictKeyValue = new Dictionary<string, string>();
                        dictKeyValue.Add(firmwarefile.InnerText, firmwareversion.InnerText);
                        _firmwaresToUpdate.Enqueue(dictKeyValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // A network or XML failure is logged; entries queued before it stay, so the check
                // goes on with a partial list.
                ZenmeRexLogger.Logger.LogException("DownloadFirmwareVersionData", ex);
            }
        }
        /// <summary>
        /// Determines whether [is new firmware version available].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is new firmware version available]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsNewFirmwareVersionAvailable()
        {
            // Checks the connected devices in order and stops at the first one older than
            // _newVersion; an empty version or a cancelled token counts as no update.
            if (string.IsNullOrEmpty(_newVersion) || _cancellationToken.IsCancellationRequested)
                return false;
            bool isNewFirmware = false;
            foreach (IMediaDeviceWrapper mediaDeviceWrapper in _mediaDeviceWrappers)
            {
                _mediaDeviceWrapperForFirmwareUpdate = mediaDeviceWrapper;
                string[] currentFirmwareMultiParts, serverMultiParts;
                string currentFirmwareFirstPart, serverFirmwareFirstPart;
                ClearFirmwareVersionLiterals(out currentFirmwareMultiParts, out serverMultiParts, out currentFirmwareFirstPart, out serverFirmwareFirstPart);
                // A device version containing a '-' goes to CompareFirmwareVersion; otherwise its
                // plain version is compared here.
                if (currentFirmwareMultiParts.Count() > 1)
                {
                    isNewFirmware = CompareFirmwareVersion(currentFirmwareMultiParts, serverMultiParts, currentFirmwareFirstPart, serverFirmwareFirstPart);
                }
                else
                {
                    // The variables named Server hold the device's numbers and those named Current
                    // the server's; the Version objects are built from the right ones.
                    int majorServer, middleServer, minorServer;
                    ParseAndExtractVersionInfo(currentFirmwareFirstPart, out majorServer, out middleServer, out minorServer);
                    _imagerVersion = new Version(majorServer, middleServer, minorServer);
                    int majorCurrent, middleCurrent, minorCurrent;
                    // A server version without '-' is compared as is; with one, its part after the
                    // first '-' is used. Example: device "v2.1.0", server "v1.0.0-2.2.0" compares
                    // 2.2.0 with 2.1.0 and finds an update.
                    if (serverMultiParts.Count() == 1)
                        ParseAndExtractVersionInfo(serverFirmwareFirstPart, out majorCurrent, out middleCurrent, out minorCurrent);
                    else
                        ParseAndExtractVersionInfo(serverMultiParts[1], out majorCurrent, out middleCurrent, out minorCurrent);
                    _serverVersion = new Version(majorCurrent, middleCurrent, minorCurrent);
                    if (CompareVersions(_serverVersion, _imagerVersion) > 0)
                        isNewFirmware = true;
                }
                if (isNewFirmware)
                    break;
            }
            return isNewFirmware;
        }

        /// <summary>
        /// Clears the firmware version literals.
        /// </summary>
        private void ClearFirmwareVersionLiterals(out string[] currentFirmwareMultiParts, out string[] serverMultiParts, out string currentFirmwareFirstPart, out string serverFirmwareFirstPart)
        {
            // Removes every lowercase 'v', splits both versions on '-', and cuts each first part
            // from "rc", or if absent from "B", onward. Example: "v1.2.3rc4-5.6" gives parts
            // "1.2.3rc4" and "5.6", and first part "1.2.3".
            var currentFirmware = _mediaDeviceWrapperForFirmwareUpdate.FirmwareVersion.Replace("v", "");
            var serverFirmware = _newVersion.Replace("v", "");

            currentFirmwareMultiParts = currentFirmware.Split('-');
            serverMultiParts = serverFirmware.Split('-');
            currentFirmwareFirstPart = currentFirmwareMultiParts[0];
            var indexFirst = currentFirmwareFirstPart.IndexOf("rc");
            if (indexFirst == -1)
                indexFirst = currentFirmwareFirstPart.IndexOf("B");
            if (indexFirst > -1)
                currentFirmwareFirstPart = currentFirmwareFirstPart.Remove(indexFirst);
            serverFirmwareFirstPart = serverMultiParts[0];
            var indexSecond = serverFirmwareFirstPart.IndexOf("rc");
            if (indexSecond == -1)
                indexSecond = serverFirmwareFirstPart.IndexOf("B");
            if (indexSecond > -1)
                serverFirmwareFirstPart = serverFirmwareFirstPart.Remove(indexSecond);
        }

        /// <summary>
        /// Compares the firmware version.
        /// </summary>
        /// <returns></returns>
        private bool CompareFirmwareVersion(string[] currentFirmwareMultiParts, string[] serverMultiParts, string currentFirmwareFirstPart, string serverFirmwareFirstPart)
        {
            // Used when the device version has a suffix after '-'. If the server has none, the
            // server's first part is compared with the device's second part. Otherwise first parts
            // are compared, and only on a tie the second parts decide; parts after the second are
            // ignored.
            int majorServer, middleServer, minorServer;
            int majorCurrent, middleCurrent, minorCurrent;
            if (serverMultiParts.Count() == 1)
            {
                ParseAndExtractVersionInfo(serverFirmwareFirstPart, out majorServer, out middleServer, out minorServer);
                ParseAndExtractVersionInfo(currentFirmwareMultiParts[1], out majorCurrent, out middleCurrent, out minorCurrent);
                _imagerVersion = new Version(majorCurrent, middleCurrent, minorCurrent);
                _serverVersion = new Version(majorServer, middleServer, minorServer);
                if (CompareVersions(_serverVersion, _imagerVersion) > 0)
                    return true;
            }
            else
            {
                ParseAndExtractVersionInfo(serverFirmwareFirstPart, out majorServer, out middleServer, out minorServer);
                ParseAndExtractVersionInfo(currentFirmwareFirstPart, out majorCurrent, out middleCurrent, out minorCurrent);
                _imagerVersion = new Version(majorCurrent, middleCurrent, minorCurrent);
                _serverVersion = new Version(majorServer, middleServer, minorServer);
                int compareValue = CompareVersions(_serverVersion, _imagerVersion);
                if (compareValue > 0)
                    return true;
                else if (compareValue == 0)
                {
                    // Example: device "1.0.0-2.1.0" and server "1.0.0-2.2.0" tie on 1.0.0, then
                    // 2.2.0 beats 2.1.0, so the result is true.
                    int childMajorServer, childMiddleServer, childMinorServer;
                    int childMajorCurrent, childMiddleCurrent, childMinorCurrent;
                    ParseAndExtractVersionInfo(serverMultiParts[1], out childMajorServer, out childMiddleServer, out childMinorServer);
                    ParseAndExtractVersionInfo(currentFirmwareMultiParts[1], out childMajorCurrent, out childMiddleCurrent, out childMinorCurrent);
                    _imagerVersion = new Version(childMajorCurrent, childMiddleCurrent, childMinorCurrent);
                    _serverVersion = new Version(childMajorServer, childMiddleServer, childMinorServer);
                    if (CompareVersions(_serverVersion, _imagerVersion) > 0)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses the and extract version information.
        /// </summary>
        /// <param name="firmwareVersion">The firmware version.</param>
        /// <param name="major">The major.</param>
        /// <param name="middle">The middle.</param>
        /// <param name="minor">The minor.</param>
        private void ParseAndExtractVersionInfo(string firmwareVersion, out int major, out int middle, out int minor)
        {
            // Missing or non-numeric parts become 0, since TryParse writes 0 on failure. Example:
            // "3.7" gives 3, 7, 0 and "3.x.1" gives 3, 0, 1; parts after the third are ignored.
            var parts = firmwareVersion.Split('.');
            major = 0;
            middle = 0;
            minor = 0;
            if (parts.Length > 0)
                int.TryParse(parts[0], out major);
            if (parts.Length > 1)
                int.TryParse(parts[1], out middle);
            if (parts.Length > 2)
                int.TryParse(parts[2], out minor);
        }

        /// <summary>
        /// Compares the versions.
        /// </summary>
        /// <param name="serverVersion">The server version.</param>
        /// <param name="imagerVersion">The imager version.</param>
        /// <returns></returns>
        private int CompareVersions(Version serverVersion, Version imagerVersion)
        {
            // Version.CompareTo orders by major, then minor, then build; a positive result means
            // the server version is newer.
            return serverVersion.CompareTo(imagerVersion);
        }

        private void UsbToolScanner_OnIi900ToolDisconnect(IList<string> tools)
        {
            // The same toggle that ignores connect events also ignores disconnects.
            if (_featureToggleService.IsFeatureToBeToggled("SqueakyLemurToolConnect")) return;
            foreach (string tool in tools)
            {
                // Each serial number in the batch repeats the same cancel and reset, which also
                // drops any queued firmware entries.
                CancelFirmwareUpdateProcess();
                EnableUpdateFromMenu = false;
                _isFirmwareUpdateInProgress = false;
                _isFirmwareUpdateCancelled = false;
                _firmwaresToUpdate.Clear();
                // Also removes devices with an empty serial number, whichever serial number was
                // reported.
                _mediaDeviceWrappers.RemoveAll(x =>
                {
                    string serialNum = x.SerialNumber;
                    return serialNum.Equals(tool) || string.IsNullOrEmpty(serialNum);
                });
            }

            // Raised once with the full list after all removals.
            RaiseOnToolsDisconnect(tools);
        }
        /// <summary>
        /// Cancels the firmware update process.
        /// </summary>
        private void CancelFirmwareUpdateProcess()
        {
            // Cancelling the token makes the connect task, UpdateFirmware and the completion
            // handler stop at their next check.
            _cancellationTokenSource?.Cancel();
            if (_isFirmwareUpdateInProgress)
            {
                // The web client, handler and progress view are touched only while an update runs,
                // so repeated calls don't close a view that isn't shown.
                _basicWebClient?.CancelAsync();
                _applicationMessageService.DownloadCancelled -= ApplicationMessageService_DownloadCancelled;
                _applicationMessageService.DownloadComplete();
            }
        }

        /// <summary>
        /// Logs the report actions.
        /// </summary>
        private void LogReportActions()
        {
            // Builds a report event for the updated device, merging the general, product and tool
            // information from the analytics service; the tool entry pairs the device model with
            // an empty string.
            LogTrack logTrack = new LogTrack
            {
                Event = FIRMWARE_UPDATE
            };

            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            dictionary.AddRange(_mixPanelService.GetProductInformation(), true);
            dictionary.AddRange(_mixPanelService.GetToolsInformation(new List<Tuple<string, string>> { new Tuple<string, string>(_mediaDeviceWrapperForFirmwareUpdate.Model, string.Empty) }), true);
            logTrack.Properties = dictionary;
            _analyticsService.LogAsync(LogTypes.REPORT, logTrack);
        }

        #endregion Event Methods
    }
}
