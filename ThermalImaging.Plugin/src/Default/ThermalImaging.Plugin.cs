/*
 * Tracks Gemini thermal cameras reported by a device scanner and a polling timer, turns them into
 * tool objects, and tells subscribers when tools connect or disconnect. Scanner events put new
 * Wi-Fi Gemini devices in the available list, and new USB ones in a separate list. Timer ticks
 * re-check the tracked Wi-Fi devices and create tools for any available device that has none yet.
 * File listing, download and deletion find the device by serial number and act only for Wi-Fi
 * devices, first getting an access token from stored PIN data when the tool type needs a PIN.
 * Firmware helpers read versions from the device or the engine, and pick update metadata and
 * binary file names by the first letter of the engine serial number. The shared lists are changed
 * from both scanner callbacks and timer ticks; only the scan-in-progress flag is guarded by a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

using Catel.IoC;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.OpenAccessWrapper.Gemini.Interface;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils.Interface;
using BriviFen.Model.DeviceSpecific;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Models.Response;
using BriviFen.Scanner;
using ThermalImaging.Plugin.Interfaces;

using ZenmeRexLogger = ZenmeRex.Logger.ZenmeRexLogger;
using DeviceType = BriviFen.Models.DeviceType;

namespace ThermalImaging.Plugin.Default
{
    /// <summary>
    /// Subscribes to its scanner and timer in the constructor and detaches from them in
    /// Dispose(bool), so an instance must be disposed to stop receiving device and timer events.
    /// </summary>
    public class GeminiToolHelper : IGeminiToolHelper, IDisposable
    {
        #region Fields
        private readonly IToolType _toolType;
        private readonly IScanner<ISelmetraDevice> _selmetraDeviceScanner;
        private readonly IApplicationMessageService _messageService;
        private readonly IGeminiEngineManagerWrapper _engineManagerWrapper;
        private readonly ITimerWrapper _timerWrapper;
        private readonly IFeatureToggleService _featureToggleService;
        private IMembershipService _membershipService;
        private IApplicationAuthenticationProvider _authProvider;
        /// <summary>
        /// Set by CheckIfUpdateAvailable to the string form of the engine's SOC version.
        /// </summary>
        private string _cameraFirmwareVersion;
        /// <summary>
        /// Reset to null at the start of each CheckIfUpdateAvailable call, then filled from the
        /// server metadata when the lookup gets that far.
        /// </summary>
        private VersionInfo _availableFirmwareVersion;
        private WebClient _webClient;
        /// <summary>
        /// Lines read from the _firmwareLocation file. Only the first line is used, as the base
        /// path for the version metadata.
        /// </summary>
        private string[] _geminiUpdateLocations;
        private bool _isFirmwareDownloadCancelled;
        private IFileUtilInstance _fileUtilInstance;
        private string _cameraModel;
        /// <summary>
        /// True while a timer-driven scan runs. It is read and written only under _deviceScanLock.
        /// </summary>
        private bool _isDeviceScanInProgress;
        private readonly object _deviceScanLock = new object();
        /// <summary>
        /// Set by UpdateFirmware so that repeated calls return early. It is cleared only in
        /// GetConnectedTools, once for each newly created tool.
        /// </summary>
        private bool _isFirmwareUpdateInProgress;
        /// <summary>
        /// Tools already announced through OnToolsConnect. Entries are removed by the disconnect
        /// handler and by the Wi-Fi re-check, and IsConnected reads this list.
        /// </summary>
        private readonly List<ITool> _connectedTools = new List<ITool>();
        /// <summary>
        /// Devices that can back a tool: Wi-Fi Gemini devices added by the connect handler, or the
        /// list passed to the second constructor. Every file operation finds its device here by
        /// serial number.
        /// </summary>
        private readonly List<ISelmetraDevice> _availableDevices = new List<ISelmetraDevice>();
        /// <summary>
        /// USB Gemini devices seen by the scanner. They are kept apart from _availableDevices, so
        /// no tool is ever created for them here.
        /// </summary>
        private readonly List<ISelmetraDevice> _usbConnectedDevices = new List<ISelmetraDevice>();
        /// <summary>
        /// The three pairs of version/binary names are chosen by the first letter of the engine
        /// serial number: "O" picks the _orion pair, "A" the _aurora pair, and "G" or any other
        /// letter this first pair.
        /// </summary>
        private string _firmwareVersionFilename = "Ti200FW.xml";
        private string _firmwareBinaryFilename = "Ti200Firmware.zip";
        /// <summary>
        /// Local file read by CheckIfUpdateAvailable. Its first line is the base location that the
        /// metadata file name is joined to.
        /// </summary>
        private string _firmwareLocation = "Ti200FW.net";
        private string _orionFirmwareVersionFilename = "TiX500FW.xml";
        private string _orionFirmwareBinaryFilename = "TiX500Firmware.zip";
        private string _auroraFirmwareVersionFilename = "TiS10FW.xml";
        private string _auroraFirmwareBinaryFilename = "TiS10Firmware.zip";
        private string _zipFilestream = null;
        /// <summary>
        /// Set by PauseNotifyToolScan and cleared by the next StartToolScanAndNotify call, which
        /// then re-announces the connected tools instead of starting the scanner.
        /// </summary>
        protected bool _isPauseScan = false;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Resolves the message, feature-toggle, membership and authentication services from the
        /// Catel service locator. It hooks the scanner's connect and disconnect events and the
        /// timer's elapsed event, but does not start the scanner or the timer itself.
        /// </summary>
        public GeminiToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner
            , IGeminiEngineManagerWrapper engineManagerWrapper, IFileUtilInstance fileUtilInstance, ITimerWrapper timerWrapper
            )
        {
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _fileUtilInstance = fileUtilInstance;
            _toolType = toolType;
            _selmetraDeviceScanner = selmetraDeviceScanner;
            _selmetraDeviceScanner.OnDeviceConnected += SelmetraDeviceScanner_OnDeviceConnected;
            _selmetraDeviceScanner.OnDeviceDisConnected += SelmetraDeviceScanner_OnDeviceDisConnected;
            _timerWrapper = timerWrapper;
            _timerWrapper.TimerElapsed += TimerWrapper_TimerElapsed;
            _engineManagerWrapper = engineManagerWrapper;
            _featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
            _membershipService = this.GetServiceLocator().ResolveType<IMembershipService>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
        }

        /// <summary>
        /// Raised with a batch of tools and the devices behind them: by the scanner connect
        /// handler, by timer scans, and when scanning resumes after a pause.
        /// </summary>
        public event ToolsConnect OnToolsConnect;
        /// <summary>
        /// Raised with serial numbers, not tool objects.
        /// </summary>
        public event ToolsDisconnect OnToolsDisconnect;

        /// <summary>
        /// Returns the live internal list, not a copy, so a caller that changes it changes this
        /// helper's state.
        /// </summary>
        public List<ISelmetraDevice> AvailableDevices => _availableDevices;
        public List<ISelmetraDevice> UsbConnectedDevices => _usbConnectedDevices;
        /// <summary>
        /// Cleared by a background task in GetConnectedTools for every new non-USB tool.
        /// UpdateFirmware does work only while this is true.
        /// </summary>
        public bool IsFirmwareUpdateAvailable
        {
            get;
            private set;
        }
        /// <summary>
        /// Replaces the list created by the field initializer with the caller's list. The caller
        /// and this helper then share one instance, and Dispose(bool) disposes and clears it.
        /// </summary>
        public GeminiToolHelper(IToolType toolType, IScanner<ISelmetraDevice> selmetraDeviceScanner, List<ISelmetraDevice> availableDevices,
            IGeminiEngineManagerWrapper engineManagerWrapper, IFileUtilInstance fileUtilInstance, ITimerWrapper timerWrapper)
            : this(toolType, selmetraDeviceScanner, engineManagerWrapper, fileUtilInstance, timerWrapper)
        {
            _availableDevices = availableDevices;
        }
        #endregion Constructor

        #region Events
        public event EventHandler RaiseOnFirmwareStatusChanges;
        #endregion Events

        #region Properties

        /// <summary>
        /// True as soon as at least one tool has been announced and not yet removed.
        /// </summary>
        public bool IsConnected => _connectedTools.Any();
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Only sets the flag. The scanner and timer keep running, and the pause takes effect at
        /// the next StartToolScanAndNotify call.
        /// </summary>
        public void PauseNotifyToolScan()
        {
            _isPauseScan = true;
        }

        /// <summary>
        /// Works in two modes. When not paused, it starts the scanner if it is not running yet.
        /// When paused, it clears the flag and leaves the scanner alone, then raises OnToolsConnect
        /// for the whole connected list. For example, with tools A and B connected, resuming raises
        /// OnToolsConnect([A, B], devices whose serials match A or B).
        /// </summary>
        public void StartToolScanAndNotify()
        {
            if (!_isPauseScan)
            {
                if (!_selmetraDeviceScanner.IsStarted)
                    _selmetraDeviceScanner.Start();
            }
            else
            {
                _isPauseScan = false;
                //tools has connected to PC
                if (_connectedTools.Any())
                {
                    // Only devices whose serial number matches an already connected tool are
                    // re-announced after a pause. A tool whose Device is not an ISelmetraDevice never
                    // matches.
                    var selmetraDevices = _availableDevices.Where(availDev => _connectedTools.Any(ct => (ct.Device as ISelmetraDevice)?.SerialNumber == availDev.SerialNumber)).ToList();
                    // notify when scan start again
                    OnToolsConnect?.Invoke(_connectedTools, selmetraDevices);
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a null tool, for a serial number not in _availableDevices,
        /// or for a version that cannot be read. Any exception is logged and also yields an empty
        /// string.
        /// </summary>
        public async Task<string> GetToolFirmwareVersionAsync(ITool tool)
        {
            if (tool == null)
                return string.Empty;

            try
            {
                var device = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                if (device != null)
                {
                    string firmwareVersion = await GetDeviceFirmwareVersionAsync(device);
                    if (!string.IsNullOrEmpty(firmwareVersion))
                    {
                        // The version is written back to the tool only when a non-empty value was
                        // found, so an older value on the tool survives a failed lookup.
                        tool.FirmwareVersion = firmwareVersion;
                        return firmwareVersion;
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetToolFirmwareVersionAsync failed for " + tool.SerialNumber, ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Downloads only from a Wi-Fi device found by the tool's serial number, blocking until the
        /// device finishes. It returns the paths that were downloaded. Failed file names go under
        /// the DownloadFailed key of addMeasurementFailures, which must already hold a list there,
        /// or the indexer throws and the outer catch logs it.
        /// </summary>
        public List<string> DownloadMeasurementData(ITool tool, string destFolderPath, CancellationTokenSource cancellationToken
           , IEnumerable<IToolFile> toolFiles, Action<int, int, string> onDownloadExecute
           , Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures)
        {
            var downloadedFiles = new List<string>();
            try
            {
                // Tags that are not ISelmetraFileInfo become null entries. The sequence is lazy
                // and is only evaluated when the device enumerates it.
                var filesInfo = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);

                AuthenticateResponse authenticateResponse = null;

                // Cancellation comes from the caller's token source, and parallelism is capped at
                // the processor count.
                ParallelOptions parallelOptions = new ParallelOptions()
                {
                    CancellationToken = cancellationToken.Token,
                    MaxDegreeOfParallelism = Environment.ProcessorCount
                };
                var selectedDevice = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                // Null when no device matches, but it is read only inside the Wi-Fi branch, where
                // the device exists.
                var protocol = selectedDevice?.Protocol;

                // Only handle WiFi downloads here - USB is handled by GeminiToolType.DownloadFile_Ex
                if (selectedDevice != null && selectedDevice.ConnectionType == ConnectionType.WIFI)
                {
                    if (tool.ToolType.IsPINCodeRequired)
                    {
                        // May return null (no stored authentication data) or a response that
                        // carries no token. Either way the download proceeds with a null or empty
                        // token.
                        authenticateResponse = ValidatePinOrToken(tool, selectedDevice);
                    }

                    string accessToken = authenticateResponse?.Token;
                    // Blocking on Result ties up the calling thread until every file is done. A
                    // failure inside the task surfaces as an AggregateException, which is caught
                    // below.
                    var downloadedResult = selectedDevice.DownloadAsync(destFolderPath, filesInfo, parallelOptions
                        , (arg1, arg2) =>
                        {
                            // Forwards the two progress numbers and adds the localized progress
                            // label.
                            onDownloadExecute.Invoke(arg1, arg2, LanguageLookup.GetString("DOWNLOAD_PROGRESS"));
                        }, protocol
                        , accessToken).Result;

                    //Add Success and Failure
                    if (downloadedResult?.Item1 != null && downloadedResult.Item1.Any())
                        downloadedFiles.AddRange(downloadedResult.Item1);
                    // The second tuple item holds the names of files that failed.
                    if (downloadedResult?.Item2 != null && downloadedResult.Item2.Any())
                    {
                        downloadedResult.Item2.ToList().ForEach(fileName =>
                        {
                            // Recorded per file name, and logged at debug level only.
                            addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(fileName);
                            ZenmeRexLogger.Logger.LogDebug("Gemini Download Failed: " + fileName);
                        });
                    }
                }
                else if (selectedDevice != null && selectedDevice.ConnectionType == ConnectionType.USB)
                {
                    // USB downloads are handled by GeminiToolType.DownloadFile_Ex
                    ZenmeRexLogger.Logger.LogDebug("USB download should be handled by GeminiToolType.DownloadFile_Ex");
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GeminiToolHelper: DownloadMeasurementData", ex);
            }

            // After an exception, this holds whatever was added before it. Because files are added
            // only after the whole download returns, that is usually nothing.
            return downloadedFiles;
        }

        /// <summary>
        /// Finds the stored PIN record for this tool and the current user, authenticates with it,
        /// and retries once on 401 or 403. A null response is turned into an empty response object.
        /// Non-200 responses are logged, shown in a message box except for 403, and still returned,
        /// so callers read their Token as is. It returns null only when no matching record exists.
        /// </summary>
        private AuthenticateResponse ValidatePinOrToken(ITool tool, ISelmetraDevice currentDevice)
        {
            // Needs a signed-in user; CurrentUser is dereferenced directly.
            var toolAuthenticationResults = _membershipService.GetToolAuthenticationData(tool.SerialNumber, _authProvider.CurrentUser.UserId);
            AuthenticateResponse authenticateResponse = null;

            if (!toolAuthenticationResults.Any()) return authenticateResponse;

            // Filters the returned records again on both user id and serial number, and takes the
            // first match.
            var toolAuthResult = toolAuthenticationResults.FirstOrDefault(item => item.UserAccountId.Equals(_authProvider.CurrentUser.UserId) && item.SerialNumber.Equals(tool.SerialNumber));

            if (toolAuthResult == null) return authenticateResponse;

            // Authentication logic with retry mechanism
            authenticateResponse = Authenticate(toolAuthResult, currentDevice);

            // One retry only. For example, 401 then 200 returns the success; 401 then 401 falls
            // through to the invalid-PIN message below.
            if (authenticateResponse != null && (authenticateResponse.StatusCode == 401 || authenticateResponse.StatusCode == 403))
            {
                ZenmeRexLogger.Logger.LogDebug(string.Format("Initial authentication failed with Status Code: {0}. Retrying...", authenticateResponse.StatusCode));
                authenticateResponse = Authenticate(toolAuthResult, currentDevice);
            }

            // Handle null response explicitly
            if (authenticateResponse == null)
            {
                ZenmeRexLogger.Logger.LogDebug("Authentication response is null for Tool Serial Number: " + tool.SerialNumber);
                MessageBox.Show("Authentication failed: No response received for Tool Serial Number: " + tool.SerialNumber);
                // Returns a new empty response instead of null, so callers always get an object
                // back in this case.
                return new AuthenticateResponse();
            }
            
            // Handle responses based on StatusCode
            switch (authenticateResponse.StatusCode)
            {
                // Success is the only status returned without logging or a message box.
                case 200:
                    return authenticateResponse;
                case 401:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Authentication failed due to Invalid PIN. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, authenticateResponse.StatusCode));
                    MessageBox.Show(string.Format("Authentication failed due to Invalid PIN. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, authenticateResponse.StatusCode));
                    break;
                // A 403 is only logged, with no message box.
                case 403:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Authentication failed due to Invalid Token. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, authenticateResponse.StatusCode));
                    break;
                case 429:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Too Many Requests. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, authenticateResponse.StatusCode));
                    MessageBox.Show(string.Format("Too Many Requests: Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, authenticateResponse.StatusCode));
                    break;
                default:
                    ZenmeRexLogger.Logger.LogDebug(string.Format("Unknown Error. Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, authenticateResponse.StatusCode));
                    MessageBox.Show(string.Format("Unknown Error: Tool Serial Number: {0}, Status Code: {1}", tool.SerialNumber, authenticateResponse.StatusCode));
                    break;
            }
            // Every non-200 status ends here and returns the response unchanged.
            return authenticateResponse;
        }

        /// <summary>
        /// Turns the device's callback-based Authenticate into a synchronous call. The calling
        /// thread blocks until the device invokes the callback and the task completes.
        /// </summary>
        private AuthenticateResponse Authenticate(IToolAuthentication toolAuthResult, ISelmetraDevice currentDevice)
        {
            var tcs = new TaskCompletionSource<AuthenticateResponse>();

            currentDevice.Authenticate(toolAuthResult.PIN, toolAuthResult.UserAccountId, (result) =>
            {
                tcs.SetResult(result);
            });

            return tcs.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Despite the Task-style name, this runs synchronously and blocks on the device's listing
        /// task. It returns only the first tuple item, and returns an empty list when the device is
        /// not found, is USB, or an exception occurs.
        /// </summary>
        public List<ISelmetraFileInfo> GetAllFileAsync(ITool tool)
        {
            List<ISelmetraFileInfo> filesInfo = new List<ISelmetraFileInfo>();

            try
            {
                // This token source stays local and is never cancelled, so the listing cannot be
                // cancelled from outside.
                var cancellationTokenSource = new CancellationTokenSource();
                ParallelOptions parallelOptions = new ParallelOptions()
                {
                    CancellationToken = cancellationTokenSource.Token,
                    MaxDegreeOfParallelism = Environment.ProcessorCount
                };

                var selectedDevice = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));

                // Only handle WiFi file listing here - USB is handled by GeminiToolType.GetDirectoryContents
                if (selectedDevice != null && selectedDevice.ConnectionType == ConnectionType.WIFI)
                {
                    AuthenticateResponse authenticateResponse = null;
                    var protocol = selectedDevice.Protocol;
                    if (tool.ToolType.IsPINCodeRequired)
                    {
                        authenticateResponse = ValidatePinOrToken(tool, selectedDevice);
                    }

                    string accessToken = authenticateResponse?.Token;
                    // Result blocks until the listing finishes. Task failures arrive wrapped and
                    // are logged by the catch below.
                    var listingResult = selectedDevice.GetAllFileAsync(parallelOptions, protocol, accessToken).Result;
                    if (listingResult?.Item1 != null && listingResult.Item1.Any())
                        filesInfo.AddRange(listingResult.Item1);
                }
                else if (selectedDevice != null && selectedDevice.ConnectionType == ConnectionType.USB)
                {
                    // USB file listing is handled by GeminiToolType.GetDirectoryContents
                    ZenmeRexLogger.Logger.LogDebug("USB file listing should be handled by GeminiToolType.GetDirectoryContents");
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetAllFileAsync", ex);
            }


            return filesInfo;
        }

        /// <summary>
        /// Releases managed resources through Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns at once if an earlier call has already set the in-progress flag. The flag stays
        /// set until GetConnectedTools creates a new tool, so later calls do nothing until then.
        /// Exceptions from resolving the binary name are logged and not rethrown.
        /// </summary>
        public void UpdateFirmware()
        {
            ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: Begin UpdateFirmware");

            if (_isFirmwareUpdateInProgress) return;

            _isFirmwareUpdateInProgress = true;

            if (IsFirmwareUpdateAvailable && _engineManagerWrapper != null)
            {
                try
                {
                    DetermineFirmwareBinaryFilename();
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UpdateFirmware", ex);
                }
            }

            ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: End UpdateFirmware");

        }

        /// <summary>
        /// Returns null without an engine or camera info; otherwise it picks a binary name by the
        /// upper-cased first letter of the engine serial number. For example, a serial beginning
        /// with "o" maps to _orionFirmwareBinaryFilename, and one beginning with "x" falls back to
        /// the default name.
        /// </summary>
        private string DetermineFirmwareBinaryFilename()
        {
            if (_engineManagerWrapper?.Engine == null)
                return null;

            JsonCameraInfo_Rev3 cameraInfo = _engineManagerWrapper.Engine.GetCameraInfo_Rev3();

            if (cameraInfo == null)
                return null;

            string engineSerialNumber = cameraInfo.engine_serial_number;
            // An empty or null engine serial number throws here. Inside UpdateFirmware that
            // exception is caught and logged.
            string letterInEngineSerialNumber = engineSerialNumber.Substring(0, 1).ToUpper();

            switch (letterInEngineSerialNumber)
            {
                case "G":
                    return _firmwareBinaryFilename;
                case "O":
                    return _orionFirmwareBinaryFilename;
                case "A":
                    return _auroraFirmwareBinaryFilename;
                default:
                    return _firmwareBinaryFilename;
            }
        }

        /// <summary>
        /// Deletes only on a Wi-Fi device that is a GeminiDevice, after the same PIN/token step
        /// that downloads use. USB devices are only logged, and a serial number with no matching
        /// device does nothing. Every exception is logged and swallowed, so the caller gets no
        /// failure signal.
        /// </summary>
        public void DeleteFiles(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            try
            {
                var filesInfo = toolFiles.Select(x => x.Tag as ISelmetraFileInfo);
                // The caller's parallelOptions are used; a local set only when none are passed.
                var cancellationTokenSource = new CancellationTokenSource();
                ParallelOptions deleteParallelOptions = new ParallelOptions()
                {
                    CancellationToken = cancellationTokenSource.Token,
                    MaxDegreeOfParallelism = Environment.ProcessorCount
                };

                var selectedDevice = _availableDevices.FirstOrDefault(x => x.SerialNumber.Equals(tool.SerialNumber));
                var protocol = selectedDevice?.Protocol;
                AuthenticateResponse authenticateResponse = null;

                if (selectedDevice != null && selectedDevice.ConnectionType == ConnectionType.WIFI)
                {
                    if (tool.ToolType.IsPINCodeRequired)
                    {
                        authenticateResponse = ValidatePinOrToken(tool, selectedDevice);
                    }

                    string accessToken = authenticateResponse?.Token;

                    // Deletion is supported only for GeminiDevice on Wi-Fi. Other device
                    // types return silently.
                    if (!(selectedDevice is GeminiDevice geminiDevice))
                    {
                        return;
                    }

                    geminiDevice.Delete(filesInfo, parallelOptions ?? deleteParallelOptions, progressUpdate, protocol, accessToken);
                }
                else if (selectedDevice != null && selectedDevice.ConnectionType == ConnectionType.USB)
                {
                    // USB file deletion is handled by GeminiToolType
                    ZenmeRexLogger.Logger.LogDebug("USB file deletion should be handled by GeminiToolType");
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GeminiToolHelper: DeleteFiles", ex);
            }
        }

        /// <summary>
        /// Writes true to the engine wrapper's radio flag, then reads it back. The result therefore
        /// reports what the wrapper says after the write, not just that the write happened. It
        /// returns false when there is no wrapper or when either step throws.
        /// </summary>
        public bool ActivateRadio()
        {
            ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: Before updating activate radio flag");

            if (_engineManagerWrapper != null)
            {
                try
                {
                    _engineManagerWrapper.WiFiRadioIsActive = true;

                    bool currentWiFiRadioStatus = _engineManagerWrapper.WiFiRadioIsActive;

                    ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: Activate Radio status after updating: " + currentWiFiRadioStatus.ToString());
                    return currentWiFiRadioStatus;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ActivateRadio", ex);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the radio flag without changing it. It returns false when there is no wrapper or
        /// the read throws.
        /// </summary>
        public bool GetWifiActiveRadioStatus()
        {
            try
            {
                if (_engineManagerWrapper != null)
                {
                    bool currentWiFiRadioStatus = _engineManagerWrapper.WiFiRadioIsActive;
                    ZenmeRexLogger.Logger.LogDebug("Current WiFi Radio status from Gemini camera in GeminiToolHelper: " + currentWiFiRadioStatus.ToString());
                    return currentWiFiRadioStatus;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetWifiActiveRadioStatus", ex);
            }

            return false;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Called on each timer tick. It first drops Wi-Fi devices that fail validation, which may
        /// raise OnToolsDisconnect. It then creates a tool for every remaining available device
        /// that has none and announces all of them in one batch. When no devices remain, it clears
        /// the connected tools without raising a disconnect event.
        /// </summary>
        private void GetConnectedTools()
        {
            RefreshWiFiConnectedCameras();

            if (_availableDevices.Count > 0)
            {
                var toolsNewlyConnectedToPc = new List<ITool>();
                var connectedDevicesToPc = new List<ISelmetraDevice>();

                foreach (var availableCamera in _availableDevices)
                {
                    // A tool whose Device is not an ISelmetraDevice would throw here, because the
                    // cast result is dereferenced without a null check.
                    if (_connectedTools.Exists(x => (x.Device as ISelmetraDevice).SerialNumber.Equals(availableCamera.SerialNumber)))
                        continue;

                    // Matching against existing tools is by serial number here, whereas the
                    // scanner handlers match devices by DeviceId.
                    var connectedCamera = CreateTool(availableCamera);
                    toolsNewlyConnectedToPc.Add(connectedCamera);
                    connectedDevicesToPc.Add(availableCamera);
                    // A new tool re-enables UpdateFirmware, whose guard would otherwise stay set.
                    _isFirmwareUpdateInProgress = false;

                    // Runs without being awaited, so the flag may change after this method has
                    // returned.
                    Task.Run(() =>
                    {
                        if (connectedCamera.Channel != CommunicationChannel.USB)
                            IsFirmwareUpdateAvailable = false;
                    });
                }

                // The tools go into _connectedTools before the firmware lookup and the event, so
                // subscribers already see IsConnected as true.
                if (toolsNewlyConnectedToPc.Any())
                {
                    _connectedTools.AddRange(toolsNewlyConnectedToPc);
                    RetriveCameraFirmwareVersion(toolsNewlyConnectedToPc, connectedDevicesToPc);
                    OnToolsConnect?.Invoke(toolsNewlyConnectedToPc, connectedDevicesToPc);
                }
            }
            else
            {
                // Nothing is announced when the list is cleared here.
                _connectedTools.Clear();
            }
        }

        /// <summary>
        /// Uses the device's Name, falling back to Model when Name is null. It maps the connection
        /// type to a channel and passes an empty string as the last argument.
        /// </summary>
        private ZenmeRex.Services.Tools.Default.Tool CreateTool(ISelmetraDevice availableCamera)
        {
            return new ZenmeRex.Services.Tools.Default.Tool(_toolType, availableCamera.Name ?? availableCamera.Model, availableCamera.SerialNumber,
                availableCamera, GetCommunicationChannel(availableCamera.ConnectionType), availableCamera.WifiSsid,
                availableCamera.Model, availableCamera.FirmwareVersion, "");
        }

        /// <summary>
        /// Pairs each device with the new tool that has the same serial number and copies over the
        /// device's cached firmware version. No version is read from the device itself. An
        /// exception stops the loop, so later devices keep their earlier versions.
        /// </summary>
        private void RetriveCameraFirmwareVersion(List<ITool> newTools, List<ISelmetraDevice> selmetraDevices)
        {
            try
            {
                foreach (var device in selmetraDevices)
                {
                    if (!newTools.Exists(x => x.SerialNumber.Equals(device.SerialNumber)))
                        continue;

                    var tool = newTools.FirstOrDefault(y => y.SerialNumber.Equals(device.SerialNumber));
                    if (tool == null)
                        continue;

                    // Uses only the device's cached FirmwareVersion, unlike
                    // GetDeviceFirmwareVersionAsync, which can also read CameraVersion.
                    string firmwareVersion = GetDeviceFirmwareVersion(device);
                    if (!string.IsNullOrEmpty(firmwareVersion))
                    {
                        tool.FirmwareVersion = firmwareVersion;
                        ZenmeRexLogger.Logger.LogDebug("Gemini device " + device.SerialNumber + " firmware version: " + firmwareVersion);
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Tool Connection Lost in the middle of retrieving firmware version", ex);
            }
        }

        /// <summary>
        /// Returns the device's cached firmware version, or an empty string when the device is null
        /// or has none.
        /// </summary>
        private string GetDeviceFirmwareVersion(ISelmetraDevice device)
        {
            try
            {
                if (device != null && !string.IsNullOrEmpty(device.FirmwareVersion))
                {
                    ZenmeRexLogger.Logger.LogDebug("Retrieved firmware version for device " + device.SerialNumber + ": " + device.FirmwareVersion);
                    return device.FirmwareVersion;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetDeviceFirmwareVersion for " + device?.SerialNumber, ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Prefers the cached FirmwareVersion. Otherwise it reads CameraVersion on a thread-pool
        /// thread and formats its SOC version. Every failure path returns an empty string.
        /// </summary>
        private async Task<string> GetDeviceFirmwareVersionAsync(ISelmetraDevice device)
        {
            try
            {
                if (device == null)
                    return string.Empty;

                if (!string.IsNullOrEmpty(device.FirmwareVersion))
                    return device.FirmwareVersion;

                return await Task.Run(() =>
                {
                    try
                    {
                        var cameraVersion = device.CameraVersion;
                        if (cameraVersion?.SOCVersion != null)
                            return GetVersionString(cameraVersion.SOCVersion);
                    }
                    catch (Exception ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Failed to get CameraVersion for " + device.SerialNumber, ex);
                    }
                    return string.Empty;
                });
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetDeviceFirmwareVersionAsync for " + device?.SerialNumber, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Formats the version as v&lt;Major&gt;.&lt;Mid&gt;.&lt;Minor&gt;; for example Major 2,
        /// Mid 5, Minor 13 gives "v2.5.13". A null input gives an empty string.
        /// </summary>
        private string GetVersionString(BriviFen.Models.Default.VersionInfo versionInfo)
        {
            if (versionInfo == null)
                return "";

            return "v" + versionInfo.Major.ToString() + "." + versionInfo.Mid.ToString() + "." + versionInfo.Minor.ToString();
        }

        /// <summary>
        /// Detaches the timer handler before disposing the timer, and the scanner handlers before
        /// disposing the scanner. Available devices are disposed and then removed; USB devices are
        /// only removed from their list. When the second constructor was used, this empties the
        /// caller's list too.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timerWrapper.TimerElapsed -= TimerWrapper_TimerElapsed;
                _timerWrapper.Dispose();
                _selmetraDeviceScanner.OnDeviceConnected -= SelmetraDeviceScanner_OnDeviceConnected;
                _selmetraDeviceScanner.OnDeviceDisConnected -= SelmetraDeviceScanner_OnDeviceDisConnected;
                if (_selmetraDeviceScanner is IDisposable)
                    (_selmetraDeviceScanner as IDisposable).Dispose();
                _availableDevices.ForEach(x => x.Dispose());
                _availableDevices.Clear();
                _usbConnectedDevices.Clear();
                _engineManagerWrapper?.Dispose();
            }
        }


        /// <summary>
        /// Handles only GEMINI devices and deduplicates by DeviceId. A new Wi-Fi device becomes an
        /// available device and a tool, and its PIN is requested through _toolType, which must be a
        /// GeminiToolType or the cast throws. A new USB device goes only into the USB list. Only
        /// the Wi-Fi tools are announced, together in one batch.
        /// </summary>
        private void SelmetraDeviceScanner_OnDeviceConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            if (e == null)
                return;

            var toolsNewlyConnectedToPc = new List<ITool>();
            var connectedDevicesToPc = new List<ISelmetraDevice>();

            foreach (var device in e)
            {
                // Handle WiFi connected devices
                if (device.Type.Equals(DeviceType.GEMINI) && !_availableDevices.Exists(x => x.DeviceId.Equals(device.DeviceId)) && device.ConnectionType == ConnectionType.WIFI)
                {
                    _availableDevices.Add(device);

                    // The tool is created at once, unlike a timer scan, which would also create
                    // tools for devices already in the list.
                    var tool = CreateTool(device);
                    toolsNewlyConnectedToPc.Add(tool);
                    connectedDevicesToPc.Add(device);

                    ((GeminiToolType)_toolType).GetPinForConnectedDevice(new SsdpDevice() { Location = ClassGetIPCS.GeminiCameraAddress, CameraSerial = device.SerialNumber });
                    ZenmeRexLogger.Logger.LogDebug("Gemini WiFi device connected: " + device.SerialNumber);
                }
                // Handle USB connected devices tracked by WiFi scanner for file access
                else if (device.Type.Equals(DeviceType.GEMINI) && !UsbConnectedDevices.Exists(x => x.DeviceId.Equals(device.DeviceId)) && device.ConnectionType == ConnectionType.USB)
                {
                    // Track USB device connections via Wifi scanner for file access operations
                    _usbConnectedDevices.Add(device);
                    ZenmeRexLogger.Logger.LogDebug("Gemini USB device connected via Wifi SDK: " + device.SerialNumber);
                }
            }

            // Only notify tools connected via WiFi since USB tools are handled by GeminiToolType
            if (toolsNewlyConnectedToPc.Any())
            {
                _connectedTools.AddRange(toolsNewlyConnectedToPc);
                RetriveCameraFirmwareVersion(toolsNewlyConnectedToPc, connectedDevicesToPc);
                OnToolsConnect?.Invoke(toolsNewlyConnectedToPc, connectedDevicesToPc);
            }
        }

        /// <summary>
        /// For each reported device, removes it from the USB list if present. If it is also an
        /// available device, the handler removes its tool by DeviceId and the device itself. The
        /// finally block runs on every path, including continue, so each reported device's serial
        /// number ends up in the list and OnToolsDisconnect fires whenever e is not empty.
        /// </summary>
        private void SelmetraDeviceScanner_OnDeviceDisConnected(object sender, IEnumerable<ISelmetraDevice> e)
        {
            if (e == null)
                return;

            var toolsDisConnectedFromPc = new List<string>();
            foreach (var device in e)
            {
                try
                {
                    // Handle USB disconnections
                    var usbDevice = _usbConnectedDevices.FirstOrDefault(x => x.DeviceId.Equals(device.DeviceId));
                    if (usbDevice != null)
                    {
                        _usbConnectedDevices.Remove(usbDevice);
                        ZenmeRexLogger.Logger.LogDebug("Gemini USB device disconnected: " + device.SerialNumber);
                    }
                    
                    var matchedDevice = _availableDevices.FirstOrDefault(x => x.DeviceId.Equals(device.DeviceId));
                    if (matchedDevice == null)
                    {
                        continue;
                    }

                    // Matching is by DeviceId, so a tool is removed even when its serial number
                    // differs from the one reported.
                    var matchedToolIndex = _connectedTools.FindIndex(x => (x.Device as ISelmetraDevice).DeviceId.Equals(matchedDevice.DeviceId));
                    if (matchedToolIndex >= 0)
                        _connectedTools.RemoveAt(matchedToolIndex);
                    _availableDevices.Remove(matchedDevice);
                    toolsDisConnectedFromPc.Add(device.SerialNumber);

                    ZenmeRexLogger.Logger.LogDebug("Gemini WiFi device disconnected: " + device.SerialNumber);

                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SelmetraDeviceScanner_OnDeviceDisConnected", ex);
                }
                finally
                {
                    // Removes the reported instance as well, in case it is a different object from
                    // matchedDevice.
                    _availableDevices.Remove(device);
                    toolsDisConnectedFromPc.Add(device.SerialNumber);
                }
            }

            if (toolsDisConnectedFromPc.Any())
                OnToolsDisconnect?.Invoke(toolsDisConnectedFromPc);
        }

        /// <summary>
        /// WIFI maps to the Wi-Fi access point channel; USB and any other value map to USB.
        /// </summary>
        private CommunicationChannel GetCommunicationChannel(BriviFen.Models.ConnectionType commChannel)
        {
            switch (commChannel)
            {
                case BriviFen.Models.ConnectionType.USB:
                    return CommunicationChannel.USB;
                case BriviFen.Models.ConnectionType.WIFI:
                    return CommunicationChannel.WiFi_AccessPoint;
                default:
                    return CommunicationChannel.USB;
            }
        }

        /// <summary>
        /// Downloads the whole response into memory in one blocking call. It returns null when the
        /// download fails, and the client is disposed on both paths.
        /// </summary>
        private static byte[] GetDataFileFromServer(string address)
        {
            ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: Begin GetDataFileFromServer");

            byte[] binaryData = null;
            var clientWebService = new WebClient();
            try
            {
                binaryData = clientWebService.DownloadData(new Uri(address));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetDataFileFromServer", ex);
            }
            finally
            {
                clientWebService.Dispose();
                clientWebService = null;
            }

            ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: End GetDataFileFromServer");

            return binaryData;
        }

        /// <summary>
        /// Builds the metadata location from the first line of the location file and the camera's
        /// letter, fetches the available version, and compares it with the camera's SOC version. It
        /// returns false whenever the engine, version, location file, first line or URL is missing,
        /// or when any step throws. A positive result from VersionInfo.Compare is taken as an
        /// update being available.
        /// </summary>
        private bool CheckIfUpdateAvailable()
        {
            ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: Begin CheckIfUpdateAvailable");

            _availableFirmwareVersion = null;
            bool updateAvailable = false;

            if (_engineManagerWrapper?.Engine == null)
                return updateAvailable;

            try
            {
                CameraVersionInfo cameraVersionInfo = _engineManagerWrapper.Engine.GetCameraVersion(null);

                if (cameraVersionInfo == null || cameraVersionInfo.SOCVersion == null)
                    return updateAvailable;

                _cameraFirmwareVersion = cameraVersionInfo.SOCVersion.ToString();

                if (!_fileUtilInstance.FileExists(_firmwareLocation))
                    return updateAvailable;

                _geminiUpdateLocations = _fileUtilInstance.FileReadAllLines(_firmwareLocation);

                // A location file that exists but is empty, or whose first line is empty, ends the
                // check here.
                if (_geminiUpdateLocations == null || _geminiUpdateLocations.Length == 0 || string.IsNullOrEmpty(_geminiUpdateLocations[0]))
                    return updateAvailable;

                string srcPath = _geminiUpdateLocations[0];
                string srcURL = DetermineFirmwareURL(srcPath);

                if (string.IsNullOrEmpty(srcURL))
                    return false;

                ZenmeRexLogger.Logger.LogDebug("srcURL: " + srcURL);

                // Fetch the version information from metadata
                _availableFirmwareVersion = GetVersionFromServer(srcURL);
                
                if (_availableFirmwareVersion != null)
                {
                    updateAvailable = (VersionInfo.Compare(cameraVersionInfo.SOCVersion, _availableFirmwareVersion) > 0);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CheckIfUpdateAvailable", e);
            }

            ZenmeRexLogger.Logger.LogDebug("GeminiToolHelper: End CheckIfUpdateAvailable");
            return updateAvailable;
        }

        /// <summary>
        /// Joins the base location with the metadata file name chosen by the same first-letter rule
        /// as DetermineFirmwareBinaryFilename. It returns null without an engine or camera info,
        /// and throws for an empty engine serial number, which CheckIfUpdateAvailable catches.
        /// </summary>
        private string DetermineFirmwareURL(string srcPath)
        {
            if (_engineManagerWrapper?.Engine == null)
                return null;

            JsonCameraInfo_Rev3 cameraInfo = _engineManagerWrapper.Engine.GetCameraInfo_Rev3();

            if (cameraInfo == null)
                return null;

            string engineSerialNumber = cameraInfo.engine_serial_number;
            string letterInEngineSerialNumber = engineSerialNumber.Substring(0, 1).ToUpper();

            switch (letterInEngineSerialNumber)
            {
                case "G":
                    return Path.Combine(srcPath, _firmwareVersionFilename);
                case "O":
                    return Path.Combine(srcPath, _orionFirmwareVersionFilename);
                case "A":
                    return Path.Combine(srcPath, _auroraFirmwareVersionFilename);
                default:
                    return Path.Combine(srcPath, _firmwareVersionFilename);
            }
        }

        /// <summary>
        /// Reads the version XML straight from the address with DTD processing prohibited. It
        /// expects a Product root with a Version element whose major, middle and minor children
        /// appear in that order. Any parse or network error yields 0.0.0 instead of null.
        /// </summary>
        private static VersionInfo GetVersionFromServer(string address)
        {
            try
            {
                XmlTextReader reader = new XmlTextReader(address);

                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                reader.MoveToContent();
                reader.ReadStartElement("Product");
                reader.ReadStartElement("Version");

                short major = short.Parse(reader.ReadElementString("major"));
                short middle = short.Parse(reader.ReadElementString("middle"));
                short minor = short.Parse(reader.ReadElementString("minor"));

                // Major and middle are parsed as short and cast to byte, which in the default
                // unchecked context keeps only the low 8 bits; for example 300 becomes 44.
                var versionInfo = VersionInfo.New((byte)major, (byte)middle, minor);

                reader.Close();

                return versionInfo;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetVersionFromServer", ex);
                return VersionInfo.New(0, 0, 0);
            }
        }

        private static readonly string SerialSeparator = "-";

        /// <summary>
        /// Returns early when the scanner is missing or not started. Otherwise it validates every
        /// tracked Wi-Fi device and removes the tool and device of each one that fails or throws.
        /// All removed serial numbers are announced in one OnToolsDisconnect call.
        /// </summary>
        private void RefreshWiFiConnectedCameras()
        {
            // Check if scanner is valid for WiFi scanning operations
            if (_selmetraDeviceScanner == null || !_selmetraDeviceScanner.IsStarted)
            {
                ZenmeRexLogger.Logger.LogDebug("WiFi scanner not available or not started");
                return;
            }

            // Get only WiFi connected devices that we are tracking
            var wifiDevices = _availableDevices.Where(x => x.ConnectionType == ConnectionType.WIFI).ToList();
            
            if (!wifiDevices.Any())
            {
                ZenmeRexLogger.Logger.LogDebug("No WiFi devices currently tracked");
                return;
            }

            ZenmeRexLogger.Logger.LogDebug(string.Format("Validating {0} WiFi device(s)", wifiDevices.Count));

            var devicesToRemove = new List<string>();

            foreach (var device in wifiDevices)
            {
                try
                {
                    // Validate if the WiFi device is still accessible
                    bool isDeviceValid = ValidateWiFiDevice(device);
                    
                    if (!isDeviceValid)
                    {
                        ZenmeRexLogger.Logger.LogDebug("WiFi device no longer accessible: " + device.SerialNumber);
                        
                        // Remove from connected tools
                        var toolIndex = _connectedTools.FindIndex(x => (x.Device as ISelmetraDevice)?.DeviceId.Equals(device.DeviceId) == true);
                        if (toolIndex >= 0)
                            _connectedTools.RemoveAt(toolIndex);
                        
                        _availableDevices.Remove(device);
                        devicesToRemove.Add(device.SerialNumber);
                    }
                    else
                    {
                        ZenmeRexLogger.Logger.LogDebug("WiFi device validated: " + device.SerialNumber);
                    }
                }
                catch (Exception ex)
                {
                    // A device whose validation throws is treated as gone and removed just like
                    // one that fails.
                    ZenmeRexLogger.Logger.LogException("Error validating WiFi device: " + device.SerialNumber, ex);
                    
                    // If there's an error checking the device, assume it's no longer valid
                    var toolIndex = _connectedTools.FindIndex(x => (x.Device as ISelmetraDevice)?.DeviceId.Equals(device.DeviceId) == true);
                    if (toolIndex >= 0)
                        _connectedTools.RemoveAt(toolIndex);
                    
                    _availableDevices.Remove(device);
                    devicesToRemove.Add(device.SerialNumber);
                }
            }

            // Notify about device disconnections if any were found
            if (devicesToRemove.Any())
            {
                ZenmeRexLogger.Logger.LogDebug(string.Format("Cleaned up {0} stale WiFi device(s)", devicesToRemove.Count));

                OnToolsDisconnect?.Invoke(devicesToRemove);
            }
        }

        /// <summary>
        /// Checks only the device's own properties: a non-empty DeviceId and a Wi-Fi connection
        /// type. It does not contact the camera, so within RefreshWiFiConnectedCameras, which
        /// passes only Wi-Fi devices, the DeviceId check decides the result.
        /// </summary>
        private bool ValidateWiFiDevice(ISelmetraDevice device)
        {
            try
            {
                if (device == null || string.IsNullOrEmpty(device.DeviceId))
                    return false;

                return device.ConnectionType == ConnectionType.WIFI;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ValidateWiFiDevice failed for " + device?.SerialNumber, ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the engine's SOC version as a string, or an empty string when there is no engine
        /// or version or when the call throws.
        /// </summary>
        private string GetCameraFirmwareVersion()
        {
            try
            {
                if (_engineManagerWrapper?.Engine == null)
                    return string.Empty;

                CameraVersionInfo cameraVersionInfo = _engineManagerWrapper.Engine.GetCameraVersion(null);
                return cameraVersionInfo?.SOCVersion?.ToString() ?? string.Empty;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetCameraFirmwareVersion", ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns the upper-cased text before the first '-', or the whole serial upper-cased when
        /// it has no '-'. For example, "ab12-345" gives "AB12", and an empty or null serial gives
        /// an empty string.
        /// </summary>
        private string GetModel(string serialNumber)
        {
            ZenmeRexLogger.Logger.LogDebug("Serial number for connected Gemini camera: " + serialNumber);

            if (string.IsNullOrEmpty(serialNumber))
                return string.Empty;

            var splitValues = serialNumber.Split(new[] { '-' });
            if (splitValues.Length > 0)
                return splitValues[0].ToUpper();

            return serialNumber.Substring(0, Math.Min(6, serialNumber.Length)).ToUpper();
        }

        private void TimerWrapper_TimerElapsed()
        {
            // The flag skips overlapping ticks. It is read and written under a lock, and it is
            // cleared even when GetConnectedTools throws, so later ticks still scan.
            lock (_deviceScanLock)
            {
                if (_isDeviceScanInProgress)
                    return;

                _isDeviceScanInProgress = true;
            }
            // GetConnectedTools runs outside the lock, so a slow scan does not hold the lock;
            // overlapping ticks only take it briefly to see the flag and return.
            try
            {
                GetConnectedTools();
            }
            finally
            {
                lock (_deviceScanLock)
                {
                    _isDeviceScanInProgress = false;
                }
            }
        }
        #endregion Private Methods
    }
}
