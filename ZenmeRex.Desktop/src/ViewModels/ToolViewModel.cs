/*
 * Backs the UI for one connected measurement tool. The constructors resolve services, use the
 * tool's model, name, channel and feature toggles to decide which actions are enabled, and bind
 * each ICommand to a handler. A download flows from OnDownloadExecute through DownloadFromTool,
 * which gathers the chosen files, into PerformDownload, which picks a folder, filters duplicates
 * and hands the files to the import service. Firmware progress arrives as tool-type events that
 * drive progress dialogs, and radio activation branches by model. The certificate download shares
 * two fields between the UI thread and a background worker, and OnDispose detaches every handler
 * the constructors attach.
 */
#region Using Directives

using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;

using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels.Tools.Default;
using ZenmeRex.Desktop.Views.Tools;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Tools;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

using BriviFen.Models;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using StatusCode = ZenmeRex.ModelEntities.Tools.StatusCode;

#endregion

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Tool View Model
    /// </summary>
    public class ToolViewModel : ZenmeRexViewModelBase, IToolViewModel
    {
        #region Private Variables

        /// <summary>
        /// Instance of UI Visualizer Service
        /// </summary>
        private readonly IUIVisualizerService _uiVisualizerService;

        /// <summary>
        /// Message Service Instance
        /// </summary>
        private readonly IApplicationMessageService _messageService;

        /// <summary>
        /// Import Service instance
        /// </summary>
        private readonly IImportService _importService;

        /// <summary>
        /// Feature Toggle Service instance
        /// </summary>
        private readonly IFeatureToggleService _featureToggleService;

        /// <summary>
        /// Authentication Provider instance
        /// </summary>
        private readonly IApplicationAuthenticationProvider _authProvider;

        /// <summary>
        /// Measurement Service instance
        /// </summary>
        private readonly IMeasurementService _measurementService;

        /// <summary>
        /// Country code
        /// </summary>
        private string _countryCode = string.Empty;

        /// <summary>
        /// Setting Instance
        /// </summary>               
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// To identify the connected device is WiFi Sd Card
        /// </summary>
        private const string WiFiSdCard = "Infrared camera";

        /// <summary>
        /// To assign backgroundworker instance
        /// </summary>
        private readonly IBackgroundWorkerUtil _backgroundWorkerUtil;

        /// <summary>
        /// Can perform menu operations for Tool
        /// </summary>
        private bool _canPerformMenuOperation = true;

        /// <summary>
        /// Can show Tool info for Tool
        /// </summary>
        private bool _canShowToolInfo = true;

        /// <summary>
        /// Can register Tool 
        /// </summary>
        private bool _canRegisterTool = true;

        #endregion Private Variables

        #region Public Event Handlers
        /// <summary>
        /// Static, so a handler attached once is raised by every ToolViewModel instance. It is
        /// fired from UpdateActivityTracker after a download, with null event arguments, while the
        /// onboarding coach-mark conditions hold.
        /// </summary>
        public static event EventHandler ActivityTrackerOnDownloadMeasurement;
        /// <summary>
        /// Static like the event above. It is raised once from the constructor, after the
        /// ConnectTool coach mark is stored, when the 'New User Onboarding' toggle check returns
        /// false and the current user's coach-mark count is below 5.
        /// </summary>
        public static event EventHandler ActivityTrackerOnConnectTool;

        #endregion

        #region Private Variables

        /// <summary>
        /// Feature-toggle key read by OnRemoteControlCanExecute. A tool whose name equals 'Phantom
        /// Camera' allows remote control only while this toggle check returns false.
        /// </summary>
        private const string PHANTOM_SUPPORT_FEATURE_TOGGLE = "PhantomSupport";

        #endregion Private Variables

        #region Constants
        private const string TIX5 = "tix5";
        private const string TI4 = "ti4";
        private const string TI3 = "ti3";
        private const string TI2 = "ti2";
        private const string TIS = "tis";
        private const string TI90 = "ti90";
        private const string TI95 = "ti95";
        private const string TI100 = "ti100";
        private const string TI105 = "ti105";
        private const string TI110 = "ti110";
        private const string TI125 = "ti125";
        /// <summary>
        /// Toggle key that gates both remote control and remote display for tools whose name starts
        /// with 'RSE'. Each is enabled only while the check returns false.
        /// </summary>
        private const string CREED_SUPPORT_FEATURE_TOGGLE = "Creed Support";
        /// <summary>
        /// Toggle key read in the constructor. Only when its check returns false can the
        /// Ethernet-connected TiS20+, TiS55+ or TiS75+ branch turn on SupportsActivateRadio.
        /// </summary>
        private const string RADIO_ACTIVATION_FEATURE_TOGGLE = "RaptorRadioActivation";
        /// <summary>
        /// Event name written into the analytics LogTrack built by GetLogTrack for the TiS+ radio
        /// activation path.
        /// </summary>
        private const string ACTIVATE_RADIO = "Activate Radio";
        /// <summary>
        /// Save-dialog filter in the standard 'description|pattern' form, which limits the
        /// certificate export to PDF files.
        /// </summary>
        private const string FILTER_PDF_FILES = "PDF Files(*.PDF)|*.PDF";
        #endregion Constants

        /// <summary>
        /// To store the list of model which supports measurement tag
        /// </summary>
        private List<string> _lstAssetTagSupportModels = new List<string>();


        /// <summary>
        /// Flag to identify whether the Camera Calibtation Certificate download was successful or not.
        /// (Set and Returned via lambda expression from the tool)
        /// </summary>
        private bool _cameraCalibrationCertificateDownloadResult = false;

        /// <summary>
        /// To store the Camera Calibration Certificate PDF file Path
        /// </summary>
        private string _cameraCalibrationExportPath = string.Empty;


        /// <summary>
        /// File Util Instance
        /// </summary>
        private readonly IFileUtilInstance _fileUtilInstance;

        /// <summary>
        /// Is Disconnecting
        /// </summary>
        private bool _isDisconecting;

        /// <summary>
        /// CheckVisibility condition
        /// </summary>
        private bool _canRemoteControlAndAnalysis;

        /// <summary>
        /// Is Internet Connection Available
        /// </summary>
        private bool _isInternetConnectionAvailable;

        /// <summary>
        /// Specifies whether the 'Live Data' item shown under 'Tool Actions' should be enabled or not
        /// </summary>
        private bool _canViewLiveData;

        /// <summary>
        /// Enable firmware update
        /// </summary>
        private bool _enableFirmwareUpdate;

        /// <summary>
        /// Firmware Update Progress ViewModel Instance 
        /// </summary>
        private FirmwareUpdateProgressViewModel _firmwareUpdateProgressViewModel;

        /// <summary>
        /// Can Remote Display
        /// </summary>
        private bool _canRemoteDisplay = false;

        /// <summary>
        /// Disposal Token Source
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Supplies the initial connectivity snapshot in the constructor and later changes through
        /// InternetConnectionChanged. This keeps _isInternetConnectionAvailable current for
        /// registration and radio activation.
        /// </summary>
        private readonly IInternetConnectivityService _internetConnectivityService;

        private readonly string GeoLocationURL = ConfigurationManager.AppSettings["GeoLocationURL"];
        private readonly string GeoLocationAccessKey = ConfigurationManager.AppSettings["GeoLocationAccessKey"];

        /// <summary>
        /// Supports ActivateRadio
        /// </summary>
        private bool _supportsActivateRadio;

        /// <summary>
        /// Analytics Service Instance
        /// Added for implementing MixPanel Service
        /// </summary>
        private readonly IMixPanelAnalytics _analyticsService;

        /// <summary>
        /// MixPanel Service Instance
        /// This is an implementation service wrapping the Analytics service
        /// </summary>
        private readonly IMixPanelAnalyticsService _mixPanelService;

        /// <summary>
        /// Protected so a derived class can supply its own container through the
        /// CreateToolInfoViewModel override. It is rebuilt on every ShowToolInfoExecute call.
        /// </summary>
        protected ToolInfoContainerViewModel _toolInfoContainerViewModel;


        /// <summary>
        /// Can clear memory
        /// </summary>
        private bool _canClearMemory;

        /// <summary>
        /// Filled by CheckIfCameraCalibrationCertificateAvailable, which only the five-argument
        /// constructor calls. Without that call the flag starts and stays false.
        /// </summary>
        private bool _canDownloadCameraCalibrationCertificate;

        /// <summary>
        /// Invalid Pin Entry View Model Instance
        /// </summary>
        private InvalidPinDialogViewModel _invalidPinDialogViewModelInstance;

        /// <summary>
        /// Invalid Pin Dialog Status
        /// </summary>
        private bool _isPinDialogDismissed = true;

        /// <summary>
        /// Download Count
        /// </summary>
        private int _downloadFileCount;

        /// <summary>
        /// Firmware Download Progress View Model
        /// </summary>
        private FirmwareDownloadProgressViewModel _downloadProgressViewModel;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ToolViewModel class.
        /// </summary>
        /// <param name="tool"> Tool Reference</param>
        /// <param name="knownTool"> Known Tool Reference</param>
        /// <param name="wirelessDevice">Wireless Device</param>
        public ToolViewModel(ITool tool, IKnownTool knownTool, IWirelessDevice wirelessDevice)
            : base(null)
        {
            ZenmeRexLogger.Logger.LogDebug("ToolViewModel constructor begin");
            // The internet-connectivity and analytics wrapper services come from this factory. The
            // remaining services are resolved directly from the service locator.
            IFcServicesFactory servicesFactory = CatelServiceLocator.ResolveType<IFcServicesFactory>();
            _internetConnectivityService = servicesFactory.GetFcService<IInternetConnectivityService>();
            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = CatelServiceLocator.ResolveType<IApplicationMessageService>();

            _importService = CatelServiceLocator.ResolveType<IImportService>();
            _featureToggleService = CatelServiceLocator.ResolveType<IFeatureToggleService>();
            _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _measurementService = CatelServiceLocator.ResolveType<IMeasurementService>();
            _settingsManager = ServiceLocator.Default.ResolveType<ISettingsManager>();

            // Subscribed so that each finished import re-queries the Download command. It is
            // detached again in OnDispose.
            _importService.DownloadCompleted += ImportServiceOnDownloadCompleted;

            // Initial value only. InternetConnectivityService_ConnectionChangedEvent keeps it
            // current once the handler is attached below. It gates the RegisterThermalImager
            // command and the TiS+ radio activation.
            _isInternetConnectionAvailable = _internetConnectivityService.CheckForInternetConnection();

            // Filled before Tool is assigned. IsAssetTaggingSupported matches Tool.Model exactly
            // against this list.
            CreateAssetTagSupportModels();

            Tool = tool;
            KnownTool = knownTool;
            WirelessDevice = wirelessDevice;
            // Remote control starts enabled unless the known tool's model equals the WiFiSdCard
            // constant. A null known tool or model never matches, so it stays enabled here until
            // the checks below turn it off.
            if (Convert.ToString(knownTool?.Model) == WiFiSdCard)
            {
                CanRemoteControl = false;
            }
            else
            {
                CanRemoteControl = true;
            }
            // The three branches are exclusive and checked in this order. A streaming camera never
            // reaches the CnX setup even if it is also a CnX tool, and only CnX tools get the
            // firmware events wired.
            if (IsStreamingCamera())
            {
                CanRemoteControl = false;
                // Streaming cameras swap plain remote control for the combined
                // remote-control-and-analysis option.
                CanRemoteControlAndAnalysis = true;
            }
            else if (Tool.IsCnxTool)
            {
                // CnX tools hide tool info, registration and remote control. Their firmware start,
                // progress and complete events are routed to the handlers in the UpdateFirmware
                // region.
                CanShowToolInfo = false;
                CanRegisterTool = false;
                CanRemoteControl = false;
                Tool.ToolType.OnFirmwareUpdateStart += ToolType_OnFirmwareUpdateStart;
                Tool.ToolType.OnFirmwareUpdateInProgress += ToolType_OnFirmwareUpdateProgress;
                Tool.ToolType.OnFirmwareUpdateComplete += ToolType_OnFirmwareUpdateComplete;
                IFeatureToggleService featureToggleService = CatelServiceLocator.ResolveType<IFeatureToggleService>();
                if (featureToggleService.IsFeatureToBeToggled("Eevee Live Trend") && _featureToggleService.IsFeatureToBeToggled("eeveeFirmwareUpgrade"))
                {
                    //canenable menu operation is false for eevee, till firmware update is completed
                    CanPerformMenuOperation = false;
                }
                // Live data is enabled only when the 'Eevee Live Trend' check returns false.
                // Otherwise CanViewLiveData keeps its default of false.
                if (!featureToggleService.IsFeatureToBeToggled("Eevee Live Trend"))
                {
                    CanViewLiveData = true;
                }
            }
            else if (IsPocketThermalImager)
            {
                // The PTi120 and TiS20+/55+/75+ family also lose remote control. This matches
                // OnRemoteControlCanExecute, which returns false for them.
                CanRemoteControl = false;
            }

            // Clearing memory is offered only when the tool type supports deletion.
            // OnClearMemoryExecute and DeleteAll each check the same flag again before acting.
            CanClearMemory = Tool.ToolType.SupportsDelete;
            // Download is gated by OnDownloadCanExecute, which looks at streaming, CnX, import,
            // disconnect, memory-cleaning and menu-operation state.
            Download = new RelayCommand((param) => OnDownloadExecute(), (param) => OnDownloadCanExecute());
            // Clear memory is blocked while the import service is downloading or the tool is
            // disconnecting.
            ClearMemory = new RelayCommand((param) => OnClearMemoryExecute(), (param) => !_importService.IsDownloading && !_isDisconecting);
            ViewManual = new RelayCommand((param) => OnViewManualExecute());
            ActivateTool = new RelayCommand((param) => OnActivateToolExecute(), (param) => !_isDisconecting);
            // Registration is enabled only while the cached internet flag is true.
            RegisterThermalImager = new RelayCommand((param) => RegisterThermalImagerExecute(), (param) => OnRegisterToolCanExecute());
            UpdateFirmwareCommand = new RelayCommand((param) => UpdateFirmwareExecute(), (p) => CanUpdateFirmwareExecute());
            RemoteControlCommand = new RelayCommand((param) => OnRemoteControlExecute(), (param) => OnRemoteControlCanExecute());
            ToolInfoCommand = new RelayCommand((param) => ShowToolInfoExecute());
            CnxLiveData = new RelayCommand((param) => DisplayCnxLiveData());
            // Its predicate also writes CanRemoteDisplay, so the bound flag is refreshed whenever
            // the command is queried.
            RemoteDisplayCommand = new RelayCommand((param) => OnRemoteDisplayExecute(), (param) => CanRemoteDisplayExecute());
            // Connectivity changes update the cached flag used by OnRegisterToolCanExecute and
            // ActivateRadioCommandMethod. The handler is detached in OnDispose.
            _internetConnectivityService.InternetConnectionChanged += InternetConnectivityService_ConnectionChangedEvent;
            // Coach-mark gate shared with UpdateActivityTracker. With the onboarding check false
            // and a count of, say, 3, the ConnectTool coach mark is stored and the static connect
            // event fires. At a count of 5 or more nothing happens.
            if (!_featureToggleService.IsFeatureToBeToggled("New User Onboarding") && _authProvider.CurrentUser.CoachMarkCount < 5)
            {
                UpdateActivityTrackerForConnectToolAction(_authProvider.CurrentUser.UserId);
                ActivityTrackerOnConnectTool?.Invoke(this, new EventArgs());
            }
            ActivateRadio = new RelayCommand((param) => ActivateRadioCommandMethod(), (param) => !_isDisconecting);
            // By operator precedence this reads as (toggle check false AND model is TiS20+, TiS55+
            // or TiS75+ AND channel is Ethernet) OR SupportsRegistration. For example, any tool
            // with registration support and at least one radio type turns the flag on whatever the
            // toggle returns.
            if ((!_featureToggleService.IsFeatureToBeToggled(RADIO_ACTIVATION_FEATURE_TOGGLE)) && ((Tool.Model == "TiS20+" || Tool.Model == "TiS55+" || Tool.Model == "TiS75+") && Tool.Channel == CommunicationChannel.Ethernet) || SupportsRegistration)
            {
                SupportsActivateRadio = true;
            }
            else if (IsGeminiTool())
            {
                // Reached when the first condition is false, for any model in IsGeminiTool's list,
                // whether or not the tool type supports registration.
                SupportsActivateRadio = true;
                ZenmeRexLogger.Logger.LogDebug($"Gemini tool, supports radio activation");
            }

            // The analytics services are resolved after the commands are built. GetLogTrack and
            // LogAsync only run when ActivateRadio executes, so this order is enough.
            _analyticsService = CatelServiceLocator.ResolveType(typeof(IMixPanelAnalytics)) as IMixPanelAnalytics;
            _mixPanelService = servicesFactory.GetFcService<IMixPanelAnalyticsService>();
            // Built without a can-execute predicate. Whether a certificate is available is exposed
            // through CanDownloadCameraCalibrationCertificate instead.
            DownloadCameraCalibrationCertficate = new RelayCommand((param) => OnDownloadCameraCalibrationCertficate());
            ZenmeRexLogger.Logger.LogDebug("ToolViewModel constructor end");

        }

        /// <summary>
        /// Initializes a new instance of the ToolViewModel class.
        /// </summary>
        /// <param name="tool"> Tool Reference</param>
        /// <param name="knownTool"> Known Tool Reference</param>
        /// <param name="wirelessDevice">Wireless Device</param>
        public ToolViewModel(ITool tool, IKnownTool knownTool, IWirelessDevice wirelessDevice, IFileUtilInstance fileUtilInstance, IBackgroundWorkerUtil backgroundWorkerUtil)
            : this(tool, knownTool, wirelessDevice)
        {
            // Runs after the three-argument constructor has finished, so the worker and file
            // utility are still null during that body. The worker's two events split the
            // certificate download into a background step and a UI completion step.
            _backgroundWorkerUtil = backgroundWorkerUtil;
            _fileUtilInstance = fileUtilInstance;
            _backgroundWorkerUtil.OnDoWork += BackgroundWorkerUtil_OnDoWork;
            _backgroundWorkerUtil.OnRunWorkerCompleted += BackgroundWorkerUtil_OnRunWorkerCompleted;
            // Needs Tool, which the chained constructor sets. Instances built without this
            // overload never check certificate availability, so the flag stays false.
            CheckIfCameraCalibrationCertificateAvailable();
        }

        #endregion Constructor
        #region Public Properties
        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged. It is set
        /// once in the constructor from the tool type's delete support.
        /// </summary>
        public bool CanClearMemory
        {
            get
            {
                return _canClearMemory;
            }
            set
            {
                _canClearMemory = value;
                this.RaisePropertyChanged("CanClearMemory");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Supports Activate Radio].
        /// </summary>
        /// <value>
        /// <c>true</c> if [Supports Activate Radio]; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsActivateRadio
        {
            get
            {
                return _supportsActivateRadio;
            }
            set
            {
                _supportsActivateRadio = value;
                this.RaisePropertyChanged("SupportsActivateRadio");
            }
        }
        /// <summary>
        /// Gets or sets the activate radio.
        /// </summary>
        /// <value>
        /// The activate radio.
        /// </value>
        public ICommand ActivateRadio { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [enable firmware update].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable firmware update]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableFirmwareUpdate
        {
            get
            {
                return _enableFirmwareUpdate;
            }
            set
            {
                // Set by CloseCnxDownloadProgressViewModel from the CnX result string.
                // UpdateFirmwareExecute reads it before starting a CnX update check.
                _enableFirmwareUpdate = value;
                RaisePropertyChanged("EnableFirmwareUpdate");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the 'Live Data' item shown under 'Tool Actions' should be enabled or not
        ///</summary>
        public bool CanViewLiveData
        {
            get { return _canViewLiveData; }
            set
            {
                _canViewLiveData = value;
                RaisePropertyChanged("CanViewLiveData");
            }
        }

        /// <summary>
        /// To Get or Set the CanShowToolInfo
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public bool CanShowToolInfo
        {
            get { return _canShowToolInfo; }
            set
            {
                _canShowToolInfo = value;
                RaisePropertyChanged("CanShowToolInfo");
            }
        }

        /// <summary>
        /// To Get or Set the CanRegisterTool
        /// </summary>
        /// <value>
        /// bool
        /// </value>
        public bool CanRegisterTool
        {
            get { return _canRegisterTool; }
            set
            {
                _canRegisterTool = value;
                RaisePropertyChanged("CanRegisterTool");
            }
        }

        /// <summary>
        /// Gets or sets the Invalid pin dialog ViewModel instance
        /// </summary>
        public InvalidPinDialogViewModel InvalidPinDialogViewModelInstance
        {
            get { return _invalidPinDialogViewModelInstance; }
            set
            {
                _invalidPinDialogViewModelInstance = value;
                this.RaisePropertyChanged("InvalidPinDialogViewModelInstance");
            }
        }

        /// <summary>
        /// Gets or sets the IsPinDialogDismissed status
        /// </summary>
        public bool IsPinDialogDismissed
        {
            get
            {
                return _isPinDialogDismissed;
            }
            set
            {
                _isPinDialogDismissed = value;
                this.RaisePropertyChanged("IsPinDialogDismissed");
            }
        }

        /// <summary>
        /// Gets or sets the Tool
        /// </summary>
        public ITool Tool { get; set; }

        /// <summary>
        /// Gets or sets the Known Tool
        /// </summary>
        public IKnownTool KnownTool { get; set; }

        /// <summary>
        /// Gets or sets the Wireless Device
        /// </summary>
        public IWirelessDevice WirelessDevice { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tool is disconnecting
        /// </summary>
        public bool IsDisconecting
        {
            get
            {
                return _isDisconecting;
            }
            set
            {
                // This flag feeds the Download, ClearMemory, ActivateTool and ActivateRadio
                // predicates. It also blocks the per-radio dialog flow in
                // ActivateRadioCommandMethod.
                _isDisconecting = value;
                Download.CanExecute(null);
                ClearMemory.CanExecute(null);
                ActivateTool.CanExecute(null);
                RaisePropertyChanged("IsDisconecting");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tool supports registration
        /// </summary>
        public bool SupportsRegistration
        {
            get
            {
                // The tool type's registration support is required first. Gemini models then
                // qualify outright, and any other model needs a non-null, non-empty radio-type
                // list, so an empty list yields false.
                if (!Tool.ToolType.SupportsRegistration(Tool))
                {
                    return false;
                }
                if (IsGeminiTool())
                {
                    return true;
                }
                var radioTypes = Tool.ToolType.GetRadioTypes(Tool);
                return radioTypes != null && radioTypes.Any();
            }
        }

        /// <summary>
        /// Gets the view manual text
        /// </summary>
        public string ViewManualText
        {
            // The localized VIEW_MANUAL template receives the model as its format argument, so the
            // menu text names the connected model.
            get { return string.Format(LanguageLookup.GetString("VIEW_MANUAL"), Tool.Model); }
        }

        /// <summary>
        /// Gets or sets the type of the current radio
        /// </summary>
        public EnableType CurrentRadioType { get; set; }

        /// <summary>
        /// Gets the next type of the radio
        /// </summary>
        public EnableType NextRadioType
        {
            get
            {
                // Walks the radio list and returns the entry after CurrentRadioType. With radios
                // [A, B, C] and current B it returns C. With current C, or a current value that is
                // not in the list, the loop ends and the current value is returned unchanged.
                var radioTypes = Tool.ToolType.GetRadioTypes(Tool);

                var collectNext = false;

                foreach (var radioType in radioTypes)
                {
                    if (collectNext)
                    {
                        return radioType;
                    }

                    if (radioType == CurrentRadioType)
                    {
                        collectNext = true;
                    }
                }

                return CurrentRadioType;
            }
        }

        /// <summary>
        /// Gets or sets CanRemoteControlAndAnalysis
        /// </summary>
        public bool CanRemoteControlAndAnalysis
        {
            get
            {
                return _canRemoteControlAndAnalysis;
            }
            set
            {
                _canRemoteControlAndAnalysis = value;
                RaisePropertyChanged("CanRemoteControlAndAnalysis");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tool can perform menu operations
        /// </summary>
        public bool CanPerformMenuOperation
        {
            get { return _canPerformMenuOperation; }
            set
            {
                _canPerformMenuOperation = value;
                RaisePropertyChanged("CanPerformMenuOperation");
            }
        }

        /// <summary>
        /// Gets the value that specifies whether the current tool is a Diagnostic Scope (DS70)
        /// </summary>
        public bool IsCameraDiagnosticScope
        {
            get
            {
                // Substring match, so any model containing DS70 counts. A null Tool yields false.
                if (Tool != null && Tool.Model.Contains("DS70"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the value that specifies whether the current camera is a Pocket Thermal Imager(PTi120)
        /// </summary>
        public bool IsPocketThermalImager
        {
            get
            {
                if (Tool != null)
                {
                    // Substring matches on four models. IsAssetTaggingSupported uses exact matches
                    // on the same four names through _lstAssetTagSupportModels.
                    if (Tool.Model.Contains("PTi120") || Tool.Model.Contains("TiS20+") || Tool.Model.Contains("TiS55+") || Tool.Model.Contains("TiS75+"))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// to get tool models has asset tag supported
        /// </summary>
        public bool IsAssetTaggingSupported
        {
            get
            {
                if (Tool != null && _lstAssetTagSupportModels.Contains(Tool.Model))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the ability to display remotely
        /// </summary>
        public bool CanRemoteDisplay
        {
            get { return _canRemoteDisplay; }
            set
            {
                _canRemoteDisplay = value;
                RaisePropertyChanged("CanRemoteDisplay");
            }
        }

        /// <summary>
        /// Gets or sets the CanExecute Flag to Download Camera Calibration Certificate
        /// </summary>
        public bool CanDownloadCameraCalibrationCertificate
        {
            get
            {
                return _canDownloadCameraCalibrationCertificate;
            }
            set
            {
                _canDownloadCameraCalibrationCertificate = value;
                RaisePropertyChanged("CanDownloadCameraCalibrationCertificate");
            }
        }

        /// <summary>
        /// Gets or sets the remote display command.
        /// </summary>
        /// <value>
        /// The remote display command.
        /// </value>
        public ICommand RemoteDisplayCommand { get; }

        #endregion

        #region Commands
        /// <summary>
        /// Gets the command to display the CnX Live Data Screen
        /// Added to implement Eevee Tool functionality
        /// </summary>
        public ICommand CnxLiveData { get; set; }

        /// <summary>
        /// Gets the Download Camera Calibration Certificate
        /// </summary>
        public ICommand DownloadCameraCalibrationCertficate { get; set; }
        #endregion

        #region Download

        /// <summary>
        /// Gets the Download Command
        /// </summary>
        public ICommand Download { get; set; }

        /// <summary>
        /// Method to invoke when the OnDownloadCommand is executed.
        /// </summary>
        public void OnDownloadExecute()
        {
            // CnX tools use the import service's own download path with an empty file list. Their
            // activity tracker is updated right away because DownloadFromCnxTool is not awaited.
            // Other tools go through the interactive flow, which updates the tracker in its
            // finally block.
            if (Tool.IsCnxTool)
            {
                DownloadFromCnxTool();
                UpdateActivityTracker();
            }
            else
            {
                DownloadFromTool();
            }
        }
        #endregion Download

        #region ClearMemory

        /// <summary>
        /// Gets the DeleteAll Command
        /// </summary>
        public ICommand ClearMemory { get; set; }

        /// <summary>
        /// Method to invoke when the OnClearMemoryExecute is executed.
        /// </summary>
        public async void OnClearMemoryExecute()
        {
            // Same guard as DeleteAll. Returning here also skips the flag changes below.
            if (!Tool.ToolType.SupportsDelete)
            {
                return;
            }

            // IsMemoryBeingCleaned makes OnDownloadCanExecute return false for non-CnX tools while
            // the deletion runs.
            Tool.IsMemoryBeingCleaned = true;
            Download.CanExecute(null);
            try
            {
                // Any exception from listing, confirming or deleting is logged, so the flag reset
                // below still runs.
                await DeleteAll();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(OnClearMemoryExecute), ex);
            }
            Tool.IsMemoryBeingCleaned = false;
            Download.CanExecute(null);
        }

        #endregion ClearMemory
        #region UpdateFirmware

        /// <summary>
        /// Gets the FirmwareUpdate Command
        /// </summary>
        public ICommand UpdateFirmwareCommand { get; set; }

        /// <summary>
        /// Determines whether the firmware update can be executed.
        /// </summary>
        public bool CanUpdateFirmwareExecute()
        {
            // For DS70 scopes, a device implementing ISelmetraDevice qualifies only over WIFI, and
            // any other device only on an Ethernet channel. PTi-family tools qualify only over
            // WIFI, because a device that is not ISelmetraDevice gives null, which never equals
            // WIFI. Every other tool returns true.
            if (IsCameraDiagnosticScope)
            {
                if (Tool.Device is ISelmetraDevice)
                {
                    if ((Tool.Device as ISelmetraDevice).ConnectionType == ConnectionType.WIFI)
                    {
                        return true;
                    }
                }
                else if (Tool.Channel == CommunicationChannel.Ethernet)
                {
                    return true;
                }
                return false;
            }
            else if (IsPocketThermalImager)
            {
                if ((Tool.Device as ISelmetraDevice)?.ConnectionType == ConnectionType.WIFI)
                {
                    return true;
                }
                return false;
            }
            return true;

        }

        /// <summary>
        /// Method to invoke when the OnUpdateFirmwareExecute is executed.
        /// </summary>
        public void UpdateFirmwareExecute()
        {
            ZenmeRexLogger.Logger.LogDebug($"UpdateFirmwareExecute EnableUpdateFromMenu is :{Tool.ToolType.EnableUpdateFromMenu}");
            // Tool types that allow menu-driven updates get a fresh check against the device after
            // CheckingForFirmware is cleared. Otherwise only a CnX tool with EnableFirmwareUpdate
            // set runs a check, and it passes the tool rather than its device.
            if (Tool.ToolType.EnableUpdateFromMenu)
            {
                try
                {
                    Tool.ToolType.CheckingForFirmware = false;
                    Tool.ToolType.CheckForFirmwareUpdates(Tool.Device);
                }
                catch (NotSupportedException)
                {
                    // A tool type that cannot update in the current mode reports it with
                    // NotSupportedException. That becomes an information message rather than the
                    // generic failure dialog.
                    ShowUptodateMessage(LanguageLookup.GetString("UPDATE_NOT_SUPPORTED_IN_THIS_MODE"));
                }
                catch (Exception)
                {
                    // Any other failure shows the DOWNLOAD_FAILED error through
                    // ShowSuccessOrFailure.
                    ShowSuccessOrFailure(false);
                }
            }
            else
            {
                if (Tool.IsCnxTool)
                {
                    if (EnableFirmwareUpdate)
                        Tool.ToolType.CheckForFirmwareUpdates(Tool);
                }
            }
        }
        /// <summary>
        /// Shows the success or error dialog
        /// </summary>
        /// <param name="result">The result to be shown</param>
        private void ShowSuccessOrFailure(bool result)
        {
            // Dispatcher.Invoke runs the dialog call synchronously on the UI thread, so this
            // helper can be called from a non-UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (result)
                {
                    _messageService.ShowInformation(LanguageLookup.GetString("UNMOUNT_THE_DEVICE_TO_UPDATE_THE_FIRMWARE"), LanguageLookup.GetString("SELMETRA_FIRMWARE"));
                }
                else
                {
                    _messageService.ShowError(LanguageLookup.GetString("DOWNLOAD_FAILED"), LanguageLookup.GetString("SELMETRA_FIRMWARE"));
                }
            });

        }
        /// <summary>
        /// Show Up to date Message
        /// </summary>
        /// <param name="message"></param>
        private void ShowUptodateMessage(string message)
        {
            // Also marshals to the UI thread. It is used both for the not-supported case and for
            // the completion text of a non-CnX firmware update.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _messageService.ShowInformation(message, LanguageLookup.GetString("SELMETRA_FIRMWARE"));
            });
        }

        /// <summary>
        /// Tools the type on firmware update progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ToolType_OnFirmwareUpdateProgress(object sender, Tuple<long, long, int> e)
        {
            // For CnX tools, Item3 is passed straight through as the percentage shown in the
            // firmware progress dialog, and Item1 and Item2 are not used.
            if (Tool.IsCnxTool)
            {
                ShowCnxDownloadProgressViewModel(sender as string, e.Item3);
                return;
            }
            if (_downloadProgressViewModel is object)
            {
                AsyncUtils.ExecuteOnUIThread(() =>
                {
                    // Item1 and Item2 give done and total units, so 512 of 2048 gives 25. A
                    // reading above 99 counts as one more finished file. The label is capped at
                    // Item3, so a counter of 3 with Item3 = 2 reads 'Downloading update 2 / 2'.
                    _downloadProgressViewModel.CurrentDownloadIndex = (int)(e.Item1 * 100 / e.Item2);
                    if (_downloadProgressViewModel.CurrentDownloadIndex > 99)
                    {
                        _downloadFileCount++;
                    }
                    // The index is always a percentage here, so the total is fixed at 100.
                    _downloadProgressViewModel.TotalDownloadCount = 100;
                    _downloadProgressViewModel.DownloadMessage = "Downloading update " + Math.Min(_downloadFileCount, e.Item3) + " / " + e.Item3;
                });
            }
        }

        /// <summary>
        /// Tools the type on firmware update complete.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ToolType_OnFirmwareUpdateComplete(object sender, KeyValuePair<int, string> e)
        {
            // CnX results are strings that CloseCnxDownloadProgressViewModel interprets.
            if (Tool.IsCnxTool)
            {
                CloseCnxDownloadProgressViewModel(e.Value);
                return;
            }

            if (_downloadProgressViewModel is object)
            {
                // Non-CnX handlers are detached as soon as completion arrives while a progress
                // dialog exists, so later events from this tool type reach none of these handlers.
                Tool.ToolType.OnFirmwareUpdateStart -= ToolType_OnFirmwareUpdateStart;
                Tool.ToolType.OnFirmwareUpdateComplete -= ToolType_OnFirmwareUpdateComplete;
                Tool.ToolType.OnFirmwareUpdateInProgress -= ToolType_OnFirmwareUpdateProgress;
                // An empty completion message leaves the progress dialog open. Otherwise the
                // dialog is closed, the file counter is reset and the message is shown.
                if (!string.IsNullOrEmpty(e.Value))
                {
                    AsyncUtils.ExecuteOnUIThread(() =>
                    {
                        _downloadFileCount = 0;
                        if (_downloadProgressViewModel is object)
                        {
                            _downloadProgressViewModel.CloseViewModel(false);
                            _downloadProgressViewModel = null;
                        }
                        ShowUptodateMessage(e.Value);
                    });
                }
            }
        }

        /// <summary>
        /// Tools the type on firmware update start.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ToolType_OnFirmwareUpdateStart(object sender, KeyValuePair<int, int> e)
        {
            if (Tool.IsCnxTool)
            {
                // The CnX progress dialog is created once and reused while it is non-null.
                // CloseCnxDownloadProgressViewModel clears it, so the next update builds a new
                // one.
                if (_firmwareUpdateProgressViewModel is null)
                {
                    _firmwareUpdateProgressViewModel = new FirmwareUpdateProgressViewModel(LanguageLookup.GetString("UPDATE_Selmetra_FC_FIRMWARE", Tool.Model), LanguageLookup.GetString("FIRMWARE_DOWNLOADED_AND_READY_TO_INSTALL", Tool.Model), LanguageLookup.GetString("THIS_PROCESS_MAY_TAKE_SEVERAL_MINUTES"));
                }
                AsyncUtils.ExecuteOnUIThread(() =>
                {
                    _firmwareUpdateProgressViewModel.ProgressText = LanguageLookup.GetString("PERCENT_COMPLETED", 0);
                    // ShowDialogAsync is not awaited, so the handler returns while the dialog
                    // stays open for the progress and completion events.
                    _uiVisualizerService.ShowDialogAsync(_firmwareUpdateProgressViewModel);
                });
                return;
            }
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                // Non-CnX start: the counter begins at 1 and the pair supplies the initial index
                // and total. ShowDialog blocks this UI-thread callback until the dialog closes.
                _downloadFileCount = 1;
                _downloadProgressViewModel.CurrentDownloadIndex = e.Key;
                _downloadProgressViewModel.TotalDownloadCount = e.Value;
                _downloadProgressViewModel.DownloadMessage = LanguageLookup.GetString("IT_WILL_TAKE_SEVERAL_MINUTES");
                _uiVisualizerService.ShowDialog(_downloadProgressViewModel);
            });
        }


        #endregion UpdateFirmware



        #region ViewManual
        /// <summary>
        /// Gets the viewmanual command
        /// </summary>
        public ICommand ViewManual { get; set; }
        /// <summary>
        /// Method to invoke when the OnViewManualExecute is executed.
        /// </summary>
        public void OnViewManualExecute()
        {
            // The SelmetraToolManual app setting is a format string whose first placeholder
            // receives the model. The resulting address is opened through ExecuteProcess.
            string url = String.Format(ConfigurationManager.AppSettings["SelmetraToolManual"], Tool.Model);
            ExecuteProcess(url);
        }

        #endregion ViewManual

        #region ActivateTool

        /// <summary>
        /// Gets the activate tool command
        /// </summary>
        public ICommand ActivateTool { get; set; }

        /// <summary>
        /// Method to invoke when the OnActivateToolExecute is executed.
        /// </summary>
        public void OnActivateToolExecute()
        {
            // Steps through the tool's radios in order, building one ActivateToolViewModel per
            // radio. A dialog is shown only while activateNext is true. Cancel ends the whole
            // flow, None (deactivate) moves on to the next radio's dialog, and Ok shows a success
            // dialog whose result decides whether the next radio is offered. With radios [A, B],
            // pressing Ok on A and then closing the success dialog with false leaves B's dialog
            // unshown.
            var radioTypes = Tool.ToolType.GetRadioTypes(Tool);
            if (radioTypes.Any())
            {
                CurrentRadioType = radioTypes.First();

                bool? activateNext = true;
                foreach (var radioType in radioTypes)
                {
                    var activateToolViewModel = new ActivateToolViewModel(Tool, CurrentRadioType);

                    if (activateNext != null && activateNext.Value)
                    {
                        // don't activateNext unless the user clicks activate button
                        activateNext = false;
                        _uiVisualizerService.ShowDialog(activateToolViewModel);
                        switch (activateToolViewModel.Result)
                        {
                            case ActivateDialogResult.Cancel:
                                return;
                            case ActivateDialogResult.None:// deactivate
                                activateNext = true; // so that an Activate Success screen is not shown. Note that tool might throw an exception
                                break;
                            case ActivateDialogResult.Ok:
                                var activateSuccessViewModel = new ActivateToolSuccessViewModel(Tool, CurrentRadioType);
                                activateNext = _uiVisualizerService.ShowDialog(activateSuccessViewModel);
                                break;
                        }
                    }
                    // NextRadioType reads CurrentRadioType, so advancing here makes each iteration
                    // build its dialog for the radio the foreach is on, provided the list has no
                    // repeated values.
                    CurrentRadioType = NextRadioType;
                }
            }
        }

        /// <summary>
        /// Shows the activate tool dialog
        /// </summary>
        /// <param name="tool">Tool to activate</param>
        /// <param name="radio">Radio type to activate</param>
        private Task<bool?> ShowActivateTool(ITool tool, EnableType radio)
        {
            var activateToolViewModel = new ActivateToolViewModel(tool, radio);
            return Task.FromResult(_uiVisualizerService.ShowDialog(activateToolViewModel));
        }

        /// <summary>
        /// Shows the activate success dialog
        /// </summary>
        /// <param name="tool">Activated tool</param>
        /// <param name="radio">Activated radio type</param>
        private Task<bool?> ShowActivateSuccess(ITool tool, EnableType radio)
        {
            var activateSuccessViewModel = new ActivateToolSuccessViewModel(tool, radio);
            return Task.FromResult(_uiVisualizerService.ShowDialog(activateSuccessViewModel));
        }

        #endregion ViewManual
        #region RegisterThermalImager

        /// <summary>
        /// Gets the RegisterThermalImager command
        /// </summary>
        public ICommand RegisterThermalImager { get; set; }

        /// <summary>
        /// Method to invoke when the RegisterThermalImagerExecute is executed.
        /// </summary>
        public void RegisterThermalImagerExecute()
        {
            // The registration address comes from the RegisterThermalImager app setting. The
            // command is enabled only while the cached internet flag is true.
            string url = ConfigurationManager.AppSettings["RegisterThermalImager"];
            ExecuteProcess(url);
        }
        #endregion RegisterThermalImager

        #region RemoteControl
        /// <summary>
        /// Gets the RemoteControl command
        /// </summary>
        public ICommand RemoteControlCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the tool can be remote controlled
        /// </summary>
        public bool CanRemoteControl { get; set; }

        /// <summary>
        /// Method to invoke when the OnRemoteControlExecute is executed.
        /// </summary>
        private void OnRemoteControlExecute()
        {
            try
            {
                // Only tool types implementing IRemoteToolType can stream; for others this does
                // nothing. A NullReferenceException is read as the camera still initializing and
                // is shown to the user. An InvalidOperationException is only logged, and other
                // exceptions are not caught here.
                if (Tool?.ToolType is IRemoteToolType remoteTool)
                {
                    remoteTool.LaunchRemoteStreaming(Tool);
                }
            }
            catch (InvalidOperationException invalidOperationException)
            {
                ZenmeRexLogger.Logger.LogException("OnRemoteControlExecute", invalidOperationException);
            }
            catch (NullReferenceException nullReferenceException)
            {
                ZenmeRexLogger.Logger.LogException("OnRemoteControlExecute", nullReferenceException);
                _messageService.ShowInformation(LanguageLookup.GetString("CAMERA_INITIALIZING"));
            }
        }
        #endregion RemoteControl
        #region ToolInfo

        /// <summary>
        /// Gets the ToolInfo command
        /// </summary>
        public ICommand ToolInfoCommand { get; set; }
        /// <summary>
        /// Method to invoke when the ShowToolInfo is executed.
        /// </summary>
        public void ShowToolInfoExecute()
        {
            //this call is done so not to intefere with base call
            //we cant use overidden virtual mehtod in base constructor
            CreateToolInfoViewModel();

            // The view-model-to-view mapping is registered just for this modal dialog and removed
            // after it closes, so the mapping exists only while the dialog is open.
            _uiVisualizerService.Register(typeof(ToolInfoContainerViewModel), typeof(ToolInfoContainerView));
            _uiVisualizerService.ShowDialog(_toolInfoContainerViewModel);
            _uiVisualizerService.Unregister(typeof(ToolInfoContainerViewModel).FullName);
        }

        /// <summary>
        /// Called on each ShowToolInfoExecute. An override must set _toolInfoContainerViewModel,
        /// because ShowDialog uses it right afterwards.
        /// </summary>
        protected virtual void CreateToolInfoViewModel()
        {
            _toolInfoContainerViewModel = new ToolInfoContainerViewModel(new ToolInfoViewModel(Tool));
        }


        #endregion ToolInfo

        /// <summary>
        /// Teardown order: cancel the token source, detach the import and connectivity events, and
        /// cancel the firmware download progress view model if one exists. Then detach the CnX
        /// firmware events that only CnX construction attached, and detach and dispose the
        /// background worker before the base cleanup.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            _cancellationTokenSource.Cancel();
            _importService.DownloadCompleted -= ImportServiceOnDownloadCompleted;
            _internetConnectivityService.InternetConnectionChanged -= InternetConnectivityService_ConnectionChangedEvent;

            if (_downloadProgressViewModel is object)
            {
                _downloadProgressViewModel.CancelDownload.Execute(null);
            }
            if (Tool.IsCnxTool)
            {
                Tool.ToolType.OnFirmwareUpdateStart -= ToolType_OnFirmwareUpdateStart;
                Tool.ToolType.OnFirmwareUpdateInProgress -= ToolType_OnFirmwareUpdateProgress;
                Tool.ToolType.OnFirmwareUpdateComplete -= ToolType_OnFirmwareUpdateComplete;
            }
            if (_backgroundWorkerUtil != null)
            {
                _backgroundWorkerUtil.OnDoWork -= BackgroundWorkerUtil_OnDoWork;
                _backgroundWorkerUtil.OnRunWorkerCompleted -= BackgroundWorkerUtil_OnRunWorkerCompleted;
                _backgroundWorkerUtil.Dispose();
            }
            base.OnDispose(disposing);
        }

        #region PrivteMethods

        /// <summary>
        /// Runs the import tool.
        /// </summary>
        private async void DownloadFromCnxTool()
        {
            // Passes an empty file list to the import service's tool download. OnDownloadExecute
            // does not wait for it to finish.
            await _importService.DownloadFromTool(Tool, new List<IToolFile>(), false, false);
        }
        private bool IsStreamingCamera()
        {
            // Streaming cameras are recognised by name alone: exactly 'Phantom Camera', or any
            // name starting with 'RSE'. A null or empty name is not a streaming camera.
            if (!string.IsNullOrEmpty(Tool.Name))
            {
                if (Tool.Name.Equals("Phantom Camera") || Tool.Name.StartsWith("RSE"))
                {
                    return true;
                }
            }
            return false;
        }


        private bool CanRemoteDisplayExecute()
        {
            // Assigns and returns in one step, so querying the command also updates the bound
            // CanRemoteDisplay flag. It is true only for 'RSE' names while the toggle check
            // returns false.
            return CanRemoteDisplay = Tool.Name.StartsWith("RSE") && !_featureToggleService.IsFeatureToBeToggled(CREED_SUPPORT_FEATURE_TOGGLE);
        }

        /// <summary>
        /// Remote Display execution
        /// </summary>
        private void OnRemoteDisplayExecute()
        {
            try
            {
                // Only tool types implementing IRemoteDisplayToolType launch a display. Any
                // exception is logged and not shown to the user.
                if (Tool?.ToolType is IRemoteDisplayToolType remoteToolDisplayTool)
                {
                    remoteToolDisplayTool.LaunchRemoteDisplay();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(OnRemoteDisplayExecute), ex);
            }
        }
        /// <summary>
        /// Internet Connectivity Changed Event
        /// </summary>
        /// <param name="internetConnection">bool true if connected, false if not</param>
        private void InternetConnectivityService_ConnectionChangedEvent(bool internetConnection)
        {
            // Raised by the connectivity service. The cached value is read by the registration
            // predicate and by TiS+ radio activation.
            _isInternetConnectionAvailable = internetConnection;
        }

        private LogTrack GetLogTrack()
        {
            // Builds the analytics event for radio activation. Super-set, tool (one model paired
            // with an empty second value) and product properties are merged into one dictionary in
            // that order.
            LogTrack logTrack = new LogTrack { Event = ACTIVATE_RADIO };
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.AddRange(
            _mixPanelService.GetSuperSetInformation(false), true);
            properties.AddRange(_mixPanelService.GetToolsInformation(new List<Tuple<string, string>> { new Tuple<string, string>(Tool.Model, string.Empty) }), true);
            properties.AddRange(_mixPanelService.GetProductInformation(), true);
            logTrack.Properties = properties;
            return logTrack;
        }

        /// <summary>
        /// To Update the Activity tracker
        /// </summary>
        private void UpdateActivityTracker()
        {
            //Validate the new User Onboarding Feature Toggle value.
            if (!_featureToggleService.IsFeatureToBeToggled("New User Onboarding") && _authProvider.CurrentUser.CoachMarkCount < 5)
            {
                // Same gate as the constructor's connect-tool tracking. Here the
                // DownloadMeasurementFromTool coach mark is stored and the static download event
                // is raised.
                UpdateActivityTrackerForDownloadMeasurementAction(_authProvider.CurrentUser.UserId);
                ActivityTrackerOnDownloadMeasurement?.Invoke(this, null);
            }
        }
        /// <summary>
        /// Gets the required files to be downloaded
        /// </summary>
        /// <param name="files">Files List</param>
        /// <returns>Updated list of files needed to be downloaded</returns>
        private IList<IToolFile> GetRequiredFiles(IList<IToolFile> files, string measurementDownloadLocation)
        {
            // Duplicates are files whose temp name already exists in the target folder. The user
            // is asked about each duplicate until they choose to apply the answer to the rest.
            // With 3 duplicates, the first dialog shows RemainingItems 2 and offers that option,
            // while the last dialog hides it. Skip removes the file from the caller's list.
            List<IToolFile> filesToRename = files.Where(file => File.Exists(FileUtils.GetTempFileName(file.FileName, measurementDownloadLocation))).ToList();
            MeasurementAlreadyExistsCommand action = MeasurementAlreadyExistsCommand.Replace;

            bool repeatForRemainingDuplicates = false;
            foreach (var (toolFile, index) in filesToRename.Select((toolFile, index) => (toolFile, index)))
            {
                if (!repeatForRemainingDuplicates)
                {
                    var measurementAlreadyExistsViewModel = new MeasurementAlreadyExistsViewModel
                    {
                        ImageName = Path.GetFileName(toolFile.FileName),
                        ApplyToRemainingDuplicatesVisible = index < filesToRename.Count - 1,
                        RemainingItems = filesToRename.Count - 1 - index
                    };

                    // A null or false result leaves both the action and the repeat flag unchanged,
                    // so the earlier choice applies to this file. Before any choice, that action
                    // is Replace.
                    bool? result = ServiceLocator.Default.ResolveType<IUIVisualizerService>().ShowDialog(measurementAlreadyExistsViewModel);
                    if (result != null && result == true)
                    {
                        action = measurementAlreadyExistsViewModel.CommandType;
                        repeatForRemainingDuplicates = measurementAlreadyExistsViewModel.ApplyToRemainingDuplicates;
                    }
                }

                if (action == MeasurementAlreadyExistsCommand.Skip)
                {
                    // remove this duplicate file
                    files.Remove(toolFile);
                }
            }

            // Returns the same list instance it was given, now without the skipped files.
            return files;
        }

        /// <summary>
        /// Deletes All Files
        /// </summary>
        private async Task DeleteAll()
        {
            // The wait cursor shows while listing and is cleared for the dialogs. An empty memory
            // shows a notice, and any answer but Yes stops. The finally block resets the cursor
            // and re-enables menu operations on every exit, including the early returns.
            ITool tool = this.Tool;

            if (!tool.ToolType.SupportsDelete)
            {
                return;
            }

            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                this.CanPerformMenuOperation = false;

                var filesToDelete = await tool.GetDirectoryContentsAsync();

                Mouse.OverrideCursor = null;

                if (!filesToDelete.Any())
                {
                    await _messageService.ShowInformation(LanguageLookup.GetString("NO_MEASUREMENTS_IN_CAMERA_MEMORY"), LanguageLookup.GetString("CLEAR_CAMERA_MEMORY_CAPTION"));
                    return;
                }

                // Only an explicit Yes continues. No, or closing the dialog, keeps the files.
                if (await _messageService.Show(LanguageLookup.GetString("CLEAR_CAMERA_MEMEORY"), LanguageLookup.GetString("DELETE_CONFIRMATION_MESSAGE"), MessageButton.YesNo) != MessageResult.Yes)
                {
                    return;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                // Deletes every file from the listing taken above, not from a fresh listing.
                await this._importService.DeleteFromTool(tool, filesToDelete, true);

                Mouse.OverrideCursor = null;

                await _messageService.ShowInformation(LanguageLookup.GetString("CAMERA_MEMORY_CLEARED"), LanguageLookup.GetString("CLEAR_CAMERA_MEMORY_CAPTION"));
            }
            finally
            {
                Mouse.OverrideCursor = null;
                this.CanPerformMenuOperation = true;
            }
        }

        private void UpdateActivityTrackerForDownloadMeasurementAction(string userId)
        {
            // Stores that the user performed the download action, for the coach-mark flow.
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.DownloadMeasurementFromTool, true);
        }
        private void UpdateActivityTrackerForConnectToolAction(string userId)
        {
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.ConnectTool, true);
        }

        #region Camera Calibration Certificate

        /// <summary>
        /// To Download Camera Calibration Certificate
        /// </summary>
        private void OnDownloadCameraCalibrationCertficate()
        {
            try
            {
                string fileName = string.Empty;
                // The save dialog opens at the path returned by the file utility, with no
                // suggested file name. A cancelled dialog returns an empty path and nothing else
                // happens.
                string desktopFilepath = _fileUtilInstance?.GetOperatingSystemInstalledDrive();
                _cameraCalibrationExportPath = _messageService.ShowSaveFileDialog(desktopFilepath, FILTER_PDF_FILES, fileName);
                if (!(string.IsNullOrEmpty(_cameraCalibrationExportPath)))
                {
                    _messageService.ShowPleaseWaitHelper(LanguageLookup.GetString("DOWNLOADING_CAMERA_CALIBRATION_CERTIFICATE"));
                    // The chosen path stays in _cameraCalibrationExportPath for the worker's
                    // DoWork handler. The please-wait helper is hidden in the completion handler.
                    _backgroundWorkerUtil.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnDownloadCameraCalibrationCertficate", ex);
            }

        }

        /// <summary>
        /// To Check if Camera Calibration Certificate available or not
        /// </summary>
        private void CheckIfCameraCalibrationCertificateAvailable()
        {
            try
            {

                // A tool without the availability delegate cannot download the certificate. An
                // exception from the delegate is logged and leaves the flag as it was.
                if (Tool.CheckIfCalibrationCertificateExists == null)
                {
                    CanDownloadCameraCalibrationCertificate = false;
                    return;
                }
                CanDownloadCameraCalibrationCertificate = Tool.CheckIfCalibrationCertificateExists.Invoke(Tool);
            }

            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckIfCameraCalibrationCertificateAvailable", ex);
            }

        }

        /// <summary>
        /// On which the Camera Calibration Certificate downlaod happens in another thread.
        /// To Show a popup message based on the certifcate download status flag
        /// </summary>
        /// <param name="doWorkEventArgs"></param>
        private void BackgroundWorkerUtil_OnRunWorkerCompleted(RunWorkerCompletedEventArgs doWorkEventArgs)
        {
            try
            {
                 // Runs after DoWork. The shared result and path are reset after the message, so
                 // the next download starts from false and an empty path.
                 _messageService.HidePleaseWaitHelper();

                if (_cameraCalibrationCertificateDownloadResult)
                {

                    _messageService.Show(LanguageLookup.GetString("CAMERA_CALIBRATION_CERTIFICATE_DOWNLOAD_SUCCESS"), LanguageLookup.GetString("SUCCESS"),
                      MessageButton.OK, MessageImage.Information);
                }
                else
                {
                    _messageService.Show(LanguageLookup.GetString("CAMERA_CALIBRATION_CERTIFICATE_DOWNLOAD_FAILED"), LanguageLookup.GetString("STR_ERROR"),
                        MessageButton.OK, MessageImage.Error);
                }


                _cameraCalibrationCertificateDownloadResult = false;
                _cameraCalibrationExportPath = string.Empty;
            }

            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in BackgroundWorkerUtil_OnRunWorkerCompleted", ex);
            }


        }
        /// <summary>
        /// On Which the Camera Calibration Certificate downlaod happens
        /// to a specified location given by the user on a thread.
        /// When Completed , Based on the status, 
        /// the message is displayed by 'BackgroundWorkerUtil_OnRunWorkerCompleted'
        /// </summary>
        /// <param name="doWorkEventArgs"></param>
        private void BackgroundWorkerUtil_OnDoWork(DoWorkEventArgs doWorkEventArgs)
        {
            try
            {

                // Runs on the worker thread and only writes the shared result field, leaving the
                // UI message to the completion handler. A null delegate or any exception records
                // false.
                _cameraCalibrationCertificateDownloadResult = Tool.DownloadCameraCalibrationCertificate.Invoke(Tool, _cameraCalibrationExportPath);

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in BackgroundWorkerUtil_OnDoWork,while downloading camera calib certificate", ex);
                _cameraCalibrationCertificateDownloadResult = false;
            }
        }

        #endregion

        /// <summary>
        /// Check for wifi radio activation for gemini tool
        /// </summary>
        private void CheckGeminiRadioStatus()
        {
            var ct = _cancellationTokenSource.Token;

            Task.Factory.StartNew(async () =>
            {
                _countryCode = await GetCountryCodeBasedOnIP();
                ZenmeRexLogger.Logger.LogDebug($"CheckGeminiRadioStatus: Gemini tool wifiradio activation, checking for country");

                if (ct.IsCancellationRequested)
                {
                    return;
                }

                try
                {
                    if (_countryCode != null && _countryCode.Equals("US"))
                    {
                        ZenmeRexLogger.Logger.LogDebug($"CheckGeminiRadioStatus: Gemini tool wifiradio activation for US country");

                        if (Tool.ToolType is IActivateRadio activateRadio && !activateRadio.GetWifiRadioActivationStatus(Tool))
                        {
                            ZenmeRexLogger.Logger.LogDebug($"CheckGeminiRadioStatus: Gemini tool wifiradio activation for US country2");
                            AsyncUtils.ExecuteOnAsyncUIThread(() => SupportsActivateRadio = true);
                        }
                    }
                    else
                    {
                        ZenmeRexLogger.Logger.LogDebug($"CheckGeminiRadioStatus: Gemini tool wifiradio activation for non-US country");
                        var enableRadioTypes = Tool.ToolType.GetRadioTypes(Tool);
                        if (enableRadioTypes is IEnumerable<EnableType> enableRadioTypesNotNull && enableRadioTypesNotNull.Any())
                        {
                            ZenmeRexLogger.Logger.LogDebug($"CheckGeminiRadioStatus: Gemini tool wifiradio activation for non-US country2");
                            AsyncUtils.ExecuteOnAsyncUIThread(() => SupportsActivateRadio = true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CheckGeminiRadioStatus", ex);
                }
            }, ct);
        }


        /// <summary>
        /// Activate Pro tool
        /// </summary>
        private async void ActivateRadioCommandMethod()
        {
            try
            {
                // For TiS20+, TiS55+ and TiS75+, an analytics event is logged first. Activation
                // then goes ahead only if the tool's WiFi radio is inactive and the cached
                // internet flag is true, with the country fixed to US for the certificate request.
                // An already active radio just shows a notice.
                if (Tool.Model == "TiS20+" || Tool.Model == "TiS55+" || Tool.Model == "TiS75+")
                {
                    LogTrack logTrack = GetLogTrack();
                    // LogAsync is not awaited, so activation continues without waiting for the
                    // analytics call.
                    _analyticsService.LogAsync(LogTypes.DEVICE_CONNECTED, logTrack);
                    ZenmeRexLogger.Logger.LogDebug("Enter Activate Radio command in Toolviewmodel");
                    if (!Tool.ToolType.GetWifiActiveRadioStatus())
                    {
                        ZenmeRexLogger.Logger.LogDebug("Check internet connection to activate in Toolviewmodel");

                        if (!_isInternetConnectionAvailable)
                        {
                            await _messageService.Show(LanguageLookup.GetString("CONNECTION_LOST_MESSAGE"), LanguageLookup.GetString("RADIO_ACTIVATION_FAIL_CAPTION"), MessageButton.OK, MessageImage.None);
                            return;
                        }

                        string countryCode = "US";
                        await ProcessRadioActivation(countryCode);
                        return;
                    }
                    ZenmeRexLogger.Logger.LogDebug("Existing status in cameres is true in Toolviewmodel");
                    await _messageService.Show(LanguageLookup.GetString("RADIO_ALREADY_ACTIVATED"), LanguageLookup.GetString("RADIO_ACTIVATION"), MessageButton.OK, MessageImage.None);
                    return;
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("Entering Non-Rex family radio activation process");

                    // For other models, Gemini ones activate directly through the tool type, and
                    // the rest use the per-radio dialog flow unless the tool is disconnecting.
                    if (IsGeminiTool())
                    {
                        await SimplifiedRadioActivation();
                        return;
                    }
                    else
                    {
                        if (!_isDisconecting)
                            OnActivateToolExecute();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the analytics, service or tool calls is logged, and no
                // message is shown.
                ZenmeRexLogger.Logger.LogException("Exception occured in Activate Radio Method", ex);
            }
        }

        public bool IsGeminiTool()
        {
            // Exact match on the upper-cased model: 'TiX580' becomes 'TIX580' and matches, while
            // 'TiS20+' becomes 'TIS20+', which is not listed. A new list is built on every call.
            var geminiToolModels = new List<string> { "TI200", "TI300", "TI400", "TI450", "TI300+", "TI400+", "TI401", "TI480", "TI200P", "TI300P", "TI400P", "TI450P", "TI300+P", "TI400+P", "TI401P", "TI480P", "TIX500", "TIX520", "TIX560", "TIX501", "TIX580", "TIX580U", "TIS10", "TIS20", "TIS40", "TIS45", "TIS50", "TIS55", "TIS60", "TIS65", "TIS75", "TIS60+" };

            return geminiToolModels.Contains(Tool.Model.ToUpper());
        }


        private async Task ProcessRadioActivation(string countryCode)
        {
            ZenmeRexLogger.Logger.LogDebug("ToolViewModel > ProcessRadioActivation for tool model: " + Tool.Model);

            // The details from the measurement service decide the outcome. Null means the fetch
            // failed, and a non-SUCCESS status means no certificate exists for this model. On
            // SUCCESS, the WiFi, BLE, BTC and CnX wireless flags go to the tool type, and the user
            // is then asked to restart the camera.
            IActiveRadioDetails activeRadioCertificate = await _measurementService.GetActiveRadioDetails(countryCode, Tool.Model);

            if (activeRadioCertificate != null)
            {
                if (activeRadioCertificate.StatusCode == StatusCode.SUCCESS)
                {
                    ZenmeRexLogger.Logger.LogDebug("Received OK from measurement service to get radio details from API in Toolviewmodel for tool model: " + Tool.Model);

                    Tool.ToolType.ActivateRadio(Tool, activeRadioCertificate.WifiEnable, activeRadioCertificate.BleEnable, activeRadioCertificate.BtcEnable, activeRadioCertificate.CnxWirelessEnable);
                    ZenmeRexLogger.Logger.LogDebug("Radio activated successfully by using PTIPlugin");
                    await _messageService.Show(LanguageLookup.GetString("RADIO_ACTIVATION_RESTART_CAMERA"), LanguageLookup.GetString("RADIO_ACTIVATION"), MessageButton.OK, MessageImage.None);
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("Radio certificate is not available for too model" + Tool.Model);
                    await _messageService.Show(LanguageLookup.GetString("RADIO_ACTIVATION_CERTIFICATION_UNAVAILABLE"), LanguageLookup.GetString("RADIO_ACTIVATION"), MessageButton.OK, MessageImage.None);
                }
            }
            else
            {
                ZenmeRexLogger.Logger.LogDebug("Error occured while fetching certificate from service");
                await _messageService.Show(LanguageLookup.GetString("RADIO_ACTIVATION_CERTIFICATION_ERROR"), LanguageLookup.GetString("RADIO_ACTIVATION_FAIL_CAPTION"), MessageButton.OK, MessageImage.None);
            }
        }

        private async Task SimplifiedRadioActivation()
        {
            ZenmeRexLogger.Logger.LogDebug("Toolviewmodel simplified radio activation begin");

            // All four enable flags are passed as false. The tool type's boolean result alone
            // picks between the restart notice and the failure message.
            if (Tool.ToolType.ActivateRadio(Tool, false, false, false, false))
            {
                await _messageService.Show(LanguageLookup.GetString("RADIO_ACTIVATION_RESTART_CAMERA"), LanguageLookup.GetString("RADIO_ACTIVATION"), MessageButton.OK, MessageImage.None);
            }
            else
            {
                await _messageService.Show(LanguageLookup.GetString("RADIO_ACTIVATION_CERTIFICATION_UNAVAILABLE"), LanguageLookup.GetString("RADIO_ACTIVATION_FAIL_CAPTION"), MessageButton.OK, MessageImage.None);
            }

            ZenmeRexLogger.Logger.LogDebug("Toolviewmodel simplified radio activation end");
        }

        /// <summary>
        /// Get country code based on Ip
        /// </summary>
        private async Task<string> GetCountryCodeBasedOnIP()
        {
            ZenmeRexLogger.Logger.LogDebug("Enter into Get Country code to activate in GetCountryCodeBasedOnIP in Toolviewmodel");

            string globalIP = new WebClient().DownloadString("https://ipv4.icanhazip.com/");
            ZenmeRexLogger.Logger.LogDebug("Received globalIP from //ipv4.icanhazip.com/");
            if (string.IsNullOrEmpty(globalIP))
            {
                globalIP = new WebClient().DownloadString("https://icanhazip.com");
                ZenmeRexLogger.Logger.LogDebug("Received globalIP from //icanhazip.com/");
            }
            if (string.IsNullOrEmpty(globalIP))
            {
                globalIP = new WebClient().DownloadString("https://ipinfo.io/ip");
                ZenmeRexLogger.Logger.LogDebug("Received globalIP from //ipinfo.com/");
            }

            if (!string.IsNullOrEmpty(globalIP))
            {
                HttpClient httpClient = new HttpClient();

                string responseString = await httpClient.GetStringAsync(string.Format(GeoLocationURL, globalIP.Trim(), GeoLocationAccessKey));
                ZenmeRexLogger.Logger.LogDebug("CountryCode result using IP is: " + responseString.ToString());
                var responseJson = JsonConvert.DeserializeObject<IPGeographicalLocation>(responseString);
                ZenmeRexLogger.Logger.LogDebug("Received Country code to activate in GetCountryCodeBasedOnIP in Toolviewmodel: " + responseJson?.CountryCode);

                return responseJson.CountryCode;
            }
            ZenmeRexLogger.Logger.LogDebug("Global Ip Received null");

            return null;
        }

        private void CreateAssetTagSupportModels()
        {
            // Exact model names matched by IsAssetTaggingSupported. IsPocketThermalImager matches
            // the same four names as substrings.
            _lstAssetTagSupportModels.Add("PTi120");
            _lstAssetTagSupportModels.Add("TiS20+");
            _lstAssetTagSupportModels.Add("TiS55+");
            _lstAssetTagSupportModels.Add("TiS75+");
        }
        protected void ShowCnxDownloadProgressViewModel(string ProgressType, int progress)
        {
            // Relies on ToolType_OnFirmwareUpdateStart having created
            // _firmwareUpdateProgressViewModel. The progress value serves both as the bar value
            // and as the percent text.
            AsyncUtils.ExecuteOnAsyncUIThread(() =>
            {
                _firmwareUpdateProgressViewModel.ProgressValue = progress;
                _firmwareUpdateProgressViewModel.ProgressText = LanguageLookup.GetString("PERCENT_COMPLETED", progress);
            });
        }
        protected void CloseCnxDownloadProgressViewModel(string result)
        {
            // The dialog is closed and cleared first in every case. 'Success' disables further
            // updates and reports completion, 'Failed' re-enables them and shows an error, 'No'
            // re-enables them silently, and any other value disables them silently.
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                _firmwareUpdateProgressViewModel?.CloseViewModel(false);
                _firmwareUpdateProgressViewModel = null;
                if (result.Equals("Success"))
                {
                    EnableFirmwareUpdate = false;
                    _messageService.ShowInformation(LanguageLookup.GetString("FIRMWARE_UPDATE_FINISHED_INFO", Tool.Model), LanguageLookup.GetString("SELMETRA_FC_FIRMWARE_UPDATE_COMPLETE", Tool.Model));
                }
                else if (result.Equals("Failed"))
                {
                    EnableFirmwareUpdate = true;
                    _messageService.ShowError(LanguageLookup.GetString("DOWNLOAD_FAILED"), LanguageLookup.GetString("SELMETRA_FIRMWARE"));
                }
                else if (result.Equals("No"))
                {
                    EnableFirmwareUpdate = true;
                }
                else
                {
                    EnableFirmwareUpdate = false;
                }
            });
        }

        private bool OnDownloadCanExecute()
        {
            // Streaming cameras never download, and CnX tools only wait for the import service.
            // Other tools also need no disconnect, no memory cleaning and menu operations enabled.
            // For example, CanPerformMenuOperation is false during DownloadFromTool, so a second
            // download cannot start.
            if (IsStreamingCamera())
            {
                return false;
            }
            else if (Tool.IsCnxTool)
            {
                return (!_importService.IsDownloading);
            }
            return (!_importService.IsDownloading) && !_isDisconecting && !Tool.IsMemoryBeingCleaned && this.CanPerformMenuOperation;
        }

        private bool OnRegisterToolCanExecute()
        {

            return _isInternetConnectionAvailable;
        }

        private bool OnRemoteControlCanExecute()
        {
            // Checked in order: CnX tools never; names equal to 'Phantom Camera' or starting with
            // 'RSE' only while their toggles return false; the PTi family never; every other tool
            // always.
            if (Tool.IsCnxTool)
            {
                return false;

            }
            else if (Tool.Name.Equals("Phantom Camera"))
            {
                return !_featureToggleService.IsFeatureToBeToggled(PHANTOM_SUPPORT_FEATURE_TOGGLE);
            }
            else if (Tool.Name.StartsWith("RSE"))
            {
                return !_featureToggleService.IsFeatureToBeToggled(CREED_SUPPORT_FEATURE_TOGGLE);
            }
            else if (IsPocketThermalImager)
            {
                //Remote control needs to be disabled for PTi120. 
                return false;
            }
            return true;
        }
        /// <summary>
        /// downloads measurement file
        /// </summary>
        public async void DownloadFromTool()
        {
            try
            {
                // Menu operations are disabled for the whole flow, which also keeps
                // OnDownloadCanExecute false. The finally block restores them and restarts camera
                // refreshing, even when the user cancels the first dialog.
                CanPerformMenuOperation = false;
                // don't allow live streaming to start while the download window is open
                await Tool.StopRefreshingAvailableCamera();

                // The action dialog chooses between downloading everything and picking files. Any
                // result but true returns, which still runs the finally block.
                var selectAction = new SelectToolActionViewModel(Tool);
                bool? showSelectActionDialog = _uiVisualizerService.ShowDialog(selectAction);

                if (showSelectActionDialog == true)
                {
                    ActionType actionType = selectAction.SelectedAction;
                    IEnumerable<IToolFile> selectedFiles = null;

                    if (actionType == ActionType.DownloadAll)
                    {
                        // DownloadAll lists every file behind a please-wait helper. An empty
                        // memory shows a notice and leaves nothing to download.
                        _messageService.ShowPleaseWaitHelper(LanguageLookup.GetString("FETCHING_MEASUREMENTS"));

                        selectedFiles = await Tool.GetDirectoryContentsAsync();

                        _messageService.HidePleaseWaitHelper();

                        if (!selectedFiles.Any())
                        {
                            await _messageService.Show(LanguageLookup.GetString("CAMERA_MEMORY_EMPTY"), LanguageLookup.GetString("DOWNLOAD"), MessageButton.OK, MessageImage.None);
                        }
                    }
                    else if (actionType == ActionType.SelectFiles)
                    {
                        _messageService.ShowPleaseWaitHelper(LanguageLookup.GetString("FETCHING_MEASUREMENTS"));

                        IEnumerable<IToolFile> files;
                        bool acousticImager = false;
                        // Models containing any of these acoustic-imager names after upper-casing
                        // are listed by directory instead of by file.
                        if (Tool.Model.ToUpper().Contains("II900") || Tool.Model.ToUpper().Contains("II905") || Tool.Model.ToUpper().Contains("II910") || Tool.Model.ToUpper().Contains("II915") || Tool.Model.ToUpper().Contains("II500") || Tool.Model.ToUpper().Contains("II1030") || Tool.Model.ToUpper().Contains("II1050"))
                        {
                            acousticImager = true;
                            files = await Tool.GetDirectoriesAsync();
                        }
                        else
                        {
                            files = await Tool.GetDirectoryContentsAsync();
                        }
                        _messageService.HidePleaseWaitHelper();

                        if (!files.Any())
                        {
                            await _messageService.Show(LanguageLookup.GetString("CAMERA_MEMORY_EMPTY"), LanguageLookup.GetString("DOWNLOAD"), MessageButton.OK, MessageImage.None);
                        }
                        else
                        {
                            var viewModel = new ToolFilesViewModel(Tool, files);

                            showSelectActionDialog = _uiVisualizerService.ShowDialog(viewModel);
                            if (showSelectActionDialog == true)
                            {
                                // On an acoustic imager, a chosen directory is expanded into its
                                // files. Otherwise the individually selected files are used.
                                if (acousticImager && viewModel.IsDirectorySelected)
                                {
                                    selectedFiles = await viewModel.GetFilesFromSelectedDirectories();
                                }
                                else
                                {
                                    selectedFiles = viewModel.SelectedFiles;
                                }
                            }
                        }
                    }

                    // A null selection (cancelled) or an empty set skips the download. ToList
                    // hands PerformDownload a mutable list that GetRequiredFiles may shrink.
                    if (selectedFiles?.Any() == true)
                    {
                        await PerformDownload(Tool, selectedFiles.ToList());
                    }
                }

                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Hides the please-wait helper in case the failure happened while it was showing.
                _messageService.HidePleaseWaitHelper();
                ZenmeRexLogger.Logger.LogException(nameof(DownloadFromTool), ex);
            }
            finally
            {
                await Tool.StartRefreshingAvailableCamera();
                CanPerformMenuOperation = true;
                UpdateActivityTracker();
            }
        }


        private void ImportServiceOnDownloadCompleted(object sender, Dictionary<AddMeasurementFailureReason, List<string>> e)
        {
            // Re-queries the Download command once the import service reports completion. The
            // failure dictionary is not inspected.
            Download?.CanExecute(null);
        }

        #endregion PrivteMethods
        #region Helper

        /// <summary>
        /// Downloads all the files from the Connected tool
        /// </summary>
        /// <param name="tool">Contains the information of the connected tool from which files need to be downloaded</param>
        /// <param name="files"> List of files containing relevant information of all the files present on the tool</param>
        private async Task PerformDownload(ITool tool, IList<IToolFile> files)
        {
            // The folder dialog starts at the configured measurements folder. Cancelling returns
            // an empty string and ends the download.
            string measurementDownloadLocation = _messageService.OpenFolderBrowserDialog(_settingsManager.MeasurementsFolder);
            if (string.IsNullOrEmpty(measurementDownloadLocation))
            {
                return;
            }
            ZenmeRexLogger.Logger.LogDebug("User selected Location to keep downloaded files:" + measurementDownloadLocation);
            ZenmeRexLogger.Logger.LogDebug("User downloading " + files.Count.ToString() + " files from tools");
            // Skipped duplicates are removed here, so a selection where every file is skipped ends
            // the method before any progress window appears.
            files = GetRequiredFiles(files, measurementDownloadLocation);
            ZenmeRexLogger.Logger.LogDebug("User selects " + files.Count.ToString() + " files after checking Rename or skip file");
            if (!files.Any())
            {
                return;
            }

            //Start Displaying the progressBar before the Download Starts for the selected files of the Tool.
            DownloadProgressService downloadProgressService = new DownloadProgressService(_importService, AsyncUtilsSingleton.Instance);

            // The progress service is created just before this call and ended after it returns.
            // The returned list holds only the files actually downloaded.
            IList<IToolFile> filesDownloaded = await _importService.DownloadFromToolToLocalDrive(tool, files, measurementDownloadLocation);

            // close the progress window when the download of all the the Tool's file completes.
            downloadProgressService?.EndDownloadProgress();

            ZenmeRexLogger.Logger.LogDebug("Actual files downloaded is " + filesDownloaded.Count().ToString());

            // Deletion is offered only for tools that support it, only when the user did not
            // cancel the download, and only if at least one file arrived. Only the downloaded
            // files are passed, together with the chosen folder.
            if (tool.ToolType.SupportsDelete && !_importService.DownloadCancelled && filesDownloaded.Any())
            {
                //Ask user to delete the files downloaded from the camera
                ZenmeRexLogger.Logger.LogDebug("User selects downloaded files to deleted");
                await _importService.DeleteFromTool(tool, filesDownloaded, false, measurementDownloadLocation);
            }
        }
        #region LaunchManual
        /// <summary>
        /// Executes the Process
        /// </summary>
        /// <param name="fileName"></param>
        private void ExecuteProcess(string fileName)
        {
            // Only FileName is set, so the address or path given is handed as-is to a new
            // ProcessExecutor.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = fileName
            };

            IProcessExecutor processExecutor = new ProcessExecutor();

            processExecutor.StartProcess(startInfo);
        }
        #endregion
        #region Download CnX Live Data

        /// <summary>
        /// Displays the CnX Live Data Stream View
        /// </summary>
        private void DisplayCnxLiveData()
        {
            // For non-CnX tools this does nothing. The live-data view model is shown modally and
            // disposed once the dialog closes.
            if (Tool.IsCnxTool)
            {
                EeVeeLiveDataViewModel eeVeeLiveDataViewModel = new EeVeeLiveDataViewModel(Tool, AsyncUtilsSingleton.Instance);
                this.GetServiceLocator().ResolveType<IUIVisualizerService>().ShowDialog(eeVeeLiveDataViewModel);
                eeVeeLiveDataViewModel.Dispose();
            }
        }
        #endregion
        #endregion Helper


    }
}
