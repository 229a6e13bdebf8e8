/*
 * Backs the tools tab. It resolves its services from the Catel service locator, subscribes to the
 * tool manager's connect, disconnect and firmware events, and runs every handler on the UI thread,
 * where it keeps the Tools collection of ToolViewModel items. On connect, USB and Ethernet tools
 * are built first. Then the currently connected Wi-Fi device is matched to a tool and inserted at
 * the top. Each new tool may start a firmware update and a PIN dialog; the dialog first tries a
 * saved PIN and waits for coachmarks to close. When that dialog closes with suppression,
 * SuppressToolAdd makes the add paths remove the tool they just inserted. Coachmark flags and
 * static EndTour events coordinate the download coachmark with other tabs, and disposal
 * unsubscribes from the tool manager and disposes every tool.
 */
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using DevExpress.Data.Extensions;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using BriviFen.Models;
using BriviFen.Models.Response;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ToolsTabViewModel : ZenmeRexViewModelBase
    {
        #region Constants

        /// <summary>
        /// _analyticsService sends the events, while _mixPanelService only supplies the property
        /// dictionaries that LogTrack merges into them.
        /// </summary>
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IUIVisualizerService _uiVisualizerService;

        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;

        private readonly FastObservableCollection<string> _lstAvailableTools = new();

        private const int WAIT_TIMEOUT = 1000;
        /// <summary>
        /// Matched as a substring of the channel enum's name in UpdateUSBConnectedCamerasOnUI, so
        /// any channel whose name contains it counts as USB.
        /// </summary>
        private const string USB = "USB";
        #endregion Constants

        /// <summary>
        /// Raised by CoachMarkEndExecute with null event args; this instance listens to the
        /// same-named static events of the measurements and reports tabs instead.
        /// </summary>
        public static event EventHandler EndTour;

        private readonly IImportService _importService;
        private readonly IWirelessConnectionManager _wirelessManager;
        private readonly IToolManager _toolManager;
        private IApplicationAuthenticationProvider _authProvider;
        private readonly IUserSettingsManager _userSettingsManager;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        /// <summary>
        /// Loaded once in the constructor for the signed-in user; UpdateTools_OnWifiConnection
        /// appends newly learned Wi-Fi tools here as well as to the tool manager, so later lookups
        /// see them without a reload.
        /// </summary>
        private readonly IList<IKnownTool> _knownTools;
        private bool _isVisible;
        private bool _isSelected;
        private bool _showHelpContent = true;

        private bool _showToolsDownloadCoachMark;
        private readonly IFeatureToggleService _featureToggleService;

        /// <summary>
        /// Once true, ShowCoachmark can no longer show the download coachmark for this instance; it
        /// is set when this tab's coachmark closes or when another tab ends its tour.
        /// </summary>
        private bool _isCoachMarkShownAlready;
        private bool _showCoachmarks;

        private IMeasurementService _measurementService;
        private FastObservableCollection<ToolViewModel> _toolsCollection;
        /// <summary>
        /// Stamped when the activity coachmarks become visible; GetCoachmarkTimeSpanAndLogTrack
        /// subtracts it from the current time to report how long they stayed open.
        /// </summary>
        private DateTime _coachmarkDateTime;
        private TimeSpan _timeSpan;
        /// <summary>
        /// Reset to false at the start of each connect and disconnect event and before each USB
        /// item's PIN check, and set to true only by the PIN dialog's RequestClose handler; the add
        /// paths read it right after the PIN step and remove the tool when it is true.
        /// </summary>
        public bool SuppressToolAdd { get; set; }
        private IMembershipService _membershipService;
        /// <summary>
        /// Holds whatever device list the latest connect event passed, including the default null;
        /// the PIN, authentication and lock-status lookups search it by serial number.
        /// </summary>
        private IList<ISelmetraDevice> _devices;
        private bool _pinDialogShown;
        /// <summary>
        /// Static, so the count is shared by every instance; it goes up each time the activity
        /// coachmarks are shown and is sent with the coachmark analytics event.
        /// </summary>
        public static int DownloadFromToolCoachmarkDisplayCount;
        /// <summary>
        /// Passes null to the base class and resolves every service from the locator, so all of
        /// them must be registered before construction; the signed-in user must also exist, because
        /// the known tools are loaded for that user here.
        /// </summary>
        public ToolsTabViewModel() : base(null)
        {
            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();
            _importService = CatelServiceLocator.ResolveType<IImportService>();
            _wirelessManager = CatelServiceLocator.ResolveType<IWirelessConnectionManager>();
            _toolManager = CatelServiceLocator.ResolveType<IToolManager>();
            _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _userSettingsManager = CatelServiceLocator.ResolveType<IUserSettingsManager>();
            _mixPanelService = CatelServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
            _measurementService = CatelServiceLocator.ResolveType<IMeasurementService>();
            _membershipService = CatelServiceLocator.ResolveType<IMembershipService>();

            // Look for tools
            _toolManager.OnToolsConnect += ToolManager_OnToolsConnect;
            // These three subscriptions are removed again in OnDispose.
            _toolManager.OnToolsDisconnect += ToolManager_OnToolsDisconnect;
            _toolManager.OnFirmwareAvailable += ToolManager_OnFirmwareAvailable;
            _knownTools = _toolManager.GetKnownTools(_authProvider.CurrentUser.UserId).ToList();

            Tools = new FastObservableCollection<ToolViewModel>();
            _analyticsService = CatelServiceLocator.ResolveType<IMixPanelAnalytics>();
            // Goes through the property setter, so the stored last tab and the static launch flag
            // are updated during construction too.
            IsSelected = _userSettingsManager.UserLastTab == AppTab.Tools;
            ShowHelp = new RelayCommand(param => OnShowHelpExecuted());
            // CanExecute blocks disconnecting while an import is downloading; OnDisconnectExecute
            // checks again because the command state may be stale when it runs.
            Disconnect = new Command<IToolViewModel>(OnDisconnectExecute, x => !_importService.IsDownloading);
            // With three tools, MoveUp is disabled for index 0 and MoveDown for index 2; the move
            // handlers raise CanExecuteChanged because every move changes which items sit at the
            // ends.
            MoveUp = new Command<ToolViewModel>(OnMoveUpExecute, x => Tools.IndexOf(x) > 0);
            MoveDown = new Command<ToolViewModel>(OnMoveDownExecute, x => Tools.IndexOf(x) < (Tools.Count - 1));

            CoachMarkOkCommand = new RelayCommand(x => CoachMarkOkExecute());
            CoachMarkEndCommand = new RelayCommand(x => CoachMarkEndExecute());
            _featureToggleService = CatelServiceLocator.ResolveType<IFeatureToggleService>();

            ToolsDownloadCoachMark = new ToolsDownloadCoachMarkViewModel();
            // Subscribing to static events keeps this instance reachable from the other tabs until
            // OnEndTourClickOfAnyCoachmark unsubscribes it.
            MeasurementsTabViewModel.EndTour += OnEndTourClickOfAnyCoachmark;
            ReportsTabViewModel.EndTour += OnEndTourClickOfAnyCoachmark;
            // Every tool manager callback below uses this singleton to get onto the UI thread
            // before touching Tools.
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
        }

        public static void IncrementCoachmarkDisplayCount()
        {
            DownloadFromToolCoachmarkDisplayCount++;
        }

        #region Bindable Properties

        /// <summary>
        /// The setter stores the value, saves the tab as the last used one only when it is true,
        /// raises the change, and then copies the value into the static launch flag; setting false
        /// leaves the stored last tab unchanged.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                ReportView();
                RaisePropertyChanged("IsSelected");
                SetToolsTabSelectInfo(value);
            }
        }

        /// <summary>
        /// Each reported serial number is matched against Tools. A match is disposed, removed, and
        /// shown to the user as a connection-lost error, one message per tool, while serial numbers
        /// not in the list are ignored.
        /// </summary>
        private void ToolManager_OnToolsDisconnect(IEnumerable<string> e)
        {
            SuppressToolAdd = false;
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                foreach (var serialNumber in e)
                {
                    // Remove tool view model and remove tool on  disconnect
                    var toolVM = Tools.FirstOrDefault(x => x.Tool.SerialNumber.Equals(serialNumber));
                    if (toolVM != null)
                    {
                        toolVM.Dispose();
                        Tools.Remove(toolVM);
                        CatelServiceLocator.ResolveType<IApplicationMessageService>().Show(LanguageLookup.GetString("CONNECTION_LOST_PLEASE_RE_TRY_TO_CONNECT_THE_DEVICE"), LanguageLookup.GetString("STR_ERROR"));
                        ZenmeRexLogger.Logger.LogDebug($"Tool {toolVM?.Tool?.Model} disconnected.");
                    }
                }
            });
        }

        /// <summary>
        /// Both connect paths receive the same list: the USB path skips channels other than USB and
        /// Ethernet, and the Wi-Fi path only looks at the device the wireless manager reports as
        /// currently connected. An empty list does nothing, so _devices keeps its previous value.
        /// </summary>
        private void ToolManager_OnToolsConnect(IList<ITool> e, IList<ISelmetraDevice> devices = default)
        {
            SuppressToolAdd = false;
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                // USB/Ethernet handling runs first and refreshes _devices, which the Wi‑Fi
                // path sets again afterwards.
                if (e.Any())
                {

                    UpdateUSBConnectedCamerasOnUI(e, devices);
                    DisplayWifiConnectedCamera(e, devices);
                }
            });
        }


        /// <summary>
        /// Only flags the matching tool view model so that it offers an update; no update is
        /// started here, and serial numbers not in Tools are ignored.
        /// </summary>
        private void ToolManager_OnFirmwareAvailable(string serialNumber)
        {
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                // Get the tool
                var toolVM = Tools.FirstOrDefault(x => x.Tool.SerialNumber.Equals(serialNumber));

                // Get the tool and update that it has a firmware update available
                if (toolVM != null)
                {
                    toolVM.EnableFirmwareUpdate = true;
                }
            });
        }
        // Determine whether the coachmark needs to be shown
        private void ShowCoachmark()
        {
            // All three conditions must hold: not shown yet in this instance, the named feature
            // toggle not set, and at least one tool present; for example, after any coachmark
            // close the result is false no matter how many tools connect.
            ShowToolsDownloadCoachMark = !_isCoachMarkShownAlready && !_featureToggleService.IsFeatureToBeToggled("New User Onboarding") && Tools.Any();

            // Passing the same value means the activity coachmarks can only appear together with
            // the download coachmark.
            SetActivityTrackerVisibility(ShowToolsDownloadCoachMark);
        }

        // Handling the coachmark calculation for the activity tracker scenarios
        private void SetActivityTrackerVisibility(bool showTracker)
        {
            // Shows the activity coachmarks only if the main view model's static flag is on,
            // showing was requested, tools exist, and the stored coachmark details do not mark the
            // download action as performed; a missing key leaves actionPerformed false, so the
            // coachmarks show. When the action is already recorded, ShowCoachmarks keeps its
            // previous value.
            if (MainViewModel.ShowActivityTracker && showTracker && Tools.Any())
            {
                var showActivityCoachmarksDictionary = _measurementService.GetCoachmarkDetails(_authProvider.CurrentUser.UserId);
                showActivityCoachmarksDictionary.TryGetValue(Coachmarks.DOWNLOAD_MEASUREMENT_ACTION_PERFORMED, out var actionPerformed);
                if (!actionPerformed)
                {
                    ShowCoachmarks = true;
                    _coachmarkDateTime = DateTime.Now;
                    // Each display raises the shared static count that is reported with the
                    // analytics event.
                    IncrementCoachmarkDisplayCount(); //Increment to reflect the display of coachmarks
                }
            }
            // Hide regardless of anything else
            else
            {
                ShowCoachmarks = false;
            }
        }

        // End tour gets fired by click on next/skip or clicks of controls like 'X','ok' or 'next' on any visible coachmark control
        private void OnEndTourClickOfAnyCoachmark(object sender, EventArgs e)
        {
            ShowCoachmarks = false;
            _isCoachMarkShownAlready = true;
            MeasurementsTabViewModel.EndTour -= OnEndTourClickOfAnyCoachmark;
            ReportsTabViewModel.EndTour -= OnEndTourClickOfAnyCoachmark;
        }

        private void GetCoachmarkTimeSpanAndLogTrack()
        {
            // The duration runs from the moment SetActivityTrackerVisibility last showed the
            // coachmarks; the log call returns a task that is not awaited here.
            _timeSpan = DateTime.Now - _coachmarkDateTime;
            var logTrackToolsDownloadCoachmark = ToolsDownloadCoachMark.GetLogTrack(LanguageLookup.GetString("DOWNLOAD_COACHMARK_TITLE"), _timeSpan, DownloadFromToolCoachmarkDisplayCount);
            _analyticsService.LogAsync(LogTypes.COACHMARK, logTrackToolsDownloadCoachmark);
        }

        #endregion Bindable Properties

        #region Command Handling

        private void OnShowHelpExecuted()
        {
            // With no tools, help is always shown; otherwise the command toggles it, so with two
            // tools and help visible one click hides it.
            ShowHelpContent = (Tools.Count == 0 || !ShowHelpContent);
        }

        /// <summary>
        /// Returns without action while an import is downloading; any exception from the disconnect
        /// is logged and not rethrown, so the command never fails the UI.
        /// </summary>
        private void OnDisconnectExecute(IToolViewModel tool)
        {
            try
            {
                if (_importService.IsDownloading)
                {
                    return;
                }
                UpdateDisconnectedCamerasOnUI_WiFI(tool);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(OnDisconnectExecute), ex);
            }
        }

        /// <summary>
        /// Removes the tool and reinserts it one slot earlier. For example, with [A,B,C] and C at
        /// index 2, removal gives [A,B] and inserting at 1 gives [A,C,B].
        /// </summary>
        private void OnMoveUpExecute(ToolViewModel tool)
        {
            var index = Tools.IndexOf(tool);
            if (index < 1)
                return;
            Tools.Remove(tool);
            Tools.Insert(index - 1, tool);
            RefreshFirst(index);
            MoveUp.RaiseCanExecuteChanged();
            MoveDown.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Removal shifts later items left, so inserting at index + 1 puts the tool just after its
        /// former next neighbour. For example, [A,B,C] with A at index 0 becomes [B,C] and then
        /// [B,A,C].
        /// </summary>
        private void OnMoveDownExecute(ToolViewModel tool)
        {
            var index = Tools.IndexOf(tool);
            if (index > (Tools.Count - 1))
                return;
            Tools.Remove(tool);
            Tools.Insert(index + 1, tool);
            RefreshFirst(index);
            MoveUp.RaiseCanExecuteChanged();
            MoveDown.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// When the moved tool started at index 0 or 1, the first two items are removed and
        /// reinserted at their own positions. The order stays the same, but remove and add
        /// notifications are raised for those rows so bound views rebuild them.
        /// </summary>
        private void RefreshFirst(int oldIndex)
        {
            if (oldIndex < 2)
            {
                if (Tools.Count > 1)
                {
                    var first = Tools[0];
                    Tools.RemoveAt(0);
                    Tools.Insert(0, first);
                    var second = Tools[1];
                    Tools.RemoveAt(1);
                    Tools.Insert(1, second);

                }
            }
        }

        #endregion Command Handling

        #region Private Methods

        /// <summary>
        /// When device is connected via wifi , display that device tool in the measurement application
        /// </summary>
        /// <param name="connectedTools"></param>
        /// <param name="devices"></param>
        private void DisplayWifiConnectedCamera(IEnumerable<ITool> connectedTools, IList<ISelmetraDevice> devices = default)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("Start DisplayWifiConnectedCamera");
                // Overwrites the list that UpdateUSBConnectedCamerasOnUI just stored from the same
                // event.
                _devices = devices;
                //to be called to see the devices which are in range.
                var wifiDevicesInRangeIsAvailable = _wirelessManager.GetDevicesInRange();
                var currentConnectedDevice = _wirelessManager.GetCurrentConnectedDevice();
                // With no current wireless connection the Wi-Fi path ends here and only USB or
                // Ethernet tools from this event are shown.
                if (currentConnectedDevice == null) return;

                var knowToolWifi = _knownTools.FirstOrDefault(x => x.WirelessId == currentConnectedDevice.Id && x.Channel == currentConnectedDevice.Channel);
                knowToolWifi = new KnownTool
                {
                    Name = currentConnectedDevice.Id,
                    Channel = currentConnectedDevice.Channel,
                    SerialNumber = null,
                    Model = null,
                    WirelessId = currentConnectedDevice.Id,
                    UserId = _authProvider.CurrentUser.UserId
                };

                // Single throws unless the connected device's ID appears exactly once among the
                // devices in range; the exception reaches the catch below, is logged, and no Wi-Fi
                // tool is added.
                KnownToolViewModel knownToolViewModel = new(new KnownToolModel(wifiDevicesInRangeIsAvailable.Single(s => s.Id == currentConnectedDevice.Id), knowToolWifi));

                if (knownToolViewModel.WirelessDevice == null) return;
                knownToolViewModel.IsConnecting = true;

                if (currentConnectedDevice != null)
                {
                    // Connect is called only when the view model's known-tool wireless ID or
                    // channel differs from the currently connected device's.
                    if (!(knownToolViewModel is { KnownToolModel: { WirelessId: var id, Channel: var channel }, WirelessDevice: var device } && id == currentConnectedDevice.Id && channel == currentConnectedDevice.Channel))
                    {
                        _wirelessManager.Connect(knownToolViewModel.WirelessDevice, true);
                    }
                }

                UpdateTools_OnWifiConnection(knownToolViewModel, connectedTools);
                ZenmeRexLogger.Logger.LogDebug("DisplayWifiConnectedCamera Complete");
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(DisplayWifiConnectedCamera), ex);
            }
        }

        /// <summary>
        /// Builds one device-connected analytics event with the super-set properties, a fixed count
        /// of one tool with unknown first and last tools, tool information for the given name, and
        /// the firmware version. Dictionary.Add throws if an earlier AddRange already supplied one
        /// of these keys.
        /// </summary>
        private void LogTrack(string deviceName, string firmwareVersion)
        {
            var logTrackConnectionEvent = new LogTrack { Event = "Connect Tool" };
            var analyticsPropDictionary = new Dictionary<string, object>();
            analyticsPropDictionary.AddRange(_mixPanelService.GetSuperSetInformation(), true);
            analyticsPropDictionary.Add("# of Connected Tools", 1);
            analyticsPropDictionary.Add("First Connected Tool", "UnKnown");
            analyticsPropDictionary.Add("Last Connected Tool", "UnKnown");
            var propList = new List<Tuple<string, string>>() { new Tuple<string, string>(deviceName, string.Empty) };
            analyticsPropDictionary.AddRange(_mixPanelService.GetToolsInformation(propList), true);
            analyticsPropDictionary.Add("Firmware Version", firmwareVersion);
            logTrackConnectionEvent.Properties = analyticsPropDictionary;
            _analyticsService.LogAsync(LogTypes.DEVICE_CONNECTED, logTrackConnectionEvent);
        }

        /// <summary>
        /// Turns the connected Wi-Fi device into a tool view model. A known tool without a serial
        /// number is first matched by wireless ID and channel, then recorded with its serial number
        /// and model so later matches can use the serial; otherwise the match is by serial number
        /// and channel. The matched tool is then logged, inserted, checked for a PIN, and removed
        /// again if the PIN dialog suppressed it.
        /// </summary>
        private void UpdateTools_OnWifiConnection(KnownToolViewModel WiFiCameraToConnect, IEnumerable<ITool> connectedTools)
        {
            try
            {
                if (!connectedTools.Any()) return;
                ITool correspondingTool;
                if (string.IsNullOrEmpty(WiFiCameraToConnect.KnownToolModel.SerialNumber))
                {
                    // The first connected tool gets the Wi-Fi device's wireless ID before the
                    // match below, so the match can only succeed on that first tool, and only if
                    // its channel also matches.
                    connectedTools.FirstOrDefault().WirelessId= WiFiCameraToConnect.KnownToolModel.WirelessId;
                    correspondingTool = connectedTools.FirstOrDefault(x => x.WirelessId == WiFiCameraToConnect.KnownToolModel.WirelessId && x.Channel == WiFiCameraToConnect.KnownToolModel.Channel);
                    // A channel mismatch ends the method here without recording a known tool.
                    if (correspondingTool == null)
                    {
                        return;
                    }
                    var knowTool = new KnownTool
                    {
                        Name = correspondingTool.Name,
                        Channel = correspondingTool.Channel,
                        SerialNumber = correspondingTool.SerialNumber, 
                        Model = correspondingTool.Model,
                        WirelessId = correspondingTool.WirelessId,
                        UserId = _authProvider.CurrentUser.UserId
                    };
                    // Saved through the tool manager and cached in _knownTools so that this
                    // instance sees it without reloading.
                    _toolManager.AddKnownTool(_authProvider.CurrentUser.UserId, knowTool);
                    _knownTools.Add(knowTool);
                    WiFiCameraToConnect.KnownToolModel.SerialNumber = correspondingTool.SerialNumber;
                    WiFiCameraToConnect.KnownToolModel.Model = correspondingTool.Model;
                }
                else
                {
                    correspondingTool = connectedTools.FirstOrDefault(x => x.SerialNumber == WiFiCameraToConnect.KnownToolModel.SerialNumber && x.Channel == WiFiCameraToConnect.KnownToolModel.Channel);
                }
                // Create the tool view model
                if (correspondingTool != null)
                {
                    var toolVm = CreateToolViewModel(correspondingTool, WiFiCameraToConnect.KnownToolModel, WiFiCameraToConnect.WirelessDevice);
                    LogTrack(correspondingTool.Model, correspondingTool.FirmwareVersion);
                    ZenmeRexLogger.Logger.LogDebug($"Tool {toolVm.Tool?.Model} connected via {toolVm.Tool?.Channel}");
                    ShowWifiConnectedCameras(toolVm);
                    ShowPinDialogIfNeeded(toolVm);
                    // Read right after the PIN step because the dialog's RequestClose handler is
                    // what sets it.
                    if (SuppressToolAdd)
                    {
                        toolVm.Dispose();
                        Tools.Remove(toolVm);
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(UpdateTools_OnWifiConnection), ex);
            }
        }

        /// <summary>
        /// NORMA tools get an acoustic imager view model that receives only the tool, not the known
        /// tool or wireless device. Other tools use the basic constructor when both certificate
        /// delegates are null, and otherwise also receive file and background-worker helpers.
        /// </summary>
        private ToolViewModel CreateToolViewModel(ITool tool, IKnownTool knownTool, IWirelessDevice wirelessDevice)
        {
            if (tool.ConnectedToolType == ConnectedToolType.NORMA)
            {
                return new AcousticImagerToolViewModel(tool);
            }

            return (tool.CheckIfCalibrationCertificateExists == null && tool.DownloadCameraCalibrationCertificate == null) ? new ToolViewModel(tool, knownTool, wirelessDevice)
                : new ToolViewModel(tool, knownTool, wirelessDevice, FileUtilInstance.Instance, new BackgroundWorkerUtil());
        }

        /// <summary>
        /// Method is used to show enter camera pin view model, if any new camera is connected via USB or WiFIKit.
        /// </summary>
        /// <param name="toolVM"></param>
        private void ShowPinDialogIfNeeded(ToolViewModel toolVM)
        {
            // For these tools the PIN step is skipped when the firmware major version is below 7
            // on USB or Wi-Fi, or when a Wi-Fi device type reports no PIN requirement; other
            // channels and device types fall through to the dialog. An empty firmware string does
            // not skip it.
            if (toolVM.IsGeminiTool())
            {
                _pinDialogShown = false;
                if (toolVM.Tool?.Channel == CommunicationChannel.USB)
                {
                    // For example, "v6.3.1" gives 6 and returns, while "7.0" gives 7 and
                    // continues.
                    if (!string.IsNullOrEmpty(toolVM.Tool.FirmwareVersion) && GetMajorVersion(toolVM.Tool.FirmwareVersion) < 7)
                        return;
                }

                else if (toolVM.Tool?.Channel == CommunicationChannel.WiFi_Infrastructure)
                {
                    if (!string.IsNullOrEmpty(toolVM.Tool.FirmwareVersion) && GetMajorVersion(toolVM.Tool.FirmwareVersion) < 7)
                        return;
                    if (toolVM.Tool.Device is ISelmetraDevice)
                    {
                        if (!toolVM.Tool.ToolType.IsPINCodeRequired)
                            return;
                    }

                    else if (toolVM.Tool.Device is OpenAccessWrapper.Gemini.Interface.ISsdpDeviceWrapper)
                    {
                        if (!toolVM.Tool.ToolType.IsPINCodeRequired)
                            return;
                    }
                }
                ShowEnterCameraPinViewModel(toolVM);
            }
            else
            {
                // Old camera
                var device = _devices.OfType<ISelmetraDevice>().FirstOrDefault(x => x.SerialNumber == toolVM.Tool?.SerialNumber && toolVM.Tool.Channel == CommunicationChannel.WiFi_Infrastructure);
                if (!_featureToggleService.IsFeatureToBeToggled("REDForGuideCameras") && device.Protocol == "v2.0.0" && CommonConstants.GUIDE_CAMERAS.Contains(toolVM.Tool.Model)
                    && toolVM.Tool.CheckIfCalibrationCertificateExists == null && toolVM.Tool.DownloadCameraCalibrationCertificate == null)
                {
                    ShowEnterCameraPinViewModel(toolVM);
                }
            }
        }

        /// <summary>
        /// A stored PIN for this serial number and user is tried first, and a 200 status ends the
        /// method with no dialog. Otherwise, if tools are present, a new PIN dialog view model is
        /// built and shown later on the UI thread by ShowEnterCameraPinViewModelAsync.
        /// </summary>
        private void ShowEnterCameraPinViewModel(ToolViewModel toolVM)
        {
            var toolAuthentication = _membershipService.GetToolAuthenticationData(toolVM.Tool.SerialNumber, _authProvider.CurrentUser.UserId);
            IToolAuthentication userAuth;
            AuthenticateResponse authenticateResponse = null;
            if (toolAuthentication.Any())
            {
                userAuth = toolAuthentication.FirstOrDefault(item => item.UserAccountId.Equals(_authProvider.CurrentUser.UserId) && item.SerialNumber.Equals(toolVM.Tool.SerialNumber));
                if (userAuth != null)
                {
                    authenticateResponse = ToolAuthenticate(toolVM.Tool, userAuth.PIN.ToString());
                }
            }
            if (authenticateResponse is null || authenticateResponse.StatusCode != 200)
            {
                if (!Tools.Any())
                {
                    return;
                }
                //Need to create a new instance of EnterCameraPinViewModel because of throwing OperationCanceledException in Enter Camera Pin View in some scenarios
                EnterCameraPinViewModel pinViewModel = new(toolVM, _uiVisualizerService, this, toolVM.Tool, _authProvider);
                // Only ever sets the flag to true; resetting it is left to the connect paths.
                pinViewModel.RequestClose += (_, _) =>
                {
                    if (pinViewModel.SuppressToolAdd)
                    {
                        SuppressToolAdd = true;
                    }
                };
                pinViewModel.ToolsTabViewModel = this;
                var tokenSource = new CancellationTokenSource();
                _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() => ShowEnterCameraPinViewModelAsync(toolVM, pinViewModel, tokenSource.Token));
            }
        }

        /// <summary>
        /// Polls every 500 ms while either coachmark is visible, for at most 60 s, and then shows
        /// the dialog even if a coachmark is still up. For example, a coachmark closed after 1.2 s
        /// ends the loop after three delays, at 1.5 s. The dialog is skipped if the tool has since
        /// left Tools or the dialog was suppressed.
        /// </summary>
        private async Task ShowEnterCameraPinViewModelAsync(ToolViewModel toolVM, EnterCameraPinViewModel pinViewModel, CancellationToken cancellationToken)
        {
            try
            {
                // Wait until coachmarks are done, or until a timeout occurs
                int maxWaitTime = 60000; // Limit the wait time to 60 seconds
                int elapsedTime = 0;
                int checkInterval = 500; // Define how often to check (in ms)

                // Wait while coachmark is showing and elapsed time is under the max wait time
                while ((ShowCoachmarks || ShowToolsDownloadCoachMark) && elapsedTime < maxWaitTime)
                {
                    // Cancellation of the token raises OperationCanceledException, which the
                    // handler below logs at debug level.
                    await Task.Delay(checkInterval, cancellationToken); // Properly await the delay
                    elapsedTime += checkInterval; // Increment elapsed time
                }

                // After coachmarks are hidden, check if the tool is still in the list
                if (Tools.Any(tv => tv?.Tool?.SerialNumber == toolVM.Tool.SerialNumber) && !pinViewModel.SuppressToolAdd)
                {
                    _pinDialogShown = true;
                    _uiVisualizerService.ShowDialog(pinViewModel);
                }
            }
            catch (OperationCanceledException)
            {
                ZenmeRexLogger.Logger.LogDebug("ShowEnterCameraPinViewModelAsync operation was canceled.");
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(ShowEnterCameraPinViewModelAsync), ex);
            }
        }

        /// <summary>
        /// Models outside GUIDE_CAMERAS authenticate through the tool type on USB, or through the
        /// device on Wi-Fi when it is an ISelmetraDevice. Models in GUIDE_CAMERAS are found in
        /// _devices by serial number on any channel. When no path applies the result is null, which
        /// ShowEnterCameraPinViewModel treats like a failed status.
        /// </summary>
        public AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin)
        {
            AuthenticateResponse response = null;
            // Handling for all devives except REDi
            if (!CommonConstants.GUIDE_CAMERAS.Contains(tool.Model))
            {
                if (tool.Channel == CommunicationChannel.USB)
                {
                    response = tool.ToolType.ToolAuthenticate(tool, cameraPin);
                }
                else if (tool.Channel == CommunicationChannel.WiFi_Infrastructure)
                {
                    if (tool.Device is ISelmetraDevice device)
                    {
                        response = Authenticate(device, response, cameraPin);
                    }

                }
            }
            // Explicitly Handling only for REDi
            else if (CommonConstants.GUIDE_CAMERAS.Contains(tool.Model))
            {
                var device = _devices.OfType<ISelmetraDevice>().FirstOrDefault(x => x.SerialNumber == tool?.SerialNumber);
                response = Authenticate(device, response, cameraPin);
            }

            return response;
        }

        /// <summary>
        /// Authenticating the newly connected Device 
        /// </summary>
        /// <param name="currentDevice"></param>
        /// <param name="response"></param>
        /// <param name="cameraPin"></param>
        /// <returns></returns>
        private AuthenticateResponse Authenticate(ISelmetraDevice currentDevice, AuthenticateResponse response, string cameraPin)
        {
            if (currentDevice is not null)
            {
                // Use TaskCompletionSource to receive the callback result
                var tcs = new TaskCompletionSource<AuthenticateResponse>();

                // Start the authentication
                currentDevice.Authenticate(cameraPin, _authProvider.CurrentUser.UserId, (AuthenticateResponse result) =>
                {
                    tcs.SetResult(result); // Set the result when authentication completes
                });

                // Wait for the result with a timeout
                bool isTimeout = tcs.Task.Wait(TimeSpan.FromSeconds(6)); // 6 second timeout

                // If the task completes within the timeout, handle the result
                if (isTimeout)
                {
                    response = tcs.Task.Result; // Get the result

                    if (response is not null)
                    {
                        var result = "Authentication API Response.\n" + $"StatusCode: {response.StatusCode}\n";

                        ZenmeRexLogger.Logger.LogDebug(result);
                    }
                    else
                    {
                        ZenmeRexLogger.Logger.LogDebug("Authentication failed (null response).");
                    }
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("Authentication timed out.");
                }
            }

            return response;
        }
        /// <summary>
        /// Uses the same callback-to-task pattern as Authenticate, but awaits with no timeout, so
        /// it completes only when the device calls back. ConfigureAwait(false) lets the logging
        /// continue off the UI thread, and the result is null when the serial number is not found
        /// in _devices.
        /// </summary>
        public async Task<LockStatusResponse> LockStatus(ITool tool)
        {
            LockStatusResponse response = null;
            var device = _devices.OfType<ISelmetraDevice>().FirstOrDefault(x => x.SerialNumber == tool?.SerialNumber);
            if (device is not null)
            {
                var tcs = new TaskCompletionSource<LockStatusResponse>();

                device.VerifyLockStatus(_authProvider.CurrentUser.UserId, (LockStatusResponse result) =>
                {
                    tcs.SetResult(result);
                });
                response = await tcs.Task.ConfigureAwait(false);
                if (response is not null)
                {
                    var result = "Lock Status Response:\n" + $"StatusCode: {response.StatusCode}\n" + $"Locked: {response.Locked}\n" +
                        $"RetryAfter: {response.RetryAfter}\n" + $"FailedAttempts: {response.FailedAttempts}";

                    ZenmeRexLogger.Logger.LogDebug(result);
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("LockStatus failed.");
                }
            }

            return response;
        }

        private void ShowWifiConnectedCameras(ToolViewModel newToolVm)
        {
            // Inserted first so the newest Wi-Fi tool appears at the top of the list.
            Tools.Insert(0, newToolVm);
            // When suppressed, the first tool on the Wi-Fi infrastructure channel is removed and
            // the method returns before the help, command and firmware updates.
            if (SuppressToolAdd)
            {
                var tool = Tools.FirstOrDefault(x => x.Tool.Channel == CommunicationChannel.WiFi_Infrastructure);
                if (tool != null)
                {
                    Tools.Remove(tool);
                }
                return;
            }
            ShowHelpContent = false;
            // Raised by name; the view uses this name to refresh whatever binds to
            // AvailableDevices.
            this.RaisePropertyChanged("AvailableDevices");
            MoveUp.RaiseCanExecuteChanged();
            MoveDown.RaiseCanExecuteChanged();

            // Update firmware if needed
            if (newToolVm.UpdateFirmwareCommand != null && newToolVm.UpdateFirmwareCommand.CanExecute(newToolVm))
            {
                newToolVm.UpdateFirmwareCommand.Execute(newToolVm);
            }
        }

        /// <summary>
        /// Strips any leading 'v' or 'V', splits on dots and parses the first part. For example,
        /// "V7.2.0" gives 7, while "beta" or an empty string gives 0, so a version that will not
        /// parse counts as older than 7 in ShowPinDialogIfNeeded.
        /// </summary>
        private int GetMajorVersion(string firmwareVersion)
        {
            int majorVersion = 0;
            if (!string.IsNullOrEmpty(firmwareVersion))
            {
                string[] parts = firmwareVersion.TrimStart('v', 'V').Split('.');
                if (parts.Length > 0 && int.TryParse(parts[0], out var major))
                {
                    majorVersion = major;
                }
            }
            return majorVersion;
        }

        /// <summary>
        /// Displays Connected USB camera.
        /// </summary>
        /// <param name="connectedTools"></param>
        /// <param name="devices"></param>
        private void UpdateUSBConnectedCamerasOnUI(IEnumerable<ITool> connectedTools, IList<ISelmetraDevice> devices = default)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("Start UpdateUSBConnectedCamerasOnUI");
                _devices = devices;
                // Collects the newly connected USB/Ethernet tools that
                // will be inserted.
                var newToolViewModels = new List<ToolViewModel>();
                foreach (var newDevice in connectedTools)
                {
                    var knownTool = _knownTools.FirstOrDefault(x => x.SerialNumber == newDevice.SerialNumber && x.Channel == newDevice.Channel);

                    var channel = newDevice.Channel;
                    if (!channel.ToString().Contains(USB) && !channel.ToString().Contains("Ethernet"))
                    {
                        continue;
                    }

                    var toolVm = CreateToolViewModel(newDevice, knownTool, null);
                    newToolViewModels.Add(toolVm);

                    LogTrack(newDevice.Model, newDevice.FirmwareVersion);
                    ZenmeRexLogger.Logger.LogDebug($"Tool {toolVm.Tool?.Model} connected via {toolVm.Tool?.Channel}");
                }

                if (newToolViewModels.Any())
                {
                    ZenmeRexLogger.Logger.LogDebug("UpdateUSBConnectedCamerasOnUI: Adding tool to list");
                    // Inserts the batch at index 0, keeping the event's order ahead of tools
                    // already listed.
                    Tools.InsertItems(newToolViewModels, 0);
                    foreach (var item in newToolViewModels)
                    {
                        // Update the tool if needed
                        if (item.UpdateFirmwareCommand != null && item.UpdateFirmwareCommand.CanExecute(item) && !item.Tool.IsCnxTool)
                        {
                            item.UpdateFirmwareCommand.Execute(item);
                        }
                        // Reset for each item so that one tool's suppression does not remove the
                        // next.
                        SuppressToolAdd = false;
                        if (item.IsGeminiTool() && item.Tool.ToolType.IsPINCodeRequired)
                        {
                            ShowPinDialogIfNeeded(item);
                            //Check for firmware updates when PIN dialog is shown.
                            //No need to check for firmware updates earlier, because it was breaking REDi camera connection.
                            if (_pinDialogShown)
                            {
                                // Runs only when _pinDialogShown has been set by the dialog being
                                // shown for this connection.
                                item.Tool.ToolType.CheckForFirmwareUpdates(item.Tool.Device);
                            }
                        }
                        if (SuppressToolAdd)
                        {
                            item.Dispose();
                            Tools.Remove(item);
                        }

                    }

                    ShowHelpContent = false;
                    // Evaluated after the PIN handling, so the coachmark only appears if tools are
                    // still listed.
                    ShowCoachmark();
                }

                MoveUp.RaiseCanExecuteChanged();
                MoveDown.RaiseCanExecuteChanged();
                ZenmeRexLogger.Logger.LogDebug("UpdateUSBConnectedCamerasOnUI Complete");
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(UpdateUSBConnectedCamerasOnUI), ex);
            }
        }

        /// <summary>
        /// A tool with a wireless device is first marked as disconnecting and handed to the
        /// wireless manager. Then the view model with the same known-tool serial number on the
        /// Wi-Fi infrastructure channel is disposed and removed.
        /// </summary>
        private void UpdateDisconnectedCamerasOnUI_WiFI(IToolViewModel toolToDisconnect)
        {

            if (toolToDisconnect.WirelessDevice != null)
            {
                toolToDisconnect.IsDisconecting = true;
                _wirelessManager.Disconnect(toolToDisconnect.WirelessDevice);
            }
            if (Tools.Any(x => x.KnownTool.SerialNumber == toolToDisconnect.KnownTool.SerialNumber))
            {
                var index = Tools.FindIndex(a => (a.KnownTool.SerialNumber == toolToDisconnect.KnownTool.SerialNumber));
                var toolVm = Tools.FirstOrDefault(a => (a.KnownTool.SerialNumber == toolToDisconnect.KnownTool.SerialNumber && a.Tool.Channel == CommunicationChannel.WiFi_Infrastructure));
                toolVm.Dispose();
                Tools.Remove(toolVm);
                ZenmeRexLogger.Logger.LogDebug($"Tool {toolToDisconnect?.Tool?.Model} disconnected.");
            }

            // Help is hidden while tools remain; an empty list leaves ShowHelpContent as it was.
            if (Tools.Count > 0)
            {
                ShowHelpContent = false;
            }
            MoveUp.RaiseCanExecuteChanged();
            MoveDown.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only a selected tab is saved as the last one, so deselecting never clears the saved
        /// value.
        /// </summary>
        private void ReportView()
        {
            if (_isSelected)
            {
                _userSettingsManager.UserLastTab = AppTab.Tools;
            }
        }

        #endregion Private Methods

        #region Bindable Properties

        /// <summary>
        /// Ordered as the user arranges it with MoveUp and MoveDown; connect paths insert new tools
        /// at index 0.
        /// </summary>
        public FastObservableCollection<ToolViewModel> Tools { get; set; }

        public FastObservableCollection<string> lstAvailableTools
        {
            get { return _lstAvailableTools; }
        }

        /// <summary>
        /// Raises the change on every set, even when the value is unchanged.
        /// </summary>
        public bool ShowHelpContent
        {
            get { return _showHelpContent; }
            set
            {
                _showHelpContent = value;
                RaisePropertyChanged("ShowHelpContent");
            }
        }

        public ICommand ShowHelp { get; set; }

        public Command<IToolViewModel> Disconnect { get; set; }

        public Command<ToolViewModel> MoveUp { get; set; }

        public Command<ToolViewModel> MoveDown { get; set; }

        public bool Isvisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                this.RaisePropertyChanged("Isvisible");
            }
        }

        public ICommand CancelDownload
        {
            get;
        }

        #endregion Bindable Properties

        #region Coachmark

        public ICommand CoachMarkOkCommand { get; }

        public ICommand CoachMarkEndCommand { get; }

        public CoachMarkControlBaseViewModel ToolsDownloadCoachMark { get; }

        /// <summary>
        /// Read by ShowEnterCameraPinViewModelAsync, so while this is true the PIN dialog waits.
        /// </summary>
        public bool ShowToolsDownloadCoachMark
        {
            get => _showToolsDownloadCoachMark;
            set
            {
                _showToolsDownloadCoachMark = value;
                this.RaisePropertyChanged("ShowToolsDownloadCoachMark");
            }
        }

        /// <summary>
        /// Also delays the PIN dialog while true; SetActivityTrackerVisibility, the OK and end-tour
        /// commands, and the other tabs' EndTour events change it.
        /// </summary>
        public bool ShowCoachmarks
        {
            get => _showCoachmarks;
            set
            {
                _showCoachmarks = value;
                this.RaisePropertyChanged("ShowCoachmarks");
            }
        }
        #endregion Coachmark

        /// <summary>
        /// Writes a static field, so with several instances the last IsSelected assignment wins.
        /// </summary>
        private static void SetToolsTabSelectInfo(bool value)
        {
           IsToolsTabSelectedOnLaunch = value;

        }
        public static bool IsToolsTabSelectedOnLaunch;
        /// <summary>
        /// Closes both coachmarks, raises EndTour to the other tabs, records that the activity tour
        /// was skipped, and logs how long the coachmark was open.
        /// </summary>
        private void CoachMarkEndExecute()
        {
            EnableControlsOnClosingCoachmark(invokeEndTourEvent: true);
            UpdateActivityTrackerForEndTour(_authProvider.CurrentUser.UserId);
            GetCoachmarkTimeSpanAndLogTrack();
        }

        /// <summary>
        /// Closes both coachmarks without raising EndTour, records the download action for the
        /// activity tracker, and logs the duration.
        /// </summary>
        private void CoachMarkOkExecute()
        {
            EnableControlsOnClosingCoachmark(false);
            IncrementDisplayCountForDownloadMeasurement();
            GetCoachmarkTimeSpanAndLogTrack();
        }

        private void EnableControlsOnClosingCoachmark(bool invokeEndTourEvent)
        {
            ShowToolsDownloadCoachMark = false;
            // Prevents ShowCoachmark from showing the download coachmark again in this instance.
            _isCoachMarkShownAlready = true;

            //This will enable all the tabs and also enable coachmarks in other tabs, if any should visible
            ShowCoachmarks = false;

            //It explicitly enables a particular tab(whose action was performed) and its corrosponding activity task
            if (invokeEndTourEvent)
            {
                EndTour?.Invoke(this, null);
            }
        }

        private void UpdateActivityTrackerForEndTour(string userId)
        {
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.SKIP_ACTIVITY_TOUR, false);
        }

        private void IncrementDisplayCountForDownloadMeasurement()
        {
            // Writes the same key that SetActivityTrackerVisibility reads before showing the
            // activity coachmarks.
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(_authProvider.CurrentUser.UserId, Coachmarks.DOWNLOAD_MEASUREMENT_ACTION_PERFORMED, false);
        }

        #region Dispose

        /// <inheritdoc />
        protected override void OnDispose(bool disposing)
        {
            // Look for tools
            _toolManager.OnToolsConnect -= ToolManager_OnToolsConnect;
            // Stops tool manager callbacks from reaching this instance after disposal.
            _toolManager.OnToolsDisconnect -= ToolManager_OnToolsDisconnect;
            _toolManager.OnFirmwareAvailable -= ToolManager_OnFirmwareAvailable;

            // Each tool view model is disposed before the list is cleared, since this tab owns
            // them.
            if (Tools.Any())
            {
                Tools.ForEach(x => x.Dispose());
                Tools.Clear();
            }
            base.OnDispose(disposing);
        }

        #endregion Dispose
    }
}
