/*
 * Runs the main window of the desktop app. The constructor pulls services from the Catel service
 * locator and loads the signed-in user's temperature and length units into the settings manager.
 * It then builds the menu relay commands and sets which tabs, trackers and export options are
 * shown, using feature toggles and the user's role. Commands open modal dialogs through the UI
 * visualizer, or open web addresses taken from app settings with Process.Start. Sign-out and exit
 * first check for a running download, and update checks run both from the menu and automatically
 * after the Loaded command. Shared state such as _currentUser and _canOpenWebUrl, which is kept
 * current by connectivity events and gates the web commands, links these paths, and Dispose
 * detaches the event handlers and disposes the tools tab.
 */
using Catel;
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Logger;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.NetworkMonitor.InternetConnectivityService;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Language;
using ZenmeRex.Utils.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.ModelEntities.Analytics.Default;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// View model behind the main window; it subscribes to longer-lived services, so its owner must
    /// call Dispose to remove those handlers.
    /// </summary>
    public class MainViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        private readonly ISettingsManager _settingsManager;
        private readonly IDataAccessLayer _dataAccessLayer;
        private readonly IEnumMappingService _enumMappingService;
        private readonly IMembershipService _membershipService;
        private readonly ISoftwareUpdateManager _softwareUpdateManager;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IApplicationAuthenticationProvider _authenticationProvider;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IFeatureToggleService _featureToggleService;  
        private readonly IApplicationMessageService _applicationMessageService;
        private readonly IZenmeRexClient _zenmeRexClient;
        private readonly IUIVisualizerService _uIVisualizerService;
        private readonly ToolsTabViewModel _toolsTabViewModel;
        /// <summary>
        /// Fixed help address opened by OnFcHelpClick; the other web targets are read from app
        /// settings instead.
        /// </summary>
        private const string FC_HELP_URL = "https://help.example/resources/quickstart/handheld-tools/";
        private bool _isTabVisible;
        private bool _isDevExpressReportsTabVisible;
        /// <summary>
        /// Starts true, so the assets area is visible unless AssetVisibility is set to false.
        /// </summary>
        private bool _isAssetVisible = true;
        private bool _assetTabEnable;
        private bool _canOpenWebUrl;
        /// <summary>
        /// Subscribed in the constructor and unsubscribed in Dispose; its event keeps
        /// _canOpenWebUrl current.
        /// </summary>
        private IInternetConnectivityService _internetConnectivityService;
        /// <summary>
        /// Set in the constructor and refreshed after the settings dialog closes;
        /// ShowOrHideActivityTracker writes its coach mark counts, which CheckForPendingActions
        /// later reads.
        /// </summary>
        private IUser _currentUser;
        private AssetsTabControlViewModel _assetsTabControlViewModel;
        private CoachmarkTrackerViewModel _coachmarkTrackerViewModel;
        /// <summary>
        /// Counts right-clicks on the user name; OnUserNameRightClickClicked resets it to 0 when it
        /// reaches 5.
        /// </summary>
        private int ClickCount { get; set; }


        /// <summary>
        /// The sender carries the toggled feature's name as a string. "Asset Pricing 12 Months"
        /// makes bindings re-read IsAssetTrialBannerRequired. "DevExpressReports" recomputes the
        /// tab's visibility, which is shown only while that feature is not toggled.
        /// </summary>
        private void FeatureService_OnFeatureToggleChanged(object sender, EventArgs e)
        {
            var featureSender = sender as string;
            if ((sender as string).Equals("Asset Pricing 12 Months"))
            {
                RaisePropertyChanged("IsAssetTrialBannerRequired");
            }
            
            if (featureSender.Equals("DevExpressReports"))
            {
                IsDevExpressReportsTabVisible = !_featureToggleService.IsFeatureToBeToggled("DevExpressReports");
            }
        }

        #region Activity tracker

        /// <summary>
        /// Defaults to showing the tracker until ShowOrHideActivityTracker decides from the coach
        /// mark count.
        /// </summary>
        private bool _showTracker = true;

        public CoachmarkTrackerViewModel CoachmarkTrackerViewModel
        {
            get { return _coachmarkTrackerViewModel; }
            set { _coachmarkTrackerViewModel = value; }
        }

        public bool ShowTracker
        {
            get { return _showTracker; }
            set
            {
                _showTracker = value;
                RaisePropertyChanged("ShowTracker");
            }
        }

        public ICommand ToggleShowTrackerCommand { get; set; }

        /// <summary>
        /// Hides the tracker and detaches itself from the close event;
        /// ToggleShowTrackerCommandExecute reattaches it when the tracker is shown again.
        /// </summary>
        private void CoachmarkTrackerViewModel_CloseActivityTracker(object sender, EventArgs e)
        {
            ShowTracker = false;
            CoachmarkTrackerViewModel.CloseActivityTracker -= CoachmarkTrackerViewModel_CloseActivityTracker;
        }

        private void ToggleShowTrackerCommandExecute(object obj)
        {
            ShowTracker = true;
            CoachmarkTrackerViewModel.CloseActivityTracker += CoachmarkTrackerViewModel_CloseActivityTracker;
        }

        private void CheckForPendingActions()
        {
            // True only when fewer than 5 coach marks were recorded and the tracker still reports
            // pending actions; for example, a count of 5 gives false whatever the tracker says.
            HasPendingActions = _currentUser.CoachMarkCount < 5 && CoachmarkTrackerViewModel.CheckIfAnyActionsArePending();
        }

        /// <summary>
        /// Starts true until the constructor calls CheckForPendingActions.
        /// </summary>
        private bool _hasPendingActions = true;

        public bool HasPendingActions
        {
            get { return _hasPendingActions; }
            set
            {
                _hasPendingActions = value;
                RaisePropertyChanged("HasPendingActions");
            }
        }
        #endregion

        #region FC Help
        public ICommand FcHelpClick { get; }
        #endregion

        public ToolsTabViewModel ToolsTabViewModel
        {
            get { return _toolsTabViewModel; }
        }

        #region Command

        /// <summary>
        /// Raised with null sender and arguments from LoadedCommandMethod; RaiseSignoutEvent is
        /// raised the same way by the sign-out flow.
        /// </summary>
        public event EventHandler RaiseLoadedEvent;
        public event EventHandler RaiseSignoutEvent;
        public ICommand UnLoadedCommand { get; }
        private ReportsTabViewModel _reportsTabViewModelInstance;
        public ReportsTabViewModel ReportsTabViewModelInstance
        {
            get { return _reportsTabViewModelInstance; }
            set { _reportsTabViewModelInstance = value; }
        }

        public ICommand LoadedCommand { get; }

        #endregion Command

        public ICommand PurchaseLicenseCommand { get; }
        public ICommand SetAssetTrialDetailsCommand { get; }

        #region Properties

        /// <summary>
        /// Static, so it is shared by all instances; it is false until ShowOrHideActivityTracker
        /// sets it.
        /// </summary>
        public static bool ShowActivityTracker { get; private set; }

        /// <summary>
        /// Runs when the view unloads and logs the user out through a freshly resolved membership
        /// service.
        /// </summary>
        private void UnLoadedCommandMethod(object obj)
        {
            IMembershipService membershipService = ServiceLocator.ResolveType<IMembershipService>();
            membershipService.Logout();
        }

        public AssetsTabControlViewModel AssetsTabControlViewModel
        {
            get { return _assetsTabControlViewModel; }
            set { _assetsTabControlViewModel = value; }
        }

        /// <summary>
        /// Always false while "Asset Pricing 12 Months" is toggled; otherwise true only when the
        /// trial expiry is at least one whole day ahead. For example, 3 days left gives true, while
        /// an expiry of today gives 0 and false.
        /// </summary>
        public bool IsAssetTrialBannerRequired
        {
            get
            {
                if (_featureToggleService.IsFeatureToBeToggled("Asset Pricing 12 Months"))
                {
                    return false;
                }
                if (GetAssetFreeTrialExpDays() > 0)
                {
                    return true;
                }
                return false;
            }
        }

        private string _assetTrialDetails;
        /// <summary>
        /// Built lazily: the first read, or any read while the text is null or empty, calls
        /// SetAssetTrialDetails, which assigns through the setter and raises the change
        /// notification.
        /// </summary>
        public string GetAssetTrialDetails
        {
            get
            {
                if (string.IsNullOrEmpty(_assetTrialDetails))
                {
                    SetAssetTrialDetails();
                }
                return _assetTrialDetails;
            }
            set
            {
                _assetTrialDetails = value;
                RaisePropertyChanged("GetAssetTrialDetails");
            }
        }

        private string _currentUserName;

        /// <summary>
        /// The getter reads the name from _currentUser, so callers refresh _currentUser before
        /// assigning here; the assignment only raises the change so bindings re-read it, as
        /// OnOpenSettingsExecute does.
        /// </summary>
        public string CurrentUserName
        {
            get { return _currentUser.FullName; }
            set
            {
                _currentUserName = value;
                RaisePropertyChanged("CurrentUserName");
            }
        }


        public bool AssetVisibility
        {
            get
            {
                return _isAssetVisible;
            }
            set
            {
                _isAssetVisible = value;
                RaisePropertyChanged("AssetVisibility");
            }
        }

        public bool AssetTabEnable
        {
            get
            {
                return _assetTabEnable;
            }
            set
            {
                _assetTabEnable = value;
                RaisePropertyChanged("AssetTabEnable");
            }
        }

        public bool IsTabVisible
        {
            get
            {
                return _isTabVisible;
            }
            set
            {
                _isTabVisible = value;
                RaisePropertyChanged("IsTabVisible");
            }
        }

        public bool IsDevExpressReportsTabVisible
        {
            get
            {
                return _isDevExpressReportsTabVisible;
            }
            set
            {
                _isDevExpressReportsTabVisible = value;
                RaisePropertyChanged("IsDevExpressReportsTabVisible");
            }
        }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Order matters here: _currentUser must be set before the unit lookups and tracker setup
        /// that use its UserId, and the feature toggle service before any visibility is read from
        /// it.
        /// </summary>
        public MainViewModel()
        {
            ZenmeRexLogger.Logger.LogDebug("MainViewModel ctor Begin");
            var dataAccessFactory = ServiceLocator.ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dataAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            _zenmeRexClient = ServiceLocator.ResolveType<IZenmeRexClient>();
            _authenticationProvider =ServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider)) as IApplicationAuthenticationProvider;
            _enumMappingService = ServiceLocator.ResolveType<IEnumMappingService>();

            var fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();

            _internetConnectivityService = fcServicesFactory.GetFcService<IInternetConnectivityService>();
            // Snapshot of connectivity at start; later changes arrive through
            // InternetConnectionChanged.
            _canOpenWebUrl = _internetConnectivityService.CheckForInternetConnection();
            _internetConnectivityService.InternetConnectionChanged += InternetConnectivityService_ConnectionChangedEvent;
            _applicationMessageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _uIVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _softwareUpdateManager = ServiceLocator.ResolveType<ISoftwareUpdateManager>();
            _membershipService = ServiceLocator.ResolveType<IMembershipService>();
            _analyticsService = ServiceLocator.ResolveType<IMixPanelAnalytics>();

            // Every database lookup below uses this user's UserId, so the provider must already
            // hold a signed-in user.
            _currentUser = _authenticationProvider.CurrentUser;

            // The stored integer, 0 if nothing is written to the out parameter, is cast directly
            // to the enum, so the database values must match the enum's numeric values; the length
            // unit below works the same way.
            var temperatureUnitInDb = 0;
            _dataAccessLayer.GetUserTemperatureUnit(_currentUser.UserId,out temperatureUnitInDb);
            _settingsManager.SpecifiedTemparatureUnit = (TemparatureUnit) temperatureUnitInDb;

            var lenghtUnitInDb = 0;
            _dataAccessLayer.GetUserLengthUnit(_currentUser.UserId, out lenghtUnitInDb);
            _settingsManager.SpecifiedLengthUnit = (LengthUnit)lenghtUnitInDb;



            var commandManager = ServiceLocator.ResolveType<ICommandManager>();
            About = new RelayCommand(param => OnAboutExecute());
            // Feedback, OpenFcWeb, FcHelpClick and RequestDataExport use CanOpenWebUrl, so they
            // are enabled only while _canOpenWebUrl is true.
            Feedback = new RelayCommand(param => OnGiveFeedbackExecute(), CanOpenWebUrl);
            SignOut = new RelayCommand(param => OnSignOutExecute());
            OpenFcWeb = new RelayCommand(param => OnOpenFcWebExecute(), CanOpenWebUrl);
            OpenSettings =  new RelayCommand(param => OnOpenSettingsExecute());
            OpenWebManual = new RelayCommand(param => OnOpenWebManual());
            CheckForUpdates = new RelayCommand(param => OnCheckForUpdates());
            Exit = new RelayCommand(param => OnExitExecute());
            FeatureToggle = new RelayCommand(param => OnFeatureToggle());
            PurchaseLicenseCommand = new RelayCommand(param => OnPurchaseLicenseExecute());
            SetAssetTrialDetailsCommand = new RelayCommand(param => SetAssetTrialDetails());
            UserNameRightClickClicked = new RelayCommand(param => OnUserNameRightClickClicked());

            // Only About is registered with the Catel command manager, under the name "About".
            commandManager.RegisterCommand("About", About, this);
            _toolsTabViewModel = new ToolsTabViewModel();

            //To Show/Hide Reports Tab
            _featureToggleService = ServiceLocator.ResolveType(typeof(IFeatureToggleService)) as IFeatureToggleService;
            // A toggled feature is hidden, so each visibility flag is the negation of
            // IsFeatureToBeToggled.
            IsTabVisible = !_featureToggleService.IsFeatureToBeToggled("Reports");
            IsDevExpressReportsTabVisible = !_featureToggleService.IsFeatureToBeToggled("DevExpressReports");

            SyncStatus = new RelayCommand(param => OnSyncStatusExecute());
            CheckForUpdateAuto = new RelayCommand(param => CheckForUpdatesAuto());
            _assetsTabControlViewModel = new AssetsTabControlViewModel(AsyncUtilsSingleton.Instance);
            // AssetTabEnable keeps its default false when "Assets" is toggled.
            if (!_featureToggleService.IsFeatureToBeToggled("Assets"))
            {
                AssetTabEnable = true;
            }
            // The tracker is created and subscribed before ShowOrHideActivityTracker and
            // CheckForPendingActions, which both rely on it or on the counts it sets up.
            CoachmarkTrackerViewModel = new CoachmarkTrackerViewModel(AsyncUtilsSingleton.Instance);
            CoachmarkTrackerViewModel.CloseActivityTracker += CoachmarkTrackerViewModel_CloseActivityTracker;
            ShowOrHideActivityTracker();



            ToggleShowTrackerCommand = new RelayCommand(ToggleShowTrackerCommandExecute);
            // Must follow ShowOrHideActivityTracker, which loads the CoachMarkCount that this
            // check compares against 5.
            CheckForPendingActions();
            UnLoadedCommand = new RelayCommand(UnLoadedCommandMethod);
            LoadedCommand = new RelayCommand(LoadedCommandMethod);
           // FC Help
            FcHelpClick = new RelayCommand(OnFcHelpClick, CanOpenWebUrl);
            //End FC Help
            RequestDataExport = new RelayCommand(param => OnRequestDataExportExecute(), CanOpenWebUrl);
            // Depends on the feature toggle service and the current user's role, both resolved
            // above.
            UpdateDataExportVisibility();
            if (ReportsTabViewModelInstance == null)
            {
                ReportsTabViewModelInstance = new ReportsTabViewModel();
            }
            ZenmeRexLogger.Logger.LogDebug("MainViewModel ctor End");
        }

        #endregion Constructors

        #region Commands

        public ICommand About { get; private set; }
        public ICommand Feedback { get; private set; }


        /// <summary>
        /// Asks the web client to refresh its cached feedback issues; it is called from the Loaded
        /// command.
        /// </summary>
        private void LoadFeedbackIssues()
        {
            _zenmeRexClient.UpdateFeedbackIssuesCacheData();
        }

        /// <summary>
        /// Open About windows with app info and release notes.
        /// </summary>
        private void OnAboutExecute()
        {
            _uIVisualizerService.ShowDialog(new AboutViewModel());
        }

        /// <summary>
        /// Open Give feedback screen to submit issues.
        /// </summary>
        private void OnGiveFeedbackExecute()
        {
            _uIVisualizerService.ShowDialog(new GiveFeedbackViewModel());
        }

        public ICommand SignOut { get; set; }

        /// <summary>
        /// With a download running, the user is asked Yes, No or Cancel. Cancel stays signed in.
        /// Yes cancels the download and raises the sign-out event without the logout confirmation
        /// or the membership Logout call. No falls through to the normal confirmation. An OK there
        /// logs out and then raises the sign-out event.
        /// </summary>
        public async void OnSignOutExecute()
        {
            var messageService = ServiceLocator.ResolveType<IApplicationMessageService>();

            var iImportService = ServiceLocator.ResolveType<IImportService>();

            if (iImportService.IsDownloading)
            {
                var result = await messageService.Show(LanguageLookup.GetString("CANT_LOG_OUT_BECAUSE_DOWNLOAD_IN_PROGRESS"), LanguageLookup.GetString("DOWNLOAD_PROGRESS"), MessageButton.YesNoCancel);
                if (result == MessageResult.Cancel)
                    return;

                if (result == MessageResult.Yes)
                {
                    iImportService.CancelDownload();
                    RaiseSignoutEvent?.Invoke(null, null);
                    return;
                }
            }

            if (await messageService.Show(LanguageLookup.GetString("CONFIRM_LOGOUT"),
                                          LanguageLookup.GetString("LOGOUT"),
                                          MessageButton.OKCancel) == MessageResult.OK)
            {
                var membershipService = ServiceLocator.ResolveType<IMembershipService>();
                membershipService.Logout();

                RaiseSignoutEvent?.Invoke(null, null);
            }
        }

        public ICommand OpenFcWeb { get; set; }

        /// <summary>
        /// Opens the "SelmetraWeb" app setting address, then records an analytics event for it.
        /// </summary>
        public void OnOpenFcWebExecute()
        {
            Process.Start(new ProcessStartInfo(ConfigurationManager.AppSettings["SelmetraWeb"]));
            LogFcWebActions();
        }

        public ICommand OpenSettings { get; set; }

        /// <summary>
        /// The dialog is modal; afterwards the current user is read again from the provider so that
        /// a changed name reaches the binding through CurrentUserName.
        /// </summary>
        public void OnOpenSettingsExecute()
        {
            _uIVisualizerService.ShowDialog(new SettingsViewModel());
            _currentUser = _authenticationProvider.CurrentUser;
            CurrentUserName = _currentUser?.FullName;
        }

        public ICommand OpenWebManual { get; set; }

        public void OnOpenWebManual()
        {
            Process.Start(new ProcessStartInfo(ConfigurationManager.AppSettings["SelmetraManual"]));
        }

        public ICommand CheckForUpdates { get; set; }

        /// <summary>
        /// Both checks run up front. A force or soft update opens the web update dialog: a null
        /// result does nothing more, true exits the app, and then the slim dialog opens only if a
        /// slim update exists and download was not pressed. A slim update on its own opens the slim
        /// dialog. Only when both checks return None does the up-to-date message appear.
        /// </summary>
        private async void OnCheckForUpdates()
        {
            var checkForUpdateResult = _softwareUpdateManager.CheckForNewUpdates();
            var slimResult = _softwareUpdateManager.CheckForSlimUpdates();

            if (checkForUpdateResult == UpdateType.ForceUpdate || checkForUpdateResult == UpdateType.SoftUpdate)
            {
                var downloadWebUpdateView = new WebUpdateViewModel(new ProcessExecutor());
                bool? showResult = _uIVisualizerService.ShowDialog(downloadWebUpdateView);
                
                if (showResult != null)
                {
                    if (showResult == true)
                    {
                        await App.ExitSingleInstance();
                    }

                    if (slimResult != UpdateType.SlimUpdate)
                        return;

                    if (!downloadWebUpdateView.IsDownloadPressed)
                    {
                        _uIVisualizerService.ShowDialog(new SlimUpdateViewModel(new ProcessExecutor()));
                    }
                }
            }
            else if (slimResult == UpdateType.SlimUpdate)
            {
                _uIVisualizerService.ShowDialog(new SlimUpdateViewModel(new ProcessExecutor()));
            }
            else if (slimResult == UpdateType.None && checkForUpdateResult == UpdateType.None)
            {
                //This message will show when user Check for UPdate from Menu
                await _applicationMessageService.ShowInformation(LanguageLookup.GetString("UP_TO_DATE"), LanguageLookup.GetString("ZENMEREX_UPDATE"));
            }
        }

        /// <summary>
        /// Detaches the connectivity and feature toggle handlers so the long-lived services stop
        /// calling this instance, and disposes the tools tab.
        /// </summary>
        public void Dispose()
        {
            _internetConnectivityService.InternetConnectionChanged -= InternetConnectivityService_ConnectionChangedEvent;
            _featureToggleService.OnFeatureToggleChanged -= FeatureService_OnFeatureToggleChanged;
            _toolsTabViewModel.Dispose();
        }

        public ICommand Exit { get; set; }

        /// <summary>
        /// Subtracts today's UTC date from the trial expiry; TimeSpan.Days drops the fractional
        /// day. For example, an expiry on the 10th at midnight with today the 7th gives 3, and an
        /// expiry later the same day gives 0. Past dates give negative values.
        /// </summary>
        private int GetAssetFreeTrialExpDays()
        {
            TimeSpan diff = _authenticationProvider.CurrentUser.AssetFreeTrailExp - DateTime.UtcNow.Date;
            return diff.Days;
        }

        /// <summary>
        /// Same download prompt as sign-out: Cancel keeps the app open, Yes cancels the download,
        /// and No exits while leaving the download alone.
        /// </summary>
        private async void OnExitExecute()
        {
            var iImportService = ServiceLocator.ResolveType<IImportService>();

            if (iImportService.IsDownloading)
            {
                var messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
                var result = await messageService.Show(LanguageLookup.GetString("CANT_CLOSE_APP_BECAUSE_DOWNLOAD_IN_PROGRESS"), LanguageLookup.GetString("DOWNLOAD_PROGRESS"), MessageButton.YesNoCancel);
                if (result == MessageResult.Cancel)
                    return;

                if (result == MessageResult.Yes)
                    iImportService.CancelDownload();
            }
                
            await App.ExitSingleInstance();
        }

        /// <summary>
        /// Opens the same "SelmetraWeb" address as OpenFcWeb, but records no analytics.
        /// </summary>
        private void OnPurchaseLicenseExecute()
        {
            Process.Start(new ProcessStartInfo(ConfigurationManager.AppSettings["SelmetraWeb"]));
        }

        /// <summary>
        /// Formats the localized trial text with the number of days from GetAssetFreeTrialExpDays.
        /// </summary>
        private void SetAssetTrialDetails()
        {
            GetAssetTrialDetails = LanguageLookup.GetString("ASSETS_TRAIL_NOTIFICATION", GetAssetFreeTrialExpDays());
        }

        public ICommand FeatureToggle { get; private set; }

        private void OnFeatureToggle()
        {
            _uIVisualizerService.ShowDialog(new FeatureTogglesUpdateViewModel());
        }

        public ICommand UserNameRightClickClicked { get; set; }

        /// <summary>
        /// Hidden shortcut: clicks 1 to 4 do nothing, and the fifth opens the feature toggle dialog
        /// and resets the counter.
        /// </summary>
        private void OnUserNameRightClickClicked()
        {
            ClickCount++;
            
            if (ClickCount == 5)
            {
                _uIVisualizerService.ShowDialog(new FeatureTogglesUpdateViewModel());
                ClickCount = 0;
            }
        }

        public ICommand SyncStatus { get; set; }

        private void OnSyncStatusExecute()
        {
        }

        public ICommand CheckForUpdateAuto { get; set; }

        /// <summary>
        /// Exceptions raised while building the event or starting LogAsync are logged rather than
        /// thrown; the returned task is not awaited, so later failures inside it are not caught
        /// here.
        /// </summary>
        private void LogFcWebActions()
        {
            try
            {
                var logTrack = GetLogTrack();
                _analyticsService.LogAsync(LogTypes.Track, logTrack);
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("LogFcWebActions", exception);
            }
        }

        /// <summary>
        /// Event properties merge the general super-set data with the product information into one
        /// dictionary.
        /// </summary>
        private LogTrack GetLogTrack()
        {
            var logTrack = new LogTrack
            {
                Event = "Open FC Web App"
            };

            var eventData = new Dictionary<string, object>();
            eventData.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            eventData.AddRange(_mixPanelService.GetProductInformation(), true);
            logTrack.Properties = eventData;
            return logTrack;
        }

        /// <summary>
        /// Runs after the view loads. Unlike the menu check, a soft update prompts only when the
        /// settings require automatic updates, and nothing is shown when no update exists.
        /// </summary>
        private async void CheckForUpdatesAuto()
        {
            var checkForUpdateResult = _softwareUpdateManager.CheckForNewUpdates();
            var slimResult = _softwareUpdateManager.CheckForSlimUpdates();

            if (checkForUpdateResult == UpdateType.ForceUpdate ||
                (checkForUpdateResult == UpdateType.SoftUpdate && _settingsManager.IsAutomaticUpdateRequired()))
            {
                var webUpdateViewModel = new WebUpdateViewModel(new ProcessExecutor());
                bool? showResult = _uIVisualizerService.ShowDialog(webUpdateViewModel);
                
                if (showResult != null)
                {
                    if (showResult == true)
                    {
                        await App.ExitSingleInstance();
                    }
                    if (slimResult != UpdateType.SlimUpdate)
                        return;

                    if(!webUpdateViewModel.IsDownloadPressed)
                    {
                        _uIVisualizerService.ShowDialog(new SlimUpdateViewModel(new ProcessExecutor()));
                    }
                }
            }
            else if (slimResult == UpdateType.SlimUpdate)
            {
                _uIVisualizerService.ShowDialog(new SlimUpdateViewModel(new ProcessExecutor()));
            }
        }

        /// <summary>
        /// The stored notification count limits this to one display per user: any nonzero count
        /// returns at once. Unsubscribed users see nothing, and the count is raised only for the
        /// "FC Assets - Original User" license. An extended free trial shows the days left, and an
        /// extended paid license shows its end date formatted as "MMM dd, yyyy". Other states show
        /// nothing and keep the count.
        /// </summary>
        private void ShowAssetLicenseUpgradeMessage()
        {
            int dbNotificationCount =
                _dataAccessLayer.GetAssetsLicenseNotificationCount(_authenticationProvider.CurrentUser.UserId);
            if (dbNotificationCount != 0)
                return;

            var assetLicenseData = _membershipService.UserAssetLicenseData;
            
            if (assetLicenseData == null)
                return;

             if (assetLicenseData.Item1 == SubscriptionComment.Unsubscribed)
             {
                 var productLicense = _enumMappingService.GetProductLicense(_authenticationProvider.CurrentUser.ProductId);
                 if (!string.IsNullOrEmpty(productLicense) && productLicense.Equals("FC Assets - Original User"))
                 {
                     _dataAccessLayer.UpdateAssetsLicenseNotificationCount(_authenticationProvider.CurrentUser.UserId, dbNotificationCount + 1);
                 }
                 return;
             }

             string notificationMessage = null;
             string messageBoxTitle = null;

            if (assetLicenseData.Item1 == SubscriptionComment.AssetsFreeTrialExtended)
            {
               
                var days = (assetLicenseData.Item2 - DateTime.UtcNow.Date).Days;
                notificationMessage = LanguageLookup.GetString("ASSET_TRIAL_NOTIFICATION_MESSAGE_FREETRAIL", days);
                messageBoxTitle = LanguageLookup.GetString("ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE_FREE");
            }
            else if (assetLicenseData.Item1 == SubscriptionComment.AssetsPaidLicenseExtended)
            {
                notificationMessage = LanguageLookup.GetString("ASSET_TRIAL_NOTIFICATION_MESSAGE_PAID", assetLicenseData.Item2.ToString("MMM dd, yyyy"));
                messageBoxTitle = LanguageLookup.GetString("ASSET_TRIAL_NOTIFICATION_MESSAGE_BOX_TITLE_PAID");
            }

            if (string.IsNullOrEmpty(notificationMessage))
                return;

            // ShowInformation is not awaited, so the count is written while the message is still
            // open.
            _applicationMessageService.ShowInformation(notificationMessage, messageBoxTitle);
            _dataAccessLayer.UpdateAssetsLicenseNotificationCount(_authenticationProvider.CurrentUser.UserId, dbNotificationCount + 1);
        }



        #endregion Commands
        #region Privates     

        /// <summary>
        /// CanExecute for the web commands; it only reports the last known connectivity state.
        /// </summary>
        private bool CanOpenWebUrl(object obj)
        {
            return _canOpenWebUrl;
        }

        /// <summary>
        /// Only updates the flag; the web commands pick it up when their CanExecute is next
        /// queried.
        /// </summary>
        private void InternetConnectivityService_ConnectionChangedEvent(bool connection)
        {
            _canOpenWebUrl = connection;
        }

        /// <summary>
        /// Copies both coach mark counts into _currentUser. When "New User Onboarding" is not
        /// toggled, the tracker shows for counts below 5 and is hidden otherwise, and then the
        /// membership service updates the count. When it is toggled, only the static flag is
        /// cleared and ShowTracker keeps its current value.
        /// </summary>
        private void ShowOrHideActivityTracker()
        {
            var isToggled = _featureToggleService.IsFeatureToBeToggled("New User Onboarding");

            var coachMarkCount = _dataAccessLayer.GetCoachMarkCount(_currentUser.UserId);
            _currentUser.CoachMarkCount = coachMarkCount.CoachMarkCount;
            _currentUser.AssetCoachMarkCount = coachMarkCount.AssetCoachMarkCount;
            if (!isToggled)
            {
                if (_currentUser.CoachMarkCount < 5)
                {
                    ShowActivityTracker = true;
                    ShowTracker = true;
                }
                else
                {
                    ShowActivityTracker = false;
                    ShowTracker = false;
                }
                _membershipService.UpdateUserCoachMarkCount(_currentUser.UserId);
                return;
            }
            ShowActivityTracker = false;
        }

        #endregion
        #region New Tasks


        /// <summary>
        /// Refreshes the feedback cache, raises RaiseLoadedEvent, then queues the automatic update
        /// check on the UI thread so loading is not held up by it.
        /// </summary>
        private void LoadedCommandMethod(object obj)
        {
            LoadFeedbackIssues();
            RaiseLoadedEvent?.Invoke(null, null);
            AsyncUtils.ExecuteOnAsyncUIThread(() => { CheckForUpdatesAuto(); });
        }
      
        #endregion New Tasks

        #region FC Help

        /// <summary>
        /// Errors from opening the help link are logged instead of propagating to the command.
        /// </summary>
        private void OnFcHelpClick(object obj)
        {
            try
            {
                Process.Start(new ProcessStartInfo(FC_HELP_URL));
            }
            catch (Exception exception)
            {
                ZenmeRexLogger.Logger.LogException("Exception while opening Fc help link:", exception);
            }
        }

        #endregion FC Help

        #region Data Export Public Methods

        private bool _isDataExportVisible;

        public bool IsDataExportVisible
        {
            get { return _isDataExportVisible; }
            set
            {
                _isDataExportVisible = value;
                RaisePropertyChanged("IsDataExportVisible");
            }
        }

        public ICommand RequestDataExport { get; set; }

        /// <summary>
        /// Opens the "DataPrivacyURL" app setting address.
        /// </summary>
        private void OnRequestDataExportExecute()
        {
            Process.Start(new ProcessStartInfo(ConfigurationManager.AppSettings["DataPrivacyURL"]));
        }

        /// <summary>
        /// Checks if the user role is Organization administrator or a Data administrator.
        /// 66dd3a48-5185-11e3-9430-fbcf1b1a2e9a = Organization administrator
        /// b5c423c8-bc53-11e2-9678-15b654818c3b = Data administrator
        /// </summary>
        /// <returns>true if the role is either an Organization or a Data administrator | false otherwise</returns>
        private bool IsOrgAdmin()
        {
            // The null-conditional chain yields null when there is no provider or user, which
            // makes the result false.
            var roleId = _authenticationProvider?.CurrentUser?.RoleId;

            return !string.IsNullOrEmpty(roleId) &&
                   (roleId.Equals("66dd3a48-5185-11e3-9430-fbcf1b1a2e9a", StringComparison.OrdinalIgnoreCase) ||
                    roleId.Equals("b5c423c8-bc53-11e2-9678-15b654818c3b", StringComparison.OrdinalIgnoreCase));
        }

        private void UpdateDataExportVisibility()
        {
            // Export is visible only when "EU Data Act" is not toggled and only for either admin
            // role.
            var isEuDataActNotToggled = !_featureToggleService.IsFeatureToBeToggled("EU Data Act");
            var isOrgAdmin = IsOrgAdmin();
            IsDataExportVisible = isEuDataActNotToggled && isOrgAdmin;
        }

        #endregion  Data Export Public Methods
    }
}
