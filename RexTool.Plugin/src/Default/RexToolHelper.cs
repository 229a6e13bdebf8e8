/*
 * Tracks Rex-type thermal cameras reached over Wi-Fi through a device scanner or over USB through
 * a pocket thermal imager engine manager, turns each into a tool, and raises connect and
 * disconnect events for them. It also lists, downloads and deletes measurement files on those
 * devices and drives firmware updates. A timer tick polls the USB engine in GetConnectedTools,
 * while scanner events add and remove Wi-Fi devices; both paths feed the shared _availableDevices
 * and _connectedTools lists, and the file operations look devices up there by serial number. For
 * each newly found USB tool, a background task compares the camera firmware with a version file
 * fetched from the location named in a local file; if the server is newer, the user is asked, the
 * zip is downloaded behind a progress dialog, and the zip is handed to the container's update
 * dialog. Wi-Fi calls on protocol "v2.0.0" first authenticate with a stored PIN or token unless
 * the "REDForGuideCameras" toggle is set.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Language;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Delegates;
using ZenmeRex.Utils.Interface;
using BriviFen.Model;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Models.Response;
using BriviFen.Scanner;
using RexTool.Plugin.View;
using RexTool.Plugin.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Tools;
using ZenmeRex.ModelEntities.Analytics.Default;
using BriviFen.Models.DeviceSpecifics;
using Catel.Collections;
using BriviFen.Models.Default;
using ConnectionType = BriviFen.Models.ConnectionType;

namespace RexTool.Plugin.Default
{
    /// <summary>
    /// Implements the plugin's tool helper contract and IDisposable. The constructor subscribes to
    /// scanner and timer events, and Dispose(bool) removes those subscriptions before it disposes
    /// the scanner, timer, devices and container.
    /// </summary>
    public class RexToolHelper : Interfaces.IRexToolHelper, IDisposable
    {
        #region Fields

        /// <summary>
        /// Tool type handed to every Tool built by CreateTool.
        /// </summary>
        private readonly IToolType _toolType;
        /// <summary>
        /// Scanner whose connected and disconnected events add and remove Wi-Fi devices in
        /// _availableDevices.
        /// </summary>
        private readonly IScanner<ISelmetraDevice> _selmetraDeviceScanner;
        private readonly IApplicationMessageService _messageService;
        /// <summary>
        /// Container that supplies the engine manager and plugin wrapper, shows the firmware update
        /// dialog and reports when it closes; it is disposed in Dispose(bool).
        /// </summary>
        private readonly IPocketThermalImageContainer _pocketThermalImagerContainer;
        /// <summary>
        /// Timer whose elapsed event runs the USB polling in GetConnectedTools.
        /// </summary>
        private readonly ITimerWrapper _timerWrapper;
        private IMembershipService _membershipService;
        private IApplicationAuthenticationProvider _authProvider;
        /// <summary>
        /// Tools already announced through OnToolsConnect; IsConnected, the duplicate check in
        /// GetConnectedTools and the re-announcement in StartToolScanAndNotify all read this list.
        /// </summary>
        private readonly List<ITool> _connectedTools = new List<ITool>();
        /// <summary>
        /// Devices known from either the USB engine or the scanner; file operations find a device
        /// here by serial number. The second constructor replaces this list with the caller's
        /// instance, and AvailableDevices returns it directly.
        /// </summary>
        private readonly List<ISelmetraDevice> _availableDevices = new List<ISelmetraDevice>();
        /// <summary>
        /// Feature toggle consulted before each Wi-Fi authentication.
        /// </summary>
        private readonly IFeatureToggleService _featureToggleService;

        /// <summary>
        /// Names of the PTi120 version file and firmware zip; each is combined with the first line
        /// of the _firmwareLocation file to form a server path.
        /// </summary>
        private string _firmwareVersionFilename = "PTi120FW.xml";
        private string _firmwareBinaryFilename = "PTi120Firmware.zip";
        /// <summary>
        /// Local file whose first line gives the base location of the firmware files; if the file
        /// is missing or its first line is empty, CheckIfUpdateAvailable reports no update.
        /// </summary>
        private string _firmwareLocation = "PTIToolFW.net";

        /// <summary>
        /// Firmware string reported by the engine; CheckIfUpdateAvailable strips everything from
        /// "alpha" or "beta" onward before parsing it.
        /// </summary>
        private string _cameraFirmwareVersion;

        /// <summary>
        /// Engine manager wrapper; its Engine is null when no USB camera engine exists, and the USB
        /// paths check that before use.
        /// </summary>
        private IPocketThermalImagerEngineManagerWrapper _engineManager;
        /// <summary>
        /// Version parts read from the server version file. They are kept as strings so the
        /// confirmation message can show them, and each update check resets them to empty.
        /// </summary>
        private string _availableMajorVersion;
        private string _availableMidVersion;
        private string _availableMinorVersion;
        /// <summary>
        /// Path of the temporary file that receives the downloaded firmware zip and is handed to
        /// the update dialog.
        /// </summary>
        private string _zipFilestream;
        /// <summary>
        /// Lines of the _firmwareLocation file; only the first line is used as the base location.
        /// </summary>
        private string[] _rexUpdateLocations;
        /// <summary>
        /// Progress dialog for the firmware download, fed by WebClient progress events and closed
        /// by the completion handler.
        /// </summary>
        private DownloadProgressViewModel _downloadProgressViewModel;
        private WebClient _webClient;
        /// <summary>
        /// Set when the user closes the progress dialog while the download is still busy, so the
        /// update step is skipped; cleared in the finally block of ShowAndConfirmFirmwareDownload.
        /// </summary>
        private bool _isFirmwareDownloadCancelled;
        /// <summary>
        /// Wrapper exposing the camera's Wi-Fi radio flag.
        /// </summary>
        private IPocketThermalImagerToolPluginWrapper _pocketThermalImagerToolPluginWrapper;
        private IFileUtilInstance _fileUtilInstance;
        /// <summary>
        /// Model name derived by GetModel from the last USB serial number added. It selects the
        /// firmware files and the file extensions listed by GetAllFileAsync, and it is empty for an
        /// unrecognised serial prefix.
        /// </summary>
        private string _cameraModel;
        /// <summary>
        /// Re-entrancy guard for the timer handler: a tick that arrives while a scan is running
        /// returns at once.
        /// </summary>
        private bool _isDeviceScanInProgress;

        //HT Parameters
        private string _firmwareVersionFilename_HT = "PTi120HT_FW.txt";
        /// <summary>
        /// Firmware files used instead of the model-based ones when an upper-cased serial contains
        /// "HT" and matches the ".*PT.120HT.*" pattern.
        /// </summary>
        private string _firmwareBinaryFilename_HT = "PTi120HT_Firmware.zip";

        //Raptor Parameters
        private string _raptorFirmwareVersionFilename = "TiS20_Plus_FW.xml";
        /// <summary>
        /// Firmware files chosen when _cameraModel is "TiS20+".
        /// </summary>
        private string _raptorFirmwareBinaryFilename = "TiS20_Plus_FW.zip";
        //TiS55
        private string _tis55PlusFirmwareVersionFilename = "TiS55_Plus_FW.xml";
        /// <summary>
        /// Firmware files chosen when _cameraModel is "TiS55+".
        /// </summary>
        private string _tis55PlusFirmwareBinaryFilename = "TiS55_Plus_FW.zip";
        //TiS75
        private string _tis75PlusFirmwareVersionFilename = "TiS75_Plus_FW.xml";
        /// <summary>
        /// Firmware files chosen when _cameraModel is "TiS75+".
        /// </summary>
        private string _tis75PlusFirmwareBinaryFilename = "TiS75_Plus_FW.zip";

        /// <summary>
        /// Set by PauseNotifyToolScan; the next StartToolScanAndNotify clears it and re-announces
        /// the known tools instead of starting the timer and scanner.
        /// </summary>
        protected bool _isPauseScan;
        /// <summary>
        /// Keeps a second update flow from starting while one is running; it is cleared when a new
        /// tool is found and in the finally block of ShowAndConfirmFirmwareDownload.
        /// </summary>
        private bool _isFirmwareUpdateInProgress;
        /// <summary>
        /// Parsed camera version and server version that CheckIfUpdateAvailable compares.
        /// </summary>
        private Version _currentCameraVersion;
        private Version _latestAvailableVersion;
        /// <summary>
        /// TiS55+ and TiS75+ cameras at or below 1.3.19 are not offered an update, even when the
        /// server version is newer.
        /// </summary>
        private Version _latestNonRedFirmwareVersion = new Version(1, 3, 19);
        private static readonly string SerialSeparator = "-";
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="RexToolHelper"/> class.
        /// </summary>
        /// <param name="toolType">Tool type.</param>
        /// <param name="selmetraDeviceScanner">Thermal Imager scanner.</param>
        public RexToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner, IPocketThermalImageContainer pocketThermalImagerContainer, IFileUtilInstance fileUtilInstance, ITimerWrapper timerWrapper)
        {
            // Messaging, membership and authentication services come from the service locator;
            // membership and the auth provider supply the stored PIN or token used by
            // ValidatePinOrToken.
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _membershipService = this.GetServiceLocator().ResolveType<IMembershipService>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _fileUtilInstance = fileUtilInstance;
            _toolType = toolType;
            _selmetraDeviceScanner = selmetraDeviceScanner;
            // Both scanner subscriptions are removed again in Dispose(bool).
            _selmetraDeviceScanner.OnDeviceConnected += SelmetraDeviceScanner_OnDeviceConnected;
            _selmetraDeviceScanner.OnDeviceDisConnected += SelmetraDeviceScanner_OnDeviceDisConnected;

            _timerWrapper = timerWrapper;
            // Each tick runs TimerWrapper_TimerElapsed, which polls for USB cameras.
            _timerWrapper.TimerElapsed += TimerWrapper_TimerElapsed;

            _pocketThermalImagerContainer = pocketThermalImagerContainer;
            // The engine manager and plugin wrapper are taken from the container here; the second
            // constructor overwrites both with the instances it is given.
            _engineManager = _pocketThermalImagerContainer.PocketThermalImagerEngineManagerWrapper;
            _pocketThermalImagerToolPluginWrapper = _pocketThermalImagerContainer.PocketThermalImagerToolPluginWrapper;
            _featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
        }

        /// <summary>
        /// Runs the first constructor, then replaces the device list, plugin wrapper and engine
        /// manager with the given ones. The given list is stored as is, so the caller and the
        /// helper work on the same list.
        /// </summary>
        public RexToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner, List<ISelmetraDevice> availableDevices, IPocketThermalImageContainer pocketThermalImagerWrapper,
           IPocketThermalImagerToolPluginWrapper pocketThermalImagerToolPluginWrapper, IPocketThermalImagerEngineManagerWrapper pocketThermalImagerEngineManagerWrapper, IFileUtilInstance fileUtilInstance, ITimerWrapper timerWrapper) : this(toolType, selmetraDeviceScanner, pocketThermalImagerWrapper, fileUtilInstance, timerWrapper)
        {
            _availableDevices = availableDevices;
            _pocketThermalImagerToolPluginWrapper = pocketThermalImagerToolPluginWrapper;
            _engineManager = pocketThermalImagerEngineManagerWrapper;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Delegate method invoked on connect device.
        /// </summary>
        public event ToolsConnect OnToolsConnect;

        /// <summary>
        /// Delegate method invoked on disconnect device.
        /// </summary>
        public event ToolsDisconnect OnToolsDisconnect;

        /// <summary>
        /// Delegate to update the Firmware Status button in Rex Settings Panel 
        /// </summary>
        public event EventHandler RaiseOnFirmwareStatusChanges;

        /// <summary>
        /// Returns the live internal list rather than a copy.
        /// </summary>
        public List<ISelmetraDevice> AvailableDevices { get { return _availableDevices; } }

        /// <summary>
        /// Returns true if firmware update is available
        /// </summary>
        public bool IsFirmwareUpdateAvailable { get; private set; }

        /// <summary>
        ///  Returns true if any device is connected
        /// </summary>
        public bool IsConnected
        {
            // True as soon as _connectedTools holds any tool; GetConnectedTools empties it once no
            // device is left.
            get { return _connectedTools.Any(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Pause the Timer from fetching device list
        /// </summary>
        public void PauseNotifyToolScan()
        {
            // Only sets the flag; the timer and scanner keep running, and the timer handler in
            // this class does not read it.
            _isPauseScan = true;
        }

        /// <summary>
        /// Starts the timer and request device list, resume back timer from the paused state as well
        /// </summary>
        public void StartToolScanAndNotify()
        {
            // When not paused, starts the timer and starts the scanner only if it is not already
            // running.
            if (!_isPauseScan)
            {
                _timerWrapper.StartTimer();
                if (!_selmetraDeviceScanner.IsStarted)
                    _selmetraDeviceScanner.Start();
            }
            else
            {
                // After a pause, clears the flag and raises OnToolsConnect again for every known
                // tool, so listeners receive the current set once more.
                _isPauseScan = false;

                if (_connectedTools.Any())
                {
                    // Only devices whose serial number matches a connected tool are passed along.
                    // Example: with tools for serials A and B and devices A, B and C, the event
                    // gets both tools and devices A and B.
                    var connectedDevices = _availableDevices.Where(availDev => _connectedTools.Any(ct => (ct.Device as ISelmetraDevice)?.SerialNumber == availDev.SerialNumber)).ToList();
                    OnToolsConnect?.Invoke(_connectedTools, connectedDevices);
                }
            }
        }
        /// <summary>
        /// Download selected measurement data from device.
        /// </summary>
        /// <returns>Downloaded measurement file with path.</returns>
        /// <param name="tool">Tool.</param>
        /// <param name="destFolderPath">Destination folder path.</param>
        /// <param name="toolFiles">Selmetra files.</param>
        /// <param name="onDownloadExecute">on Download execute event</param>
        public List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken, IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures)
        {
            // Declared outside the try block so the finally block can reach it;
            // deviceConnectedByTool records whether this method opened the connection, so a
            // connection opened elsewhere is left as it was.
            IMediaDeviceWrapper mediaDeviceWrapper = null;
            bool deviceConnectedByTool = false;
            List<string> output = new List<string>();
            try
            {
                // The Wi-Fi download needs the ISelmetraFileInfo carried in each file's Tag; a Tag
                // of any other type becomes a null entry.
                var selectFiles = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);

                // The options carry the caller's cancellation token and limit parallelism to the
                // processor count; they are passed to the device's DownloadAsync.
                var options = new ParallelOptions();
                options.CancellationToken = cancellationToken.Token;
                options.MaxDegreeOfParallelism = Environment.ProcessorCount;

                // The device is matched to the tool by serial number.
                var availableDevice = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                var protocol = availableDevice.Protocol;
                AuthenticateResponse authenticateResponse = null;
                // Wi-Fi devices download through the device itself; every other case goes through
                // the USB engine.
                if (availableDevice != null && availableDevice.ConnectionType == ConnectionType.WIFI)
                {
                    //de-active PIN/token feature, will reactive it in a newer firmware, it causing the co-relation problem while in a bulk downloading
                    if (!_featureToggleService.IsFeatureToBeToggled("REDForGuideCameras") && protocol == "v2.0.0")
                        authenticateResponse = ValidatePinOrToken(tool, availableDevice);
                    // The token stays null when no authentication ran or the response carried
                    // none.
                    string token = authenticateResponse?.Token;
                    // .Result blocks the calling thread until the asynchronous download finishes;
                    // each progress callback forwards the progress and count together with the
                    // localised progress text.
                    var result = availableDevice.DownloadAsync(destFolderPath, selectFiles, options, (progress, downloadCount) =>
                    {
                        onDownloadExecute.Invoke(progress, downloadCount, LanguageLookup.GetString("DOWNLOAD_PROGRESS"));
                    }, protocol, token).Result;
                    
                    // Item1 holds the saved file paths and Item2 the names of files that failed.
                    if (result != null && result.Item1.Any())
                    {
                        output.AddRange(result.Item1);
                    }

                    if (result.Item2 != null)
                    {
                        result.Item2.ToList().ForEach(fileName =>
                        {
                                // The caller must already have added the DownloadFailed key;
                                // otherwise the indexer throws, the outer catch logs the
                                // exception, and the download stops.
                                addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(fileName);
                                ZenmeRexLogger.Logger.LogDebug("Rex Download Failed: " + fileName);
                        }); 
                    }
                }
                else
                {
                    // USB path: counter counts only files that were saved, and it is reported
                    // against the total number of files requested.
                    int totalCount = toolFiles.Count();
                    int counter = 0;
                    if (_engineManager.Engine != null)
                    {
                        // The whole batch runs under the shared MediaDeviceWrapper lock, so other
                        // code that takes the same lock cannot use the media device in the
                        // meantime.
                        lock (MediaDeviceWrapper.LockObject)
                        {
                            foreach (var file in toolFiles)
                            {
                                try
                                {
                                    // The target is a temporary name in the destination folder; if
                                    // a file already exists there, ChangeNameForDuplicateFile
                                    // supplies another name so nothing is overwritten.
                                    var destFilePath = FileUtils.GetTempFileName(file.FileName, destFolderPath);
                                    if (_fileUtilInstance.FileExists(destFilePath))
                                    {
                                        destFilePath = FileUtils.ChangeNameForDuplicateFile(destFolderPath, destFilePath, 2);
                                    }
                                    // The device is asked for the bare name after the last
                                    // backslash, so "DCIM\IR_1.IS2" becomes "IR_1.IS2"; a name
                                    // without a backslash gives LastIndexOf -1 and is used whole.
                                    var newFileName = file.FileName.Substring(file.FileName.LastIndexOf('\\') + 1);

                                    mediaDeviceWrapper = _engineManager.Engine.PTITool_MediaDevice;
                                    // The device is connected only if it is not already connected,
                                    // and the flag records this so the finally block disconnects
                                    // only a connection this method opened.
                                    if (!mediaDeviceWrapper.IsConnected)
                                    {
                                        mediaDeviceWrapper.Connect();
                                        deviceConnectedByTool = true;
                                    }
                                    var fileStreamFromDevice = mediaDeviceWrapper.GetMediaDeviceFile(newFileName);
                                    if (fileStreamFromDevice != null)
                                    {
                                        // Once the bytes are written, progress is reported, the
                                        // path is added to the output, and the file's
                                        // UpdatedFileName is set to the saved path.
                                        File.WriteAllBytes(destFilePath, fileStreamFromDevice);
                                        counter++;
                                        onDownloadExecute.Invoke(counter, totalCount, LanguageLookup.GetString("DOWNLOAD_PROGRESS"));
                                        output.Add(destFilePath);
                                        file.UpdatedFileName = destFilePath;
                                    }
                                    else
                                    {
                                        // A null stream from the device counts as a failed
                                        // download for that file.
                                        addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file.FileName);
                                        ZenmeRexLogger.Logger.LogDebug("Rex Download Failed: " + file.FileName);
                                    }
                                }
                                catch (Exception exp)
                                {
                                    // The per-file catch records the failure and moves on, so one
                                    // bad file does not stop the rest of the batch.
                                    addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file.FileName);
                                    ZenmeRexLogger.Logger.LogException("RexToolHelper: DownloadMeasurementData: " + file.FileName, exp);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors outside the per-file loop are logged and not rethrown; the paths
                // collected so far are still returned.
                ZenmeRexLogger.Logger.LogException("RexToolHelper: DownloadMeasurementData", exp);
            }
            finally
            {
                // Errors raised while disconnecting are logged and swallowed, so the method still
                // returns its output.
                try
                {
                    //Here opened camera connection with TI API and get the file content, so after done, need to close the connection.
                    // if the camera was connected either by RexToolHelper class instance or by tool, TI API SDK will throw exception.
                    if (deviceConnectedByTool && (mediaDeviceWrapper.IsConnected) && (mediaDeviceWrapper != null))
                    {
                        mediaDeviceWrapper.Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("RexToolHelper: Disconnecting Media device", ex);
                }
            }
            // Holds the paths of the files actually saved; the list can be empty.
            return output;
        }

        /// <summary>
        /// Retrieve all file from Tool
        /// </summary>
        /// <param name="tool">Rex tool</param>
        /// <returns>Measurement data as List</returns>
        public List<ISelmetraFileInfo> GetAllFileAsync(ITool tool)
        {
            // Runs synchronously despite its name: the Wi-Fi branch blocks on .Result, and the USB
            // branch calls the engine directly.
            var output = new List<ISelmetraFileInfo>();
            // Nothing in this method cancels this token source, so the options only limit
            // parallelism.
            var cancellationToken = new CancellationTokenSource();
            var options = new ParallelOptions();
            options.CancellationToken = cancellationToken.Token;
            options.MaxDegreeOfParallelism = Environment.ProcessorCount;

            // A serial number with no matching device yields an empty list.
            var availableDevice = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
            if (availableDevice != null)
            {
                if (availableDevice.ConnectionType == ConnectionType.WIFI)
                {
                    AuthenticateResponse authenticateResponse = null;
                    var protocol = availableDevice.Protocol;
                    // Same authentication rule as the download path: only protocol "v2.0.0" with
                    // the toggle off requests a token.
                    if (!_featureToggleService.IsFeatureToBeToggled("REDForGuideCameras") && protocol == "v2.0.0")
                        authenticateResponse = ValidatePinOrToken(tool, availableDevice);
                    string token = authenticateResponse?.Token;
                    var result = availableDevice.GetAllFileAsync(options, protocol, token).Result;
                    // Only the file list in Item1 is used; Item2 is ignored here.
                    if (result != null && result.Item1.Any())
                    {
                        output.AddRange(result.Item1);
                    }
                }
                else if (_engineManager.Engine != null)
                {
                    // The USB engine returns every path on the camera, which is then filtered by
                    // extension after lower-casing, so "A.JPG" is kept and "B.txt" is dropped.
                    var allFiles = _engineManager.Engine.RemoteCommand_GetFileHierarchy();
                    if (allFiles.Any())
                    {
                        IEnumerable<string> imageFiles;
                        // TiS75+ cameras also list .is3, .avi and .mp4 files; every other model
                        // lists only .is2 and .jpg.
                        if (_cameraModel.Equals("TiS75+", StringComparison.InvariantCultureIgnoreCase))
                            imageFiles = allFiles.Where(x => x.ToLower().EndsWith(".is2") || x.ToLower().EndsWith(".jpg") || x.ToLower().EndsWith(".is3") || x.ToLower().EndsWith(".avi") || x.ToLower().EndsWith(".mp4"));
                        else
                            imageFiles = allFiles.Where(x => x.ToLower().EndsWith(".is2") || x.ToLower().EndsWith(".jpg"));

                        if (imageFiles.Any())
                        {
                            foreach (var image in imageFiles)
                            {
                                // ModifiedDate is set to the current time, because the hierarchy
                                // gives only names.
                                output.Add(new RexSelmetraInfo { FileName = image, ModifiedDate = DateTime.Now });
                            }
                        }
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Dispose all used datas.
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: managed resources are released in Dispose(true), and
            // finalization is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Update firmware
        /// </summary>
        public void UpdateFirmware()
        {
            // Returns at once if a flow is already running; otherwise it sets the guard flag,
            // which the finally block in ShowAndConfirmFirmwareDownload clears.
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Begin UpdateFirmware");
            if (_isFirmwareUpdateInProgress)
                return;

            _isFirmwareUpdateInProgress = true;
            var serialNumber = string.Empty;
            if (IsFirmwareUpdateAvailable)
            {
                // If no binary name is chosen below, the method returns with the guard still set;
                // GetConnectedTools clears it when a new tool appears.
                ZenmeRexLogger.Logger.LogDebug("IsFirmwareUpdateAvailable: " + IsFirmwareUpdateAvailable.ToString());
                var firmwareBinaryFilename = string.Empty;
                //HT handling
                if (_engineManager.Engine.DeviceSerialNumber.ToUpper().Contains("HT"))
                {
                    // HT cameras are recognised by the engine's serial number first. The pattern
                    // ".*PT.120HT.*" needs "PT", any single character, then "120HT"; if it does
                    // not match, the binary name stays empty.
                    serialNumber = _engineManager.Engine.DeviceSerialNumber.ToUpper();

                    Regex rx = new Regex(".*PT.120HT.*");
                    if (rx.Match(serialNumber).Success)
                    {
                        firmwareBinaryFilename = _firmwareBinaryFilename_HT;
                    }
                    ZenmeRexLogger.Logger.LogDebug("firmwareBinaryFilename: " + firmwareBinaryFilename);
                }
                //PTi120
                else if (_cameraModel.Equals("PTi120", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Cameras that are not HT are matched by the model that GetModel derived from
                    // the serial prefix.
                    firmwareBinaryFilename = _firmwareBinaryFilename;
                }
                //TiS20
                else if (_cameraModel.Equals("TiS20+", StringComparison.InvariantCultureIgnoreCase))
                {
                    firmwareBinaryFilename = _raptorFirmwareBinaryFilename;
                }
                //TiS55
                else if (_cameraModel.Equals("TiS55+", StringComparison.InvariantCultureIgnoreCase))
                {
                    firmwareBinaryFilename = _tis55PlusFirmwareBinaryFilename;
                }
                //TiS75
                else if (_cameraModel.Equals("TiS75+", StringComparison.InvariantCultureIgnoreCase))
                {
                    firmwareBinaryFilename = _tis75PlusFirmwareBinaryFilename;
                }
                else
                {
                    // An unrecognised model ends the flow without a prompt.
                    return;
                }

                // Does not return until the UI-thread flow in ShowAndConfirmFirmwareDownload has
                // finished.
                ShowAndConfirmFirmwareDownload(firmwareBinaryFilename, _rexUpdateLocations);
                ZenmeRexLogger.Logger.LogDebug("RexToolHelper: End UpdateFirmware");
            }

        }

        /// <summary>
        /// Delete measurement data from device.
        /// </summary>
        /// <param name="tool">Tool.</param>
        /// <param name="toolFiles">Selected files.</param>
        public void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            // Kept outside the try block so the finally block can disconnect it whenever the USB
            // path obtained it.
            IMediaDeviceWrapper mediaDeviceWrapper = null;
            try
            {
                // The Wi-Fi delete needs the ISelmetraFileInfo in each Tag; USB deletion uses
                // FileName instead.
                var selectFiles = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);

                // These local options are used only when the caller passes null parallelOptions.
                var cancellationToken = new CancellationTokenSource();
                var options = new ParallelOptions();
                options.CancellationToken = cancellationToken.Token;
                options.MaxDegreeOfParallelism = Environment.ProcessorCount;

                // The device is found by the tool's serial number, as in the download path.
                var availableDevice = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                var protocol = availableDevice.Protocol;
                if (availableDevice.ConnectionType == ConnectionType.WIFI)
                {
                    AuthenticateResponse authenticateResponse = null;
                    //de-active PIN/token feature, will reactive it in a newer firmware, it causing the co-relation problem while in a bulk downloading
                    if (!_featureToggleService.IsFeatureToBeToggled("REDForGuideCameras") && protocol == "v2.0.0")
                        authenticateResponse = ValidatePinOrToken(tool, availableDevice);
                    // Delete is called on the concrete RexDevice type, so the cast throws for any
                    // other device type and the catch logs the exception.
                    string token = authenticateResponse?.Token;
                    ((RexDevice)availableDevice).Delete(selectFiles, parallelOptions ?? options
                        , progressUpdate, protocol, token);
                }
                else if (_engineManager.Engine != null)
                {
                    // USB path: connects the media device, then deletes each file by its full
                    // device path through the engine's remote command.
                    mediaDeviceWrapper = _engineManager.Engine.PTITool_MediaDevice;
                    mediaDeviceWrapper.Connect();

                    foreach (var file in toolFiles)
                    {
                        _engineManager.Engine.RemoteCommand_DELETE_FILE(file.FileName);
                    }
                }
            }
            catch (Exception exp)
            {
                // Failures are only logged; the caller gets no indication that a delete failed.
                ZenmeRexLogger.Logger.LogException("RexToolHelper: DeleteFiles", exp);
            }
            finally
            {
                if (mediaDeviceWrapper != null)
                {
                    mediaDeviceWrapper.Disconnect();
                }
            }
        }

        /// <summary>
        /// Activates the radio and starts the streaming process. As of now there is no way to turn off the radio
        /// </summary>
        /// <returns>True if the streaming is active and false otherwise</returns>
        public bool ActivateRadio()
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Before updating activate radio flag");
            // Writes the flag, then reads it back, so the return value is what the wrapper reports
            // after the write.
            _pocketThermalImagerToolPluginWrapper.WiFiRadioIsActive = true;
            bool wifiRadioStatusFromCamera = _pocketThermalImagerToolPluginWrapper.WiFiRadioIsActive;
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Activate Radio status after updating: " + wifiRadioStatusFromCamera.ToString());
            return wifiRadioStatusFromCamera;
        }

        /// <summary>
        /// Gets the radio status for the first connected device using USB
        /// </summary>
        /// <returns>True if the streaming is currently active and false otherwise</returns>
        public bool GetWifiActiveRadioStatus()
        {
            // Reads the radio flag from the plugin wrapper without changing it.
            bool activeRadioStatus = _pocketThermalImagerToolPluginWrapper.WiFiRadioIsActive;
            ZenmeRexLogger.Logger.LogDebug("Current Radio status from camera in Rextoolhelper: " + activeRadioStatus.ToString());
            return activeRadioStatus;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Gets the connected Rex tools and refreshes the available devices
        /// </summary>
        private void GetConnectedTools()
        {
            // First syncs USB cameras into _availableDevices, adding new ones and removing USB
            // entries when none is present.
            RefreshUSBConnectedCameras();
            // When no device is left at all, the connected tools are cleared without raising a
            // disconnect event here.
            if (_availableDevices.Count > 0)
            {
                var connectedTools = new List<ITool>();
                var availableDevices = new List<ISelmetraDevice>();

                foreach (var availableCamera in _availableDevices)
                {
                    // A device counts as new when no connected tool's device has the same serial
                    // number.
                    if (!_connectedTools.Exists(x => (x.Device as ISelmetraDevice).SerialNumber.Equals(availableCamera.SerialNumber)))
                    {
                        var connectedCamera = CreateTool(availableCamera);
                        connectedTools.Add(connectedCamera);
                        var availableCameraTemp = _availableDevices.FirstOrDefault();
                        availableDevices.Add(availableCameraTemp);
                        // Clears the update guard so the firmware check for this new camera can
                        // start its own update flow.
                        _isFirmwareUpdateInProgress = false;
                        // The firmware check runs on the thread pool so polling can continue. Only
                        // USB tools are checked, Wi-Fi tools set the flag to false, and every run
                        // raises RaiseOnFirmwareStatusChanges with a null sender and arguments.
                        Task.Run(() =>
                        {
                            if (connectedCamera.Channel == CommunicationChannel.USB)
                            {
                                IsFirmwareUpdateAvailable = CheckIfUpdateAvailable();
                                if (IsFirmwareUpdateAvailable)
                                {
                                    UpdateFirmware();
                                }
                            }
                            else
                            {
                                IsFirmwareUpdateAvailable = false;
                            }

                            RaiseOnFirmwareStatusChanges?.Invoke(null, null);
                        });
                    }
                }

                // The new tools are added to _connectedTools first, and only these new tools are
                // announced.
                if (connectedTools.Any())
                {
                    _connectedTools.AddRange(connectedTools);
                    OnToolsConnect?.Invoke(connectedTools, availableDevices);
                }
            }
            else
            {
                _connectedTools.Clear();
            }
        }

        private Tool CreateTool(ISelmetraDevice availableCamera)
        {
            // The tool name falls back to the model when the device has no name, and the channel
            // is mapped from the connection type.
            return new Tool(_toolType, availableCamera.Name == null ? availableCamera.Model : availableCamera.Name,
                        availableCamera.SerialNumber, availableCamera, GetCommunicationChannel(availableCamera.ConnectionType), availableCamera.WifiSsid,
                        availableCamera.Model, availableCamera.FirmwareVersion, availableCamera.Protocol);
        }

        /// <summary>
        /// Dispose all resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The event handlers are removed before the timer and scanner are disposed, so no
                // handler runs against a helper that is being torn down.
                _timerWrapper.TimerElapsed -= TimerWrapper_TimerElapsed;
                _timerWrapper.Dispose();
                _selmetraDeviceScanner.OnDeviceConnected -= SelmetraDeviceScanner_OnDeviceConnected;
                _selmetraDeviceScanner.OnDeviceDisConnected -= SelmetraDeviceScanner_OnDeviceDisConnected;

                // The scanner is disposed only if it implements IDisposable.
                if (_selmetraDeviceScanner is IDisposable)
                {
                    (_selmetraDeviceScanner as IDisposable).Dispose();
                }
                // Each device is disposed and the list emptied; the engine threads are stopped
                // before the container that owns them is disposed.
                _availableDevices.ForEach(x => x.Dispose());
                _availableDevices.Clear();
                _engineManager.StopThreads();
                _pocketThermalImagerContainer.Dispose();
                // Drops the download dialog and client references without disposing them.
                _downloadProgressViewModel = null;
                _webClient = null;
            }
        }

        /// <summary>
        /// SelmetraDeviceScanner device connected method.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">SelmetraDevice list.</param>
        private void SelmetraDeviceScanner_OnDeviceConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            // A null batch is ignored.
            if (e == null)
                return;

            var connectedTools = new List<ITool>();
            var availableDevices = new List<ISelmetraDevice>();

            foreach (var device in e)
            {
                // Only REX-type devices whose DeviceId is not yet known are added, so a device
                // reported again in a later event is ignored.
                if (device.Type.Equals(BriviFen.Models.DeviceType.REX) && !_availableDevices.Exists(x => x.DeviceId.Equals(device.DeviceId)))
                {
                    _availableDevices.Add(device);

                    var connectedTool = CreateTool(device);
                    connectedTools.Add(connectedTool);
                    var availableDevice = _availableDevices.FirstOrDefault(x => x.ConnectionType == ConnectionType.WIFI);
                    availableDevices.Add(availableDevice);
                }
            }

            // OnToolsConnect is raised once per batch, carrying only the tools created from it.
            if (connectedTools.Any())
            {
                _connectedTools.AddRange(connectedTools);
                OnToolsConnect?.Invoke(connectedTools, availableDevices);
            }
        }

        /// <summary>
        /// SelmetraDeviceScanner device disconnected method.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">SelmetraDevice list.</param>
        private void SelmetraDeviceScanner_OnDeviceDisConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            // A null batch is ignored.
            if (e == null)
                return;

            var serialNumbers = new List<string>();
            foreach (var device in e)
            {
                try
                {
                    //if Connection is WiFi
                    var currentDevice = _availableDevices.FirstOrDefault(x => x.DeviceId.Equals(device.DeviceId) && x.ConnectionType == ConnectionType.WIFI);
                    if (currentDevice == null)
                        continue;

                    // The matching tool is found by DeviceId and channel and dropped from
                    // _connectedTools.
                    var index = _connectedTools.FindIndex(x => (x.Device as ISelmetraDevice).DeviceId.Equals(currentDevice.DeviceId) && x.Channel == CommunicationChannel.Bluetooth);
                    if (index >= 0)
                    {
                        _connectedTools.RemoveAt(index);
                    }

                    _availableDevices.Remove(currentDevice);
                    serialNumbers.Add(device.SerialNumber);
                }
                catch (Exception exp)
                {
                    // An exception for one device is logged, and the loop continues with the next
                    // device.
                    ZenmeRexLogger.Logger.LogException("SelmetraDeviceScanner_OnDeviceDisConnected", exp);
                }
                finally
                {
                    _availableDevices.Remove(device);
                    serialNumbers.Add(device.SerialNumber);
                }
            }

            // Listeners receive the serial numbers of the removed devices.
            if (serialNumbers.Any())
            {
                OnToolsDisconnect?.Invoke(serialNumbers);
            }
        }

        /// <summary>
        /// Get communication channel by device type.
        /// </summary>
        /// <returns>Communication Channel</returns>
        /// <param name="commChannel">Wifi Connection Type</param>
        private CommunicationChannel GetCommunicationChannel(ConnectionType commChannel)
        {
            // Maps WIFI to Bluetooth; USB and any other value map to USB.
            switch (commChannel)
            {
                case ConnectionType.USB:
                    return CommunicationChannel.USB;

                case ConnectionType.WIFI:
                    return CommunicationChannel.Bluetooth;

                default:
                    return CommunicationChannel.USB;
            }
        }

        /// <summary>
        /// Get remote file data from rex tool.
        /// </summary>
        /// <returns>Byte array of the downloaded file</returns>
        private static byte[] GetDataFileFromServer(string address)
        {
            // Synchronous download of a small file; on failure the exception is logged and null is
            // returned, and the client is disposed in the finally block either way.
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Begin GetDataFileFromServer");
            byte[] downloadedBytes = null;
            var client = new WebClient();
            try
            {
                downloadedBytes = client.DownloadData(new Uri(address));
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("GetDataFileFromServer", e);
            }
            finally
            {
                client.Dispose();
                client = null;
            }
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: End GetDataFileFromServer");
            return downloadedBytes;
        }

        /// <summary>
        /// Download the required files from the server for firmware update.
        /// </summary>
        /// <param name="address">Address of the firmware files in the server</param>
        /// <returns>File Location</returns>
        private string GetFirmwareFilesFromServer(string address)
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Begin GetFirmwareFilesFromServer");
            // The client is stored in a field because the progress, completion and dialog-closed
            // handlers all use it.
            _webClient = new WebClient();
            // GetTempFileName creates an empty file and returns its path, which is the download
            // target and the return value.
            var destinationFile = Path.GetTempFileName();
            try
            {
                var uiVisualizerService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
                // The view model is registered with the UI visualizer just before the dialog is
                // shown and unregistered afterwards.
                uiVisualizerService.Register(typeof(DownloadProgressViewModel), typeof(DownloadProgressView));
                _downloadProgressViewModel = new DownloadProgressViewModel();
                _downloadProgressViewModel.Closed += DownloadProgressViewModelClosed;
                _webClient.DownloadFileCompleted += Client_DownloadFileCompleted;
                _webClient.DownloadProgressChanged += WebClientDownloadProgressChanged;
                // The download starts before the dialog is shown so progress events can update it;
                // Client_DownloadFileCompleted closes the dialog when the transfer ends.
                _webClient.DownloadFileAsync(new Uri(address), destinationFile);
                uiVisualizerService.ShowDialog(_downloadProgressViewModel);
                uiVisualizerService.Unregister(typeof(DownloadProgressViewModel));
            }
            catch (Exception e)
            {
                // On failure the transfer is cancelled and the dialog closed, and the temp path is
                // still returned.
                _webClient.CancelAsync();
                _downloadProgressViewModel?.CloseViewModel(true);
                ZenmeRexLogger.Logger.LogException("GetFirmwareFilesFromServer", e);
            }
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: End GetFirmwareFilesFromServer");
            return destinationFile;
        }

        private void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Copies the WebClient percentage (0 to 100) into the dialog.
            _downloadProgressViewModel.CurrentValue = e.ProgressPercentage;
        }
        /// <summary>
        /// Triggered when user close the Download Progress screen
        /// </summary>
        /// <param name="sender">DownloadProgressViewModel</param>
        /// <param name="e">ViewModelClosedEventArgs</param>
        private void DownloadProgressViewModelClosed(object sender, ViewModelClosedEventArgs e)
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: DownloadProgressViewModelClosed");
            // Closing the dialog while the client is still busy counts as a user cancel: the flag
            // is set and the transfer cancelled.
            if(_webClient != null && _webClient.IsBusy)
            {
                _isFirmwareDownloadCancelled = true;
                _webClient.CancelAsync();
            }
            // The closed handler is removed after the first close.
            if (_downloadProgressViewModel != null)
                _downloadProgressViewModel.Closed -= DownloadProgressViewModelClosed;

        }
        /// <summary>
        /// Callback for remote firmware file download completion.
        /// </summary>
        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Client_DownloadFileCompleted");
            // WebClient raises this event on success, cancel and error alike; the handlers are
            // removed and the client disposed and cleared in each case.
            _webClient.DownloadFileCompleted -= Client_DownloadFileCompleted;
            _webClient.DownloadProgressChanged -= WebClientDownloadProgressChanged;
            _webClient.Dispose();
            _webClient = null;

            // Closes the dialog only if the user has not already closed it.
            if (!_downloadProgressViewModel.IsClosed)
                _downloadProgressViewModel?.CloseViewModel(true);
        }

        /// <summary>
        /// Confirm from user and start firmware file download
        /// </summary>
        /// <param name="firmwareBinaryFilename">File name of the firmware</param>
        /// <param name="rexUpdateLocations">Firmware update locations</param>
        private void ShowAndConfirmFirmwareDownload(string firmwareBinaryFilename, string[] rexUpdateLocations)
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Begin ShowAndConfirmFirmwareDownload");
            // Shared with the UI-thread delegate; the finally block inside it sets the flag once
            // the flow ends.
            bool firmwareDownloadSuccessfull = false;
            var message = string.Empty;
            // Parts left empty show as blanks: a server file of "2" gives "v 2..", and "1.4.2"
            // gives "v 1.4.2".
            message = LanguageLookup.GetString("FIRMWARE_AVAILABLE") + " v " + _availableMajorVersion + "." + _availableMidVersion + "." + _availableMinorVersion;
            string caption = LanguageLookup.GetString("SELMETRA_FIRMWARE");
            MessageResult messageResult = MessageResult.Cancel;

            // The prompt, the download dialog and the update dialog are all started from this
            // delegate through AsyncUtils.ExecuteOnUIThread.
            AsyncUtils.ExecuteOnUIThread(async () =>
            {
                try
                {
                    messageResult = await _messageService.Show(message, caption, MessageButton.YesNo, MessageImage.None);
                    // Any answer other than Yes ends the flow; the finally block still resets the
                    // flags.
                    if (messageResult != MessageResult.Yes)
                    {
                        firmwareDownloadSuccessfull = true;
                        return;
                    }

                    //Download firmware update file from server location
                    _zipFilestream = GetFirmwareFilesFromServer(Path.Combine(_rexUpdateLocations[0], firmwareBinaryFilename));
                    if (_zipFilestream == null)
                    {
                        firmwareDownloadSuccessfull = true;
                        return;
                    }

                    // A download the user cancelled does not go on to the update dialog.
                    if (!_isFirmwareDownloadCancelled)
                        DownLoadAndUpdateFirmware();
                }
                catch (Exception e)
                {
                    IsFirmwareUpdateAvailable = true;// Firmware download or update failed by some reason, so mark update available to show update buttone to end user to perform manual firmware update.
                    RaiseOnFirmwareStatusChanges?.Invoke(null, null);
                    ZenmeRexLogger.Logger.LogException("ShowAndConfirmFirmwareDownload", e);
                }
                finally
                {
                    // Resets the cancel and in-progress flags whatever the outcome, so a later
                    // check can start a new flow.
                    firmwareDownloadSuccessfull = true;
                    _isFirmwareDownloadCancelled = false;
                    _isFirmwareUpdateInProgress = false;
                }
            });
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: End ShowAndConfirmFirmwareDownload");
            do
            { } while (!firmwareDownloadSuccessfull);
        }

        /// <summary>
        /// Download firmware update from server and update the camera
        /// </summary>
        private void DownLoadAndUpdateFirmware()
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Begin DownLoadAndUpdateFirmware");
            // Camera polling in the engine manager is paused during the update and resumed in
            // FirmwareUpdateFormClosed; the closed handler is subscribed before the dialog opens.
            _engineManager.ProcessAvailableCameraTimerEvents = false;
            _engineManager.StopRefreshingAvailableCamerasList();
            _pocketThermalImagerContainer.FirmwareUpdateFormClosed += FirmwareUpdateFormClosed;
            _pocketThermalImagerContainer.ShowUpdateFirmwareDialog(_zipFilestream);
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: End DownLoadAndUpdateFirmware");
        }

        /// <summary>
        /// Triggered when the firmware status form is closed
        /// </summary>
        private void FirmwareUpdateFormClosed()
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: FirmwareUpdateFormClosed");
            try
            {
                // Polling resumes whether or not the update completed.
                _engineManager.StartRefreshingAvailableCamerasList();
                _engineManager.ProcessAvailableCameraTimerEvents = true;

                //process post firmware upgrade only when firmware update flow is successfully completed
                if (_pocketThermalImagerContainer.ActiveControlText != "Cancel")
                {
                    // Reached only when the container's active control text is not "Cancel";
                    // update availability is cleared and listeners are notified.
                    IsFirmwareUpdateAvailable = false;
                    RaiseOnFirmwareStatusChanges?.Invoke(null, null);

                    if (_connectedTools.Any() && _engineManager.Engine != null)
                    {
                        // The first USB tool takes the engine's new firmware version, and an
                        // analytics event is logged for its model.
                        var tool = _connectedTools.Where(x => x.Channel == CommunicationChannel.USB).FirstOrDefault();
                        if (tool != null)
                        {
                            //Update the firmware version
                            tool.FirmwareVersion = _engineManager.Engine.DeviceFWVersion;

                            //analytic logging
                            LogReportActions(tool.Model);
                        }
                    }
                }
                // Unsubscribes after each close, so the next update subscribes only once.
                _pocketThermalImagerContainer.FirmwareUpdateFormClosed -= FirmwareUpdateFormClosed;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FirmwareUpdateFormClosed", ex);
            }
        }

        private void LogReportActions(string model)
        {
            // Resolves the analytics logger and the service factory from the default locator.
            IMixPanelAnalytics mixPanelAnalytics = (IMixPanelAnalytics)ServiceLocator.Default.ResolveType(typeof(IMixPanelAnalytics));
            var fcServiceFactory = (IFcServicesFactory)ServiceLocator.Default.ResolveType(typeof(IFcServicesFactory));
            IMixPanelAnalyticsService mixPanelAnalyticsService = fcServiceFactory.GetFcService<IMixPanelAnalyticsService>();

            // Builds a "Firmware Update" event whose properties merge the super-set, product and
            // tool information, the tool entry pairing the model with an empty string.
            var logTrack = new LogTrack { Event = "Firmware Update" };

            var dictionary = new Dictionary<string, object>();
            dictionary.AddRange(mixPanelAnalyticsService.GetSuperSetInformation(false), true);
            dictionary.AddRange(mixPanelAnalyticsService.GetProductInformation(), true);
            dictionary.AddRange(mixPanelAnalyticsService.GetToolsInformation(new List<Tuple<string, string>> { new Tuple<string, string>(model, string.Empty) }), true);
            logTrack.Properties = dictionary;

            // Hands the event to the analytics logger without waiting on the result.
            mixPanelAnalytics.LogAsync(LogTypes.FIRMWARE_UPDATE, logTrack);
        }

        /// <summary>
        /// Compares the server firmware version with the camera version
        /// 
        /// </summary>
        /// <returns>True if the server version is greater than the camera version</returns>
        private bool CheckIfUpdateAvailable()
        {
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: Begin CheckIfUpdateAvailable");
            // Resets the parts so the confirmation message never shows values from an earlier
            // check.
            _availableMajorVersion = string.Empty;
            _availableMidVersion = string.Empty;
            _availableMinorVersion = string.Empty;
            bool updateAvailable = false;
            // Without an engine the result is false.
            if (_engineManager.Engine != null)
            {
                // Text from "alpha" or "beta" onward is removed, so "V1.3.20beta2" becomes
                // "V1.3.20".
                _cameraFirmwareVersion = _engineManager.Engine.DeviceFWVersion;
                //Format alpha and beta out of the camera firmware version
                if (_cameraFirmwareVersion.IndexOf("alpha") >= 0)
                    _cameraFirmwareVersion = _cameraFirmwareVersion.Remove(_cameraFirmwareVersion.IndexOf("alpha"));
                if (_cameraFirmwareVersion.IndexOf("beta") >= 0)
                    _cameraFirmwareVersion = _cameraFirmwareVersion.Remove(_cameraFirmwareVersion.IndexOf("beta"));

                // Splits on a capital 'V', takes the first piece and splits it on '.'; for example
                // "V1.3.20" becomes "1.3.20", then the parts 1, 3 and 20.
                var availableMajorMinorVersion = _cameraFirmwareVersion.Split(new char[] { 'V' }, StringSplitOptions.RemoveEmptyEntries)[0].Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                // Missing parts are filled with 0, so "2.1" becomes 2.1.0 and "2" becomes 2.0.0.
                if (availableMajorMinorVersion.Length > 2) //If it is in the format of 1.1.1
                {
                    _currentCameraVersion = new Version(int.Parse(availableMajorMinorVersion[0]), int.Parse(availableMajorMinorVersion[1]), int.Parse(availableMajorMinorVersion[2]));
                }
                else if (availableMajorMinorVersion.Length > 1)   //If it is in the format of 1.1
                {
                    _currentCameraVersion = new Version(int.Parse(availableMajorMinorVersion[0]), int.Parse(availableMajorMinorVersion[1]), 0);
                }
                else if (availableMajorMinorVersion.Length > 0)   //If it is in the format of 1 
                {
                    _currentCameraVersion = new Version(int.Parse(availableMajorMinorVersion[0]), 0, 0);
                }
                // A missing location file means no update is reported.
                if (!_fileUtilInstance.FileExists(_firmwareLocation))
                {
                    return updateAvailable;
                }
                _rexUpdateLocations = _fileUtilInstance.FileReadAllLines(_firmwareLocation);
                // An empty file, or a blank first line, also means no update.
                if (_rexUpdateLocations == null || _rexUpdateLocations.Length == 0 || string.IsNullOrEmpty(_rexUpdateLocations[0]))
                {
                    return updateAvailable;
                }

                // The first line is the base location; the version file is then chosen in the same
                // order as in UpdateFirmware, HT serial first and model second. An HT serial that
                // fails the pattern leaves the file name empty.
                var pocketThermalImagerUrl = _rexUpdateLocations[0];
                var pocketThermalImagerSerialNumber = string.Empty;
                var versionFilename = string.Empty;
                //HT handling
                if (_engineManager.Engine.DeviceSerialNumber.ToUpper().Contains("HT"))
                {
                    ZenmeRexLogger.Logger.LogDebug("DeviceSerialNumber: " + _engineManager.Engine.DeviceSerialNumber);
                    pocketThermalImagerSerialNumber = _engineManager.Engine.DeviceSerialNumber.ToUpper();
                    Regex rx = new Regex(".*PT.120HT.*");
                    if (rx.Match(pocketThermalImagerSerialNumber).Success)
                    {
                        versionFilename = Path.Combine(pocketThermalImagerUrl, _firmwareVersionFilename_HT);
                    }
                }
                //PTi120
                else if (_cameraModel.Equals("PTi120", StringComparison.InvariantCultureIgnoreCase))
                {
                    versionFilename = Path.Combine(pocketThermalImagerUrl, _firmwareVersionFilename);
                }
                //TiS20
                else if (_cameraModel.Equals("TiS20+", StringComparison.InvariantCultureIgnoreCase))
                {
                    versionFilename = Path.Combine(pocketThermalImagerUrl, _raptorFirmwareVersionFilename);
                }
                //TiS55
                else if (_cameraModel.Equals("TiS55+", StringComparison.InvariantCultureIgnoreCase))
                {
                    versionFilename = Path.Combine(pocketThermalImagerUrl, _tis55PlusFirmwareVersionFilename);
                }
                //TiS75
                else if (_cameraModel.Equals("TiS75+", StringComparison.InvariantCultureIgnoreCase))
                {
                    versionFilename = Path.Combine(pocketThermalImagerUrl, _tis75PlusFirmwareVersionFilename);
                }
                else
                {
                    // An unrecognised model returns false before anything is downloaded.
                    return false;
                }

                ZenmeRexLogger.Logger.LogDebug("srcURL: " + versionFilename);
                //Get latest version information from server
                byte[] downloadedByteData = GetDataFileFromServer(versionFilename);
                // Starts empty, so a failed download yields no parts and the method falls through
                // to false.
                var serverFirmwareVersion = String.Empty;

                if (downloadedByteData != null)
                {
                    using (var stream = new MemoryStream(downloadedByteData))
                    {
                        // The whole file is read as text. A trailing newline stays on the last
                        // part, and int.Parse accepts trailing white space, so "1.4.2\n" still
                        // parses.
                        serverFirmwareVersion = new StreamReader(stream).ReadToEnd();
                    }
                }

                // Example: server text "1.4.2" gives Version 1.4.2. Against camera 1.3.20,
                // CompareTo finds 1 equal to 1 and 4 greater than 3, so the result is positive and
                // an update is available.
                var availableServerVersions = serverFirmwareVersion.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                if (availableServerVersions.Any())
                {
                    if (availableServerVersions.Length > 2) //If it is in the format of 1.1.1
                    {
                        _availableMajorVersion = availableServerVersions[0];
                        _availableMidVersion = availableServerVersions[1];
                        _availableMinorVersion = availableServerVersions[2];
                        _latestAvailableVersion = new Version(int.Parse(_availableMajorVersion), int.Parse(_availableMidVersion), int.Parse(_availableMinorVersion));
                    }
                    else if (availableServerVersions.Length > 1)   //If it is in the format of 1.1
                    {
                        _availableMajorVersion = availableServerVersions[0];
                        _availableMidVersion = availableServerVersions[1];
                        _latestAvailableVersion = new Version(int.Parse(_availableMajorVersion), int.Parse(_availableMidVersion), 0);
                    }
                    else //If it is in the format of 1
                    {
                        _availableMajorVersion = availableServerVersions[0];
                        _latestAvailableVersion = new Version(int.Parse(_availableMajorVersion), 0, 0);
                    }
                    //Determines whether there is an update available by comparing server version with camera version
                    if (CompareVersions(_latestAvailableVersion, _currentCameraVersion) > 0)
                        updateAvailable = true;

                    // Example: a TiS55+ camera on 1.3.19 with server 1.4.0 gets false, while a
                    // camera on 1.3.20 gets true.
                    if((_cameraModel.Equals("TiS55+", StringComparison.InvariantCultureIgnoreCase) || _cameraModel.Equals("TiS75+", StringComparison.InvariantCultureIgnoreCase)) && updateAvailable && CompareVersions(_currentCameraVersion,_latestNonRedFirmwareVersion) <= 0)
                    {
                        updateAvailable = false;
                    }

                    return updateAvailable;
                }
            }
            ZenmeRexLogger.Logger.LogDebug("RexToolHelper: End CheckIfUpdateAvailable");
            return updateAvailable;
        }

        /// <summary>
        /// Positive when the server version is newer, zero when equal, negative when older;
        /// Version.CompareTo compares major, minor and build in that order.
        /// </summary>
        private int CompareVersions(Version serverVersion, Version imagerVersion)
        {
            return serverVersion.CompareTo(imagerVersion);
        }

        private void RefreshUSBConnectedCameras()
        {
            // Cameras are keyed by id. An id not yet in _availableDevices is added as a USB
            // RexDevice, but only while the engine's PTIToolEngine is not null.
            if (_engineManager.Engine != null && _engineManager.RefreshAvailableCamerasCollection().Count > 0)
            {
                ZenmeRexLogger.Logger.LogDebug("Camera available from Open Access Engine Manager");
                foreach (var availableCamera in _engineManager.RefreshAvailableCamerasCollection())
                {
                    if (!_availableDevices.Exists(x=>x.DeviceId.Equals(availableCamera.Key)))
                    {
                        if(_engineManager.Engine.PTIToolEngine!=null)
                        {
                        // Trailing '\n', '\r' and '\x001' characters are trimmed before the serial
                        // is used, so "TiS55-9\r\n" gives model "TiS55+". The model goes into the
                        // shared _cameraModel field.
                        _cameraModel = GetModel(_engineManager.Engine.DeviceSerialNumber.TrimEnd(new char[] { '\n', '\r', '\x001' }));
                        _availableDevices.Add(new RexDevice { DeviceId = availableCamera.Key, Model = _cameraModel, ConnectionType = ConnectionType.USB, WifiSsid = string.Empty, SerialNumber = _engineManager.Engine.DeviceSerialNumber.TrimEnd(new char[] { '\n', '\r', '\x001' }), FirmwareVersion = _engineManager.Engine.DeviceFWVersion });
                        // Keeps the raw engine firmware string for the update check.
                        _cameraFirmwareVersion = _engineManager.Engine.DeviceFWVersion;
                        }
                    }
                }
            }
            else
            {
                //clean the list of USB tools, if the camera is not there
                if (_availableDevices.Any())
                {
                    // With no engine or no camera reported, every USB device is removed from the
                    // list and reported as disconnected by serial number.
                    var usbTools = _availableDevices.Where(x => x.ConnectionType == ConnectionType.USB);
                    if (usbTools != null && usbTools.Any())
                    {
                        // The lazy Where result is copied first, because removing items from
                        // _availableDevices while enumerating it would throw
                        // InvalidOperationException.
                        List<ISelmetraDevice> usbToolsResultBuffer = new List<ISelmetraDevice>(usbTools);
                        var serialNumbers = new List<string>();
                        usbToolsResultBuffer.ForEach((item) =>
                        {
                            //find the instance in actual data list that need to be removed
                            var actualTool = _availableDevices.Where(x => x.SerialNumber == item.SerialNumber).FirstOrDefault();
                            _availableDevices.Remove(actualTool);
                            serialNumbers.Add(item.SerialNumber);
                        });

                        if (serialNumbers.Any())
                        {
                           // The engine's media device is told to drop the device before listeners
                           // get the serial numbers.
                           _engineManager.Engine.PTITool_MediaDevice.RemoveDevice();
                           OnToolsDisconnect?.Invoke(serialNumbers);
                        }
                    }
                }
            }
        }

        private string GetModel(string serialNumber)
        {
            ZenmeRexLogger.Logger.LogDebug("Serial number for connected PocketThermal camera: " + serialNumber);
            ZenmeRexLogger.Logger.LogDebug(serialNumber);
            // Matches case-insensitive prefixes, so "tis20-1" becomes "TiS20+". An empty or
            // unrecognised serial gives an empty string, which none of the model checks elsewhere
            // accept.
            if (!string.IsNullOrEmpty(serialNumber))
            {
                if (serialNumber.StartsWith("PTi120", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "PTi120";
                }
                if (serialNumber.StartsWith("TiS20", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "TiS20+";
                }
                if (serialNumber.StartsWith("TiS55", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "TiS55+";
                }
                if (serialNumber.StartsWith("TiS75", StringComparison.InvariantCultureIgnoreCase))
                {
                    return "TiS75+";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// TimerWrapper will call this method on Timer Elapsed event
        /// </summary>
        private void TimerWrapper_TimerElapsed()
        {
            if (_isDeviceScanInProgress)
                return;

            // The flag brackets the scan so a tick that overlaps a running scan returns at once.
            _isDeviceScanInProgress = true;
            GetConnectedTools();
            _isDeviceScanInProgress = false;
        }

        /// <summary>
        /// Validates the PIN or token.
        /// </summary>
        private AuthenticateResponse ValidatePinOrToken(ITool tool, ISelmetraDevice currentDevice)
        {
            // Fetches stored authentication records for this serial number and the current user
            // from the membership service.
            var toolAuthResults = _membershipService.GetToolAuthenticationData(tool.SerialNumber, _authProvider.CurrentUser.UserId);
            AuthenticateResponse response = null;

            // No records means a null response, so the caller proceeds with a null token.
            if (!toolAuthResults.Any())
                return response;

            // Uses the record whose user id and serial number both match.
            var toolAuthResult = toolAuthResults.FirstOrDefault(item => item.UserAccountId.Equals(_authProvider.CurrentUser.UserId) && item.SerialNumber.Equals(tool.SerialNumber));
            if (toolAuthResult == null)
                return response;

            // A 401 or 403 from the first attempt triggers exactly one retry with the same record.
            response = Authenticate(toolAuthResult, currentDevice);
            if (response != null)
            {
                // Retry authentication for unauthorized response
                if (response.StatusCode == 401 || response.StatusCode == 403)
                {
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Initial authentication failed with Status Code: {0}. Retrying...", response.StatusCode));
                    response = Authenticate(toolAuthResult, currentDevice);
                }
            }

            // With no response at all, the user is told and an empty response is returned.
            if (response == null)
            {
                ZenmeRexLogger.Logger.LogDebug("Authentication response is null for Tool Serial Number: " + tool.SerialNumber);
                MessageBox.Show("Authentication failed: No response received for Tool Serial Number: " + tool.SerialNumber);
                return new AuthenticateResponse();
            }

            // 200 returns the response. 401 and 429 are logged and shown to the user, 403 is only
            // logged, and any other code is logged and shown. Every non-200 response is still
            // returned to the caller.
            switch (response.StatusCode)
            {
                case 200:
                    return response;

                case 401:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Authentication failed due to Invalid PIN. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, response.StatusCode));
                    MessageBox.Show(string.Format("Authentication failed due to Invalid PIN. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, response.StatusCode));
                    break;

                case 403:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Authentication failed due to Invalid Token. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, response.StatusCode));
                    break;

                case 429:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Too Many Requests. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, response.StatusCode));
                    MessageBox.Show(string.Format("Too Many Requests: Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, response.StatusCode));
                    break;

                default:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Unknown Error. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, response.StatusCode));
                    MessageBox.Show(string.Format("Unknown Error: Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, response.StatusCode));
                    break;
            }

            return response;
        }

        private AuthenticateResponse Authenticate(IToolAuthentication toolAuthResult, ISelmetraDevice currentDevice)
        {
            // Wraps the device's callback-based authentication in a TaskCompletionSource and
            // blocks the calling thread until the device invokes the callback.
            var results = new TaskCompletionSource<AuthenticateResponse>();
            currentDevice.Authenticate(toolAuthResult.PIN, toolAuthResult.UserAccountId, (result) =>
            {
                results.SetResult(result);
            });
            return results.Task.GetAwaiter().GetResult();
        }
        #endregion
    }
}
