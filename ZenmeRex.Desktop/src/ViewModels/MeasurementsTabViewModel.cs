/*
 * Drives the measurements tab: it pages measurements from the database into grouped collections,
 * and applies the search, sort, type filters and custom date range before each query. Queries go
 * through the framework view model, whose VirtualizationCollection is the groups collection the
 * view binds to; after each query the first/last page flags are copied from it. Selection is
 * shared through the SelectedMeasurements singleton. Group checkboxes and deletions update both
 * the loaded groups and that global selection. A ten-second timer re-queries in the background
 * when the loaded list is empty or short. Static events and coachmark flags connect the tab to the
 * other tabs and to the onboarding tour.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Catel;
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Desktop.ViewModels.CoachMark;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.Desktop.ViewModels.FolderView;
using ZenmeRex.Desktop.ViewModels.Measurement;
using ZenmeRex.Desktop.ViewModels.Measurement.Interface;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Settings;
using Services = ZenmeRex.Desktop.Services;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using Microsoft.VisualBasic;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Assets.Default;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.Desktop.Services.Assets.Interface;
using System.Threading.Tasks;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Most property setters raise change notification and then start a reload. This means that
    /// setting SelectedSortItem, SelectedFilterItem, SelectedFilterValues or
    /// SelectedCustomDateFilterItem also runs a database query on the calling thread.
    /// </summary>
    public class MeasurementsTabViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Raised from UpdateCoachmarkExplorerViewAction after the explorer-view coachmark action
        /// has been stored for the current user.
        /// </summary>
        public static event EventHandler ActivityTrackerOnExplorerView;
        /// <summary>
        /// Raised when the tour ends through this tab's coachmark view model with non-null event
        /// args.
        /// </summary>
        public static event EventHandler EndTour;
        /// <summary>
        /// Raised with null sender from the constructor when the tab's coachmark view model is not
        /// selected.
        /// </summary>
        public static event EventHandler SwitchToThermalReportTab;

        #region Private/Protected Declaration
        
        /// <summary>
        /// Command parameter values that OnLoadMore compares against; any other value leaves the
        /// loaded pages unchanged.
        /// </summary>
        private const string SCROLL_UP = "UP";
        private const string SCROLL_DOWN = "DOWN";
        /// <summary>
        /// When the timer finds exactly this many loaded measurements, it runs a full reload
        /// instead of an incremental fetch.
        /// </summary>
        private const int MINIMUM_MEASUERMENT_SELECTION = 0;

        private readonly IMeasurementDeletionService _measurementDeletionService;
        private readonly IMeasurementFrameworkViewModel _frameworkViewModel;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private readonly IFileUtilInstance _fileUtilInstance;
        private readonly IAcousticMeasurementService _acousticMeasurementService;
        private readonly ISettingsManager _settingsManager;
        private bool _isSettingsChangedInfoScreenOpen;
        /// <summary>
        /// Read once from the RoverSupport app setting. It adds the AVI import type and the
        /// non-thermal video filter option.
        /// </summary>
        private readonly bool _roverSupport;

        /// <summary>
        /// Cancelled in OnClosing.
        /// </summary>
        private readonly System.Threading.CancellationTokenSource _cancellationTokenSource;
        private readonly IApplicationMessageService _messageService;
        private IApplicationAuthenticationProvider _authProvider;
        private readonly IMeasurementService _measurementService;
        private readonly IUserSettingsManager _userSettingsManager;
        private readonly IImportService _importService;
        private readonly IDataAccessLayer _datAccessLayer;
        private readonly IFeatureToggleService _featureToggleService;
        /// <summary>
        /// Passed to the framework model and view model as the number of pages kept in memory at
        /// once.
        /// </summary>
        private readonly int _maxPagesToMaintainInMemory = 6;
        private bool _isFirstPage = true;
        /// <summary>
        /// Last direction passed to OnLoadMore, either SCROLL_UP or SCROLL_DOWN.
        /// </summary>
        private string _scrollDirection;
        /// <summary>
        /// Set when the user closes the info tooltip, so ReportView does not show it again while
        /// this instance lives.
        /// </summary>
        private bool _hideInfoTip;
        private bool _paneViewDeleteVisibility;
        private bool _isTileViewSelected;
        private bool _isGroupSelected;
        private bool _isLastPage;
        private bool _isLoadedEnough;
        private bool _isLoading;
        /// <summary>
        /// Search text used by the last LoadMeasurementFromDb. OnSearchRequested skips a query when
        /// the text has not changed since then.
        /// </summary>
        private string _prevSearchText;
        private bool _isGroupBoxChecked;
        /// <summary>
        /// Measurement type ids sent with every query. Rebuilt by
        /// GetMeasurementTypeIdsForSelectedFilter; it is empty when no filter value maps to a
        /// category.
        /// </summary>
        private List<string> _measurementTypeIdsForSelectedFilterType;
        private List<KeyValueModel> _imageInfoDetail;
        private Visibility _imageInfoDetailVisibility = Visibility.Collapsed;
        private Visibility _showPreviewTextVisibility;
        private bool _batchOperationsFlag;
        private double _verticalOffset;
        private bool _isSelected;
        private bool _showInfoTooltip;
        private int? _loadProgress;
        private string _searchText;
        private List<object> _filterSelectedList = new List<object>();
        private FilterType _selectedFilterItem;
        private BaseMeasurementViewModel _previewMeasurement;
        /// <summary>
        /// Options offered by the filter; filled once by GetAvailableFilterValues.
        /// </summary>
        public Dictionary<string, object> _availableFilterValues = new Dictionary<string, object>();
        /// <summary>
        /// Filters in effect, keyed by localized label; the values are FilterType members. The
        /// constructor seeds it with every type plus ViewAll.
        /// </summary>
        public Dictionary<string, object> _selectedFilterValues = new Dictionary<string, object>();
        /// <summary>
        /// Replaced in the constructor by the framework's VirtualizationCollection, so paging and
        /// this tab's removals act on one collection.
        /// </summary>
        private ObservableCollection<ICollectionViewCustomGroup> _collectionViewCustomGroups = new ObservableCollection<ICollectionViewCustomGroup>();
        private bool _enablePage = true;
        /// <summary>
        /// Measurements per page; also the threshold below which the sync timer tries to fetch
        /// more.
        /// </summary>
        private readonly int _pageSize = 30;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private Timer _syncDataCheckTimer;
        /// <summary>
        /// Guards the sync timer against overlapping work. Set before a background check and
        /// cleared when that check or its UI-thread reload finishes.
        /// </summary>
        private bool _isSyncCheckingForData;
        private bool _showCoachmarks;
        private bool _fixAirspace;
        /// <summary>
        /// Counts how often the folder view was shown after a view switch;
        /// UpdateCoachmarkExplorerViewAction requires at least one.
        /// </summary>
        private int _showFolderViewCount;
        /// <summary>
        /// Keeps the first-launch folder-view-loaded call in the IsSelected setter from running
        /// more than once.
        /// </summary>
        private int _folderViewLoadedEventCount;
        private IAssetViewModelCreator _assetViewModelCreator;
        /// <summary>
        /// Incremented on every IsTileViewSelected set, so that showing the folder view counts as a
        /// user action only after a switch.
        /// </summary>
        private int _switchViewActionCount;
        /// <summary>
        /// Custom range as strings from the date selector, passed to the date-aware RetrieveData
        /// overload. Cleared when the selector is cancelled.
        /// </summary>
        private string startDate;
        private string endDate;
        /// <summary>
        /// Custom range as DateTime values, used to seed a new selector dialog and to build the
        /// range label.
        /// </summary>
        private DateTime _startDate = DateTime.Today;
        private DateTime _endDate = DateTime.Today;
        private CustomDateFilterType _selectedCustomDateFilterItem;
        private CustomDateSelectorViewModel _customDateSelectorViewModel;
        private string _selectedCustomDateFilterLabel = string.Empty;
        private bool _isAssetViewSelected;
        private bool _showFolderView = true;
        /// <summary>
        /// Stores the time of the last SetCoachmarkTimeSpan call, which happens when this tab turns
        /// the coachmarks on.
        /// </summary>
        public static DateTime CoachmarkTimeSpan;
        public static int ConnectToolCoachmarkDisplayCount;
        public static int ExplorerViewCoachmarkDisplayCount;
        public static int GroupActionCoachmarkDisplayCount;

        /// <summary>
        /// Chooses the scroll position after a page is loaded above the current one, based on how
        /// many measurements are now loaded across all groups. For example, 90 items (three pages
        /// of 30) gives 0.4, and any count that is not a whole multiple up to four pages gives
        /// 0.25.
        /// </summary>
        private void UpdateVerticalOffsetOnScrollup()
        {
            int numMeasurement = _collectionViewCustomGroups.SelectMany(g => g.Groups).Count();
            if (numMeasurement == _pageSize)
                VerticalOffset = 0.3;
            else if (numMeasurement == _pageSize * 2)
                VerticalOffset = 0.5;
            else if (numMeasurement == _pageSize * 3)
                VerticalOffset = 0.4;
            else if (numMeasurement == _pageSize * 4)
                VerticalOffset = 0.3;
            else
                VerticalOffset = 0.25;
        }

        /// <summary>
        /// Counterpart for loading a page below. The offset grows with the loaded count, so 60
        /// items gives 0.5, 120 gives 0.7 and any other count gives 0.75.
        /// </summary>
        private void UpdateVerticalOffsetOnScrolldown()
        {
            int numMeasurement = _collectionViewCustomGroups.SelectMany(g => g.Groups).Count();
            if (numMeasurement == _pageSize)
                VerticalOffset = 0.3;
            else if (numMeasurement == _pageSize * 2)
                VerticalOffset = 0.5;
            else if (numMeasurement == _pageSize * 3)
                VerticalOffset = 0.6;
            else if (numMeasurement == _pageSize * 4)
                VerticalOffset = 0.7;
            else
                VerticalOffset = 0.75;
        }

        protected override void OnValidated(Catel.Data.IValidationContext validationContext)
        {
        }

        public static void SetCoachmarkTimeSpan()
        {
            CoachmarkTimeSpan = DateTime.Now;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Passes null for the framework view model, so the main constructor builds its own paging
        /// model. The analytics and settings services are then resolved again after that
        /// constructor has run.
        /// </summary>
        public MeasurementsTabViewModel() : this(null, AsyncUtilsSingleton.Instance, FileUtilInstance.Instance)
        {
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            _mixPanelService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the MeasurementsTabViewModel class
        /// </summary>
        public MeasurementsTabViewModel(IMeasurementFrameworkViewModel frameworkViewModel, IAsyncUtilsSingleton asyncUtilsSingleton, IFileUtilInstance fileUtilInstance)
        {
            // Order matters: the groups collection, filter dictionaries, services and date
            // selector must exist before LoadObjects runs. LoadMeasurements reads the type ids,
            // SelectedSortItem and _customDateSelectorViewModel.IsDoneSelected.
            _assetViewModelCreator = AssetViewModelCreator.Instance;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _fileUtilInstance = fileUtilInstance;
            ZenmeRexLogger.Logger.LogDebug("Loading constructor,in MeasurementsTabViewModel.");
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // Convert.ToBoolean throws FormatException if the setting is present but is not a
            // boolean string.
            _roverSupport = ConfigurationManager.AppSettings["RoverSupport"] != null &&
                            Convert.ToBoolean(ConfigurationManager.AppSettings["RoverSupport"]);
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _userSettingsManager = ServiceLocator.ResolveType<IUserSettingsManager>();
            _measurementDeletionService = ServiceLocator.ResolveType<ZenmeRex.Desktop.Services.IMeasurementDeletionService>();
            _importService = ServiceLocator.ResolveType<ZenmeRex.Desktop.Services.IImportService>();
            _importService.DownloadCompleted += ImportServiceDownloadCompleted;
            _measurementDeletionService.OnMeasurementsDeleted += MeasurementDeletionService_OnItemsDeleted;
            ZenmeRexLogger.Logger.LogDebug("Call FilterMeasurements,in MeasurementsTabViewModel.");
            ZenmeRexLogger.Logger.LogDebug("Call SortMeasurements,in MeasurementsTabViewModel.");
            // With no injected view model, a model is created with page size 30 and six pages in
            // memory for the measurements-or-report data source.
            if (frameworkViewModel == null)
            {
                var model = new VirtualizationFramework.Default.MeasurementFrameworkModel(_pageSize, _maxPagesToMaintainInMemory, DALEnum.MeasurementsOrReport);
                _frameworkViewModel = new MeasurementFrameworkViewModel(model, _asyncUtilsSingleton, _maxPagesToMaintainInMemory);
            }
            else
                _frameworkViewModel = frameworkViewModel;
            

            CollectionViewCustomGroups = _frameworkViewModel.VirtualizationCollection;

            GetAvailableFilterValues();
            // Dictionary.Add throws if two of these localized labels resolve to the same text.
            _selectedFilterValues.Add(LanguageLookup.GetString("VIEW_ALL"), FilterType.ViewAll);
            _selectedFilterValues.Add(LanguageLookup.GetString("IR_VIDEOS"), FilterType.IRVideos);
            _selectedFilterValues.Add(LanguageLookup.GetString("IR_IMAGES"), FilterType.IRImages);
            _selectedFilterValues.Add(LanguageLookup.GetString("NON_IR_IMAGES"), FilterType.NonIRImages);
            _selectedFilterValues.Add(LanguageLookup.GetString("NONTHERMALVIDEO"), FilterType.NonThermalVideo);
            _selectedFilterValues.Add(LanguageLookup.GetString("TOOL_MEASUREMENTS"), FilterType.ToolMeasurements);
            _selectedFilterValues.Add(LanguageLookup.GetString("ACOUSTICMEASUREMENTS"), FilterType.AcousticMeasurements);
            

            MeasurementClick = new RelayCommand(x =>
                {
                    OnMeasurementClickExecute(x as BaseMeasurementViewModel);
                }
            );

            MeasurementDoubleClick = new RelayCommand(x =>
                {
                    OnMeasurementDoubleClickExecute(x as MeasurementViewModel);
                }
            );

            // The Delete command can run only while the shared selection holds at least one
            // measurement.
            Delete = new RelayCommand(
                x =>
                {
                    OnDeleteExecute();
                },
                x => SelectedMeasurements.Instance.Count > 0);

            OnSearchCommand = new RelayCommand(x =>
            {
                OnSearchRequested();
            });

            CloseDetails = new RelayCommand(x =>
            {
                OnCloseDetailsExecute();
            });
            
            DeleteSelected = new RelayCommand(x =>
            {
                OnDeleteSelectedExecuted();
            });

            LoadMore = new RelayCommand(OnLoadMore);

            GroupDateChecked = new RelayCommand(GroupDateCheck);

            DeleteMeasurement = new RelayCommand(OnDeleteMeasurementExecute);

            GroupAssetOrContainerChecked = new RelayCommand(OnGroupAssetOrContainerChecked);
            #region  For Scilent Measurements

            // Resolved here, before LoadObjects, which calls into the measurement service straight
            // away.
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _acousticMeasurementService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();

            var dbFactory = ServiceLocator.ResolveType<IDatabaseAccessFactory>();
            _datAccessLayer = dbFactory.GetDataAccessLayer<IDataAccessLayer>();
            #endregion

            _featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();

            _customDateSelectorViewModel = new CustomDateSelectorViewModel();

            // Starts the async reference-data check and first load. The constructor does not wait
            // for it, so the first page may arrive after construction has finished.
            LoadObjects();

            // Setting IsSelected also runs ReportView, which stores the measurements tab as the
            // last tab when selected.
            IsSelected = _userSettingsManager.UserLastTab == AppTab.Measurements;
            ReportView();

            CloseTooltip = new RelayCommand(x =>
            {
                OnCloseTooltipExecute();
            });
            
            CreateSyncTimerToUpdateUI();
            FeatureTogglesUpdateViewModel.RaiseOnboardingCoachmarkEvent += FeatureTogglesUpdateViewModel_RaiseOnboardingCoachmarkEvent;
            MeasurementsTabCoachMarkViewModel = new MeasurementsTabCoachMarkViewModel();
            MeasurementsTabCoachMarkViewModel.EndTourEvent += MeasurementsTabCoachMarkViewModel_EndTourEvent;
            ToolsTabViewModel.EndTour += OnEndTourClickOfAnyCoachmark;
            ReportsTabViewModel.EndTour += OnEndTourClickOfAnyCoachmark;
            ExplorerGroupActionsViewModel = new ExplorerGroupActionsViewModel(_assetViewModelCreator);
            FolderViewControlViewModel = new FolderViewControlViewModel(ExplorerGroupActionsViewModel);
            ExplorerGroupActionsViewModel.ShowMeasurementDetails += ExplorerGroupActionsViewModel_ShowMeasurementDetails;
            FolderViewControlViewModel.FolderViewLoaded += FolderViewMainViewModel_FolderViewLoaded;
            
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            _mixPanelService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
            // When sign-in is already done and this tab is selected, the coachmark check runs now
            // instead of waiting for the folder view to report that it has loaded.
            if (MasterViewModel.SignInCompleted && _isSelected)
            {
                FolderViewMainViewModel_FolderViewLoaded(null, null);
            }
            ReportsTabViewModel.SwitchToMeasurementTab += ReportsTabViewModel_SwitchToMeasurementTab;
            _settingsManager.SettingsChangedEvent += SettingsManager_SettingsChangedEvent;

            // If the coachmark view model is not selected, this tab is deselected and the thermal
            // report tab is asked to take over. Otherwise selection again follows the last tab the
            // user had open.
            if (!MeasurementsTabCoachMarkViewModel.IsSelected)
            {
                IsSelected = false;
                SwitchToThermalReportTab?.Invoke(null, null);
            }
            else
            {
                IsSelected = _userSettingsManager.UserLastTab == AppTab.Measurements;
            }

            BaseMeasurementViewModel.MeasurementNotFoundEvent += MeasurementViewModel_MeasurementNotFoundEvent;
            // Asset view mode follows the persisted sort type; it is true for Asset and AssetGroup
            // sorting.
            IsAssetViewSelected = _userSettingsManager.UserLastSortType == SortType.Asset || _userSettingsManager.UserLastSortType == SortType.AssetGroup;
            BaseMeasurementViewModel.NotifyGroupSelection += BaseMeasurementViewModel_NotifyGroupSelection;
        }

        /// <summary>
        /// Loads reference data from the local database and refreshes it from the service only if
        /// that fails. ConfigureAwait(false) lets the continuation run off the UI thread, which is
        /// why LoadMeasurements marshals its work back to the UI thread.
        /// </summary>
        private async void LoadObjects()
        {
            if (_measurementService.LoadReferenceDataFromDataBase() == false)
                await _measurementService.RefreshReferenceData().ConfigureAwait(continueOnCapturedContext: false);

            LoadMeasurements();
        }

        /// <summary>
        /// Records the explorer-view coachmark action as performed for the given user.
        /// </summary>
        private void UpdateActivityTrackerForExplorerViewAction(string userId)
        {
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.ExplorerView, true);
        }
        #endregion
        #region Public Properties
        public bool IsSelected
        {
            get => _isSelected;
            // After the flag is stored, ReportView runs so that a newly selected tab records
            // itself as the last tab and may show the new-user tooltip.
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                ReportView();

                //Scenario occurs when user clicks App logo at the top without clicking any tabs later.
                if (_isSelected && ToolsTabViewModel.IsToolsTabSelectedOnLaunch && _folderViewLoadedEventCount == 0)
                {
                    FolderViewMainViewModel_FolderViewLoaded(null, null);
                    _folderViewLoadedEventCount++;
                }
            }
        }

        public ICommand GroupDateChecked { get; set; }

        /// <summary>
        /// Runs a full first-page query on the UI thread. The type ids are recomputed first. The
        /// date-aware query is used when the selector is confirmed or a start date string remains
        /// from an earlier range. It also clears the sync guard set by the timer.
        /// </summary>
        void LoadMeasurements()
        {
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                GetMeasurementTypeIdsForSelectedFilter();
                if (_customDateSelectorViewModel.IsDoneSelected || !string.IsNullOrEmpty(startDate))
                    _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.AllMeasurements, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                   _settingsManager.SpecifiedTemparatureUnit, startDate, endDate);
                else
                    _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.AllMeasurements, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                   _settingsManager.SpecifiedTemparatureUnit);
                UpdatePageInfo();
                _isSyncCheckingForData = false;
            }
            );
        }

        /// <summary>
        /// Reloads the first page with the current search, sort, filter and date range, and scrolls
        /// to the top. Every setter that changes a query parameter funnels into here. Exceptions
        /// are logged and rethrown to the caller.
        /// </summary>
        private void LoadMeasurementFromDb()
        {
            try
            {
                // Remembered so that OnSearchRequested can skip an identical search later.
                _prevSearchText = SearchText;
                Mouse.OverrideCursor = Cursors.Wait;
                FillCustomDate();
                if (_customDateSelectorViewModel.IsDoneSelected)
                    _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.AllMeasurements, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                       _settingsManager.SpecifiedTemparatureUnit, startDate, endDate);
                else
                    _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.AllMeasurements, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                       _settingsManager.SpecifiedTemparatureUnit);
                UpdatePageInfo();
                EnablePage = true;
                VerticalOffset = 0;
                Mouse.OverrideCursor = null;
            }

            catch (OperationCanceledException ex)
            {
                ZenmeRexLogger.Logger.LogException("LoadMeasurementFromDb: OperationCancelled", ex);
                throw;
            }

            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LoadMeasurementFromDb", ex);
                throw;
            }
        }

        /// <summary>
        /// Copies the confirmed range strings from the current selector; it leaves them unchanged
        /// when no range was confirmed.
        /// </summary>
        private void FillCustomDate()
        {
            if (_customDateSelectorViewModel.IsDoneSelected)
            {
                startDate = CustomDateSelectorViewModel.StartCustomDate;
                endDate = CustomDateSelectorViewModel.EndCustomDate;
            }
        }

        /// <summary>
        /// Handles the selector's Done event and unsubscribes at once, because every custom-date
        /// selection creates a new selector and subscribes again. The field is set directly to
        /// DisplayAll so that the setter's dialog and reload logic is not triggered. The label
        /// joins the two short dates with " - ".
        /// </summary>
        private void CustomDateSelectorViewModel_OnDoneCustomDateSelector(object sender, EventArgs e)
        {
            _startDate = _customDateSelectorViewModel.StartDate;
            _endDate = _customDateSelectorViewModel.EndDate;
            _customDateSelectorViewModel.OnDoneCustomDateSelector -= CustomDateSelectorViewModel_OnDoneCustomDateSelector; // clean up the event callback
            _selectedCustomDateFilterItem = CustomDateFilterType.DisplayAll;
            AsyncUtils.ExecuteOnAsyncUIThread(() =>
            {
                SelectedCustomDateFilterLabel = _startDate.ToShortDateString() + " - " + _endDate.ToShortDateString();
            });
        }

        /// <summary>
        /// Going through the SelectedCustomDateFilterItem setter takes its non-custom branch. That
        /// branch clears the selector state and the label and reloads. After that, the stored dates
        /// go back to today and the range strings are emptied.
        /// </summary>
        private void CustomDateSelectorViewModel_OnCancelCustomDateSelector(object sender, EventArgs e)
        {
            _customDateSelectorViewModel.OnCancelCustomDateSelector -= CustomDateSelectorViewModel_OnCancelCustomDateSelector; // clean up the event callback
            AsyncUtils.ExecuteOnAsyncUIThread(() =>
            {
                SelectedCustomDateFilterItem = CustomDateFilterType.DisplayAll;
                _startDate = DateTime.Today;
                _endDate = DateTime.Today;
                startDate = string.Empty;
                endDate = string.Empty;
            });
        }

        public IUser CurrentUser => _authProvider.CurrentUser;

        public bool ShowInfoTooltip
        {
            get
            {
                return _showInfoTooltip;
            }
            set
            {
                _showInfoTooltip = value;
                RaisePropertyChanged(nameof(ShowInfoTooltip));
            }
        }

        /// <summary>
        /// Backed by the persisted user setting, so the chosen sort survives restarts. Setting it
        /// updates asset-view mode and reloads.
        /// </summary>
        public SortType SelectedSortItem
        {
            get => _userSettingsManager.UserLastSortType;
            set
            {
                _userSettingsManager.UserLastSortType = value;
                IsAssetViewSelected = _userSettingsManager.UserLastSortType == SortType.Asset || _userSettingsManager.UserLastSortType == SortType.AssetGroup;
                LoadMeasurementFromDb();
            }
        }

        public List<object> FilterSelectedList
        {
            get => _filterSelectedList;
            set
            {
                _filterSelectedList = value;
                RaisePropertyChanged(nameof(FilterSelectedList));
            }
        }

        /// <summary>
        /// Changing the single filter item rebuilds the type ids from SelectedFilterValues, not
        /// from this value, and then reloads.
        /// </summary>
        public FilterType SelectedFilterItem
        {
            get => _selectedFilterItem;
            set
            {
                _selectedFilterItem = value;
                RaisePropertyChanged(nameof(SelectedFilterItem));
                GetMeasurementTypeIdsForSelectedFilter();
                LoadMeasurementFromDb();
            }
        }

        /// <summary>
        /// Clearing a non-empty search reloads at once to restore the full list. Any other change
        /// only stores the text, and the query waits for OnSearchCommand.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (!string.IsNullOrEmpty(SearchText) && string.IsNullOrEmpty(value))
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    LoadMeasurementFromDb();
                }
                else
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                }
            }
        }
        /// <summary>
        /// The folder view is shown only when nothing is previewed and the tile view is off.
        /// </summary>
        public BaseMeasurementViewModel PreviewMeasurement
        {
            get => _previewMeasurement;
            set
            {
                this._previewMeasurement = value;
                RaisePropertyChanged(nameof(PreviewMeasurement));
                ShowFolderView = (_previewMeasurement == null && !_isTileViewSelected);
            }
        }

        public int? LoadProgress
        {
            get => _loadProgress;
            set
            {
                _loadProgress = value;
                RaisePropertyChanged(nameof(LoadProgress));
            }
        }

        public bool PaneViewDeleteVisibility
        {
            get
            {
                return _paneViewDeleteVisibility;
            }
            set
            {
                _paneViewDeleteVisibility = value;
                RaisePropertyChanged(nameof(PaneViewDeleteVisibility));
            }
        }

        public Visibility ShowPreviewTextVisibility
        {
            get { return _showPreviewTextVisibility; }
            set
            {
                _showPreviewTextVisibility = value;
                RaisePropertyChanged(nameof(ShowPreviewTextVisibility));
            }
        }

        public bool IsFirstPage
        {
            get => _isFirstPage;
            set
            {
                if (_isFirstPage != value)
                {
                    _isFirstPage = value;
                    RaisePropertyChanged(nameof(IsFirstPage));
                }
            }
        }

        public bool IsLastPage
        {
            get => _isLastPage;
            set
            {
                if (_isLastPage != value)
                {
                    _isLastPage = value;
                    RaisePropertyChanged(nameof(IsLastPage));
                }
            }
        }

        public bool IsLoadedEnough
        {
            get
            {
                return _isLoadedEnough;
            }
            set
            {
                _isLoadedEnough = value;
                RaisePropertyChanged(nameof(IsLoadedEnough));
            }
        }
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }
        /// <summary>
        /// A reload and a tile-view analytics event happen only when the view switches to tile.
        /// Every assignment counts as a view switch, and the folder view visibility is recomputed.
        /// </summary>
        public bool IsTileViewSelected
        {
            get => _isTileViewSelected;
            set
            {
                if (_isTileViewSelected != value && value)
                {
                    LoadMeasurementFromDb();
                    LogTileViewMixpanelEvents();
                }
                _isTileViewSelected = value;
                _switchViewActionCount++;
                RaisePropertyChanged(nameof(IsTileViewSelected));
                ShowFolderView = (_previewMeasurement == null && !_isTileViewSelected);
            }
        }

        public List<KeyValueModel> ImageInfoDetail
        {
            get => _imageInfoDetail;
            set
            {
                _imageInfoDetail = value;
                RaisePropertyChanged(nameof(ImageInfoDetail));
            }
        }

        public bool IsGroupBoxChecked
        {
            get
            {
                return _isGroupBoxChecked;
            }
            set
            {
                _isGroupBoxChecked = value;
                RaisePropertyChanged(nameof(IsGroupBoxChecked));
            }
        }

        public Visibility ImageInfoDetailVisibility
        {
            get { return _imageInfoDetailVisibility; }
            set
            {
                _imageInfoDetailVisibility = value;
                RaisePropertyChanged(nameof(ImageInfoDetailVisibility));
            }
        }

        public Dictionary<string, object> AvailableFilterValues
        {
            get => _availableFilterValues;
            set
            {
                _availableFilterValues = value;
                RaisePropertyChanged(nameof(AvailableFilterValues));
            }
        }

        /// <summary>
        /// Replacing the whole dictionary recomputes the type ids and reloads.
        /// </summary>
        public Dictionary<string, object> SelectedFilterValues
        {
            get => _selectedFilterValues;
            set
            {
                _selectedFilterValues = value;
                RaisePropertyChanged(nameof(SelectedFilterValues));
                GetMeasurementTypeIdsForSelectedFilter();
                LoadMeasurementFromDb();
            }
        }

        public ObservableCollection<ICollectionViewCustomGroup> CollectionViewCustomGroups
        {
            get
            {
                return _collectionViewCustomGroups;
            }
            set
            {
                _collectionViewCustomGroups = value;
            }
        }

        public bool EnablePage
        {
            get => _enablePage;
            set
            {
                _enablePage = value;
                RaisePropertyChanged(nameof(EnablePage));
            }
        }

        public bool IsGroupSelected
        {
            get { return _isGroupSelected; }
            set
            {
                _isGroupSelected = value;
                RaisePropertyChanged(nameof(IsGroupSelected));
            }
        }

         public bool BatchOperationsFlag
        {
            get { return _batchOperationsFlag; }
            set
            {
                _batchOperationsFlag = value;
                RaisePropertyChanged(nameof(BatchOperationsFlag));
            }
        }

        public double VerticalOffset
        {
            get { return _verticalOffset; }
            set
            {
                _verticalOffset = value;
                RaisePropertyChanged(nameof(VerticalOffset));
            }
        }

        /// <summary>
        /// FixAirspace follows this flag on every set.
        /// </summary>
        public bool ShowCoachmarks
        {
            get { return _showCoachmarks; }
            set
            {
                _showCoachmarks = value;
                RaisePropertyChanged(nameof(ShowCoachmarks));
                FixAirspace = value;
            }
        }

        public MeasurementsTabCoachMarkViewModel MeasurementsTabCoachMarkViewModel { get; }

        public FolderViewControlViewModel FolderViewControlViewModel { get; }

        public ExplorerGroupActionsViewModel ExplorerGroupActionsViewModel { get; }

        /// <summary>
        /// Showing the folder view after at least one view switch counts toward the explorer-view
        /// coachmark action.
        /// </summary>
        public bool ShowFolderView
        {
            get { return _showFolderView; }
            set
            {
                _showFolderView = value;
                RaisePropertyChanged(nameof(ShowFolderView));
                if (value && _switchViewActionCount > 0)
                {
                    _showFolderViewCount++;
                    UpdateCoachmarkExplorerViewAction();
                }
            }
        }

        public bool FixAirspace
        {
            get => _fixAirspace;
            set
            {
                _fixAirspace = value;
                RaisePropertyChanged(nameof(FixAirspace));
            }
        }

        /// <summary>
        /// CustomDate creates a fresh selector seeded with the last range, hooks its Done and
        /// Cancel handlers, and shows it modally. If the user did not confirm, the method returns
        /// without reloading. Any other value clears the selector's range state and label. Both
        /// paths then reload.
        /// </summary>
        public CustomDateFilterType SelectedCustomDateFilterItem
        {
            get => _selectedCustomDateFilterItem;
            set
            {
                _selectedCustomDateFilterItem = value;
                RaisePropertyChanged(nameof(SelectedCustomDateFilterItem));
                if (_selectedCustomDateFilterItem == CustomDateFilterType.CustomDate)
                {
                    _customDateSelectorViewModel = new CustomDateSelectorViewModel();
                    _customDateSelectorViewModel.StartDate = _startDate;
                    _customDateSelectorViewModel.EndDate = _endDate;
                    _customDateSelectorViewModel.OnCancelCustomDateSelector += CustomDateSelectorViewModel_OnCancelCustomDateSelector;
                    _customDateSelectorViewModel.OnDoneCustomDateSelector += CustomDateSelectorViewModel_OnDoneCustomDateSelector;
                    ServiceLocator.ResolveType<IUIVisualizerService>().ShowDialog(CustomDateSelectorViewModel);
                    if (!_customDateSelectorViewModel.IsDoneSelected)
                    {
                        return;
                    }
                }
                else
                {
                    _customDateSelectorViewModel.IsDoneSelected = false;
                    _customDateSelectorViewModel.StartCustomDate = string.Empty;
                    _customDateSelectorViewModel.EndCustomDate = string.Empty;
                    SelectedCustomDateFilterLabel = string.Empty;
                }
                LoadMeasurementFromDb();
                RaisePropertyChanged(nameof(SelectedCustomDateFilterItem));
            }
        }

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                RaisePropertyChanged(nameof(StartDate));
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                RaisePropertyChanged(nameof(EndDate));
            }
        }

        public CustomDateSelectorViewModel CustomDateSelectorViewModel => _customDateSelectorViewModel;

        public string SelectedCustomDateFilterLabel
        {
            get => _selectedCustomDateFilterLabel;
            set
            {
                _selectedCustomDateFilterLabel = value;
                RaisePropertyChanged(nameof(SelectedCustomDateFilterLabel));
            }
        }

        public bool IsAssetViewSelected
        {
            get => _isAssetViewSelected;
            set
            {
                _isAssetViewSelected = value;
                RaisePropertyChanged(nameof(IsAssetViewSelected));
            }
        }

        public ICommand GroupAssetOrContainerChecked { get; set; }

        /// <summary>
        /// The sender carries the toggle state as a boxed bool. After a true value has been
        /// handled, the handler unsubscribes, so later toggle events are ignored.
        /// </summary>
        private void FeatureTogglesUpdateViewModel_RaiseOnboardingCoachmarkEvent(object sender, EventArgs e)
        {
            var isFeatureToBeToggled = (bool)sender;
            SetActivityTrackerVisibility(isFeatureToBeToggled);
            if (isFeatureToBeToggled)
            {
                FeatureTogglesUpdateViewModel.RaiseOnboardingCoachmarkEvent -= FeatureTogglesUpdateViewModel_RaiseOnboardingCoachmarkEvent;
            }
        }

        /// <summary>
        /// Coachmarks turn on only when the global tracker flag and the caller's flag are both set,
        /// an action is still unperformed, and at least one of the three coachmarks is enabled. If
        /// either flag is false they turn off. In the remaining case, where the tracker is allowed
        /// but nothing qualifies, ShowCoachmarks is left as it was.
        /// </summary>
        private void SetActivityTrackerVisibility(bool showTracker)
        {
            if (MainViewModel.ShowActivityTracker && showTracker)
            {
                bool anyUnperformedActionAvailable = AnyUnperformedActionsAvailable();
                if (anyUnperformedActionAvailable && (MeasurementsTabCoachMarkViewModel.ShowToolCoachMark || MeasurementsTabCoachMarkViewModel.ShowExplorerViewCoachMark || MeasurementsTabCoachMarkViewModel.ShowGroupActionCoachMark))
                {
                    ShowCoachmarks = true;
                    SetCoachmarkTimeSpan();
                }
            }
            else
            {
                ShowCoachmarks = false;
            }
        }

        /// <summary>
        /// Re-resolves the auth provider when no current user is available. True when the user has
        /// no coachmark records or any of ConnectTool, ExplorerView or GroupActions is still false.
        /// </summary>
        private bool AnyUnperformedActionsAvailable()
        {
            if (_authProvider?.CurrentUser == null)
            {
                _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            }
            var coachmarkDetails = _measurementService.GetCoachmarkDetails(_authProvider.CurrentUser.UserId);
            return (!coachmarkDetails.Any())
                     || (!coachmarkDetails[Coachmarks.ConnectTool])
                     || (!coachmarkDetails[Coachmarks.ExplorerView])
                     || (!coachmarkDetails[Coachmarks.GroupActions]);
        }

        /// <summary>
        /// Null event args only hide the coachmarks. Non-null args also store the tour as ended,
        /// notify other tabs through EndTour, and stop listening for further end-tour events.
        /// </summary>
        private void MeasurementsTabCoachMarkViewModel_EndTourEvent(object sender, EventArgs e)
        {
            ShowCoachmarks = false;
            if (e != null)
            {
                UpdateActivityTrackerForEndTour(_authProvider.CurrentUser.UserId);
                EndTour?.Invoke(this, null);
                MeasurementsTabCoachMarkViewModel.EndTourEvent -= MeasurementsTabCoachMarkViewModel_EndTourEvent;
            }
        }

        private void UpdateActivityTrackerForEndTour(string userId)
        {
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.CoachMarkTour, false);
        }

        /// <summary>
        /// An end-tour click in the tools or reports tab hides this tab's coachmarks and detaches
        /// from both sources, so it runs once.
        /// </summary>
        private void OnEndTourClickOfAnyCoachmark(object sender, EventArgs e)
        {
            ShowCoachmarks = false;
            ToolsTabViewModel.EndTour -= OnEndTourClickOfAnyCoachmark;
            ReportsTabViewModel.EndTour -= OnEndTourClickOfAnyCoachmark;
        }

        /// <summary>
        /// For each deleted id, the first group that contains it has the item marked Deleted and
        /// removed. The shared refresh then clears the selection, drops empty groups and may
        /// reload. The preview is cleared in case it showed a deleted item.
        /// </summary>
        private void MeasurementDeletionService_OnItemsDeleted(object sender, IEnumerable<string> deletedMeasurements)
        {
            if (deletedMeasurements != null && deletedMeasurements.Any())
            {
                foreach (var measurement in deletedMeasurements)
                {
                    foreach (var group in _collectionViewCustomGroups)
                    {
                        var measurementToDelete = group.Groups.FirstOrDefault(x => x.MeasurementDetailId.Equals(measurement));
                        if (measurementToDelete != null)
                        {
                            measurementToDelete.ObjectStatus = ObjectStatus.Deleted;
                            group.Groups.Remove(measurementToDelete);
                            break;
                        }
                    }
                }

                RefreshMeasurementGroupsAftereDelete(deletedMeasurements);
                PreviewMeasurement = null;
            }
        }

        private void ExplorerGroupActionsViewModel_ShowMeasurementDetails(object sender, EventArgs e)
        {
            OnMeasurementClickExecute(sender as BaseMeasurementViewModel);
        }

        /// <summary>
        /// The sender is the measurement view model whose file could not be found. Its id is passed
        /// on to be reported to the user and removed.
        /// </summary>
        private void MeasurementViewModel_MeasurementNotFoundEvent(object sender, EventArgs e)
        {
            var measurementToDelete = (BaseMeasurementViewModel)sender;
            IList<string> measurements = new List<string>();
            measurements.Add(measurementToDelete.MeasurementDetailId);
            DeleteMeasurementAfterNotifyingUser(measurements);
        }

        /// <summary>
        /// Runs on a background task started by FolderViewMainViewModel_FolderViewLoaded, so the
        /// one-second sleep does not block the UI. The visibility change itself is marshalled back
        /// to the UI thread.
        /// </summary>
        private void SetCoachmarkVisibilityOnFolderViewLoad()
        {
            if (!_featureToggleService.IsFeatureToBeToggled("New User Onboarding"))
            {
                System.Threading.Thread.Sleep(1000);
                AsyncUtils.ExecuteOnUIThread(() => { SetActivityTrackerVisibility(true); });
            }
            else
            {
                AsyncUtils.ExecuteOnUIThread(() => { SetActivityTrackerVisibility(false); });
            }
            RaisePropertyChanged(nameof(FixAirspace));
        }

        /// <summary>
        /// Stores the explorer-view action and raises ActivityTrackerOnExplorerView only after at
        /// least one folder-view display, with the "New User Onboarding" toggle off and the user's
        /// CoachMarkCount below 5.
        /// </summary>
        private void UpdateCoachmarkExplorerViewAction()
        {
            if (_showFolderViewCount >= 1 && !_featureToggleService.IsFeatureToBeToggled("New User Onboarding") && _authProvider.CurrentUser.CoachMarkCount < 5)
            {
                UpdateActivityTrackerForExplorerViewAction(_authProvider.CurrentUser.UserId);
                ActivityTrackerOnExplorerView?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shows a not-found warning first, then removes the measurement as a tile-view delete for
        /// the first id in the list.
        /// </summary>
        private void DeleteMeasurementAfterNotifyingUser(IList<string> measurements)
        {
            _messageService.Show(LanguageLookup.GetString("MEASUREMENT_NOT_FOUND"), LanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"), MessageButton.OK, MessageImage.Exclamation);
            DeleteMeasurementsFromTileView(measurements);
        }

        private void FolderViewMainViewModel_FolderViewLoaded(object sender, EventArgs e)
        {
            Task.Factory.StartNew(SetCoachmarkVisibilityOnFolderViewLoad);
        }

        /// <summary>
        /// Builds a "Tile View" analytics event whose properties are copied from the analytics
        /// service's super-set information.
        /// </summary>
        private LogTrack GetTileViewLogTrack()
        {
            var trackInformation = new LogTrack()
            {
                Event = "Tile View"
            };
            var superSet = new Dictionary<string, object>();
            superSet.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            trackInformation.Properties = superSet;
            return trackInformation;
        }

        private void LogTileViewMixpanelEvents()
        {
            var trackInformation = GetTileViewLogTrack();
            _analyticsService.LogAsync(LogTypes.Default, trackInformation);
        }

        private void ExplorerGroupActionsViewModel_EditMeasurements(object sender, EventArgs e)
        {
            FolderViewControlViewModel.EditMeasurement.Execute(sender);
        }

        /// <summary>
        /// Selecting the tab here also runs ReportView, and then sets the coachmark view model's
        /// visibility flags.
        /// </summary>
        private void ReportsTabViewModel_SwitchToMeasurementTab(object sender, EventArgs e)
        {
            IsSelected = true;
            MeasurementsTabCoachMarkViewModel.SetCoachmarkVisibility(false, false, false, false, true);
        }
        #endregion

        /// <summary>
        /// Asks each loaded group to re-evaluate its group checkbox state against its items.
        /// </summary>
        private void BaseMeasurementViewModel_NotifyGroupSelection(object sender, EventArgs e)
        {
            if (this._collectionViewCustomGroups != null && this._collectionViewCustomGroups.Any())
            {
                this._collectionViewCustomGroups.ForEach(g => g.NotifyGroupCheck(g));
            }
        }


        #region Commands

        #region For Measurements
        public ICommand SyncMeasurements { get; private set; }

        private bool OnAddMeasurementCanExecute()
        {
            return !_importService.IsDownloading;
        }

        private void OnAddMeasurementsExecute()
        {
            IDictionary<string, string> supportedTypes = new Dictionary<string, string>
                                                             {
                                                                 {"IS2", "*.is2"},
                                                                 {"IS3", "*.is3"},
                                                                 {"JPG", "*.jpg;*.jpeg"},
                                                                 {"BMP", "*.bmp"},
                                                                 {"PNG", "*.png"},
                                                                 {"MP4", "*.mp4"}
                                                        };
            if (_roverSupport)
            {
                supportedTypes.Add("AVI", "*.avi");
            }

            var allSupportedTypesFilter = LanguageLookup.GetString("SUPPORTED_TYPES") + "|" + string.Join(";", supportedTypes.Values);
            var individualTypeFilters = string.Join("|",
                                        from x in supportedTypes
                                        select x.Key + "|" + x.Value);

            var picker = ServiceLocator.ResolveType<IOpenFileService>();
            picker.IsMultiSelect = true;
            picker.Filter = allSupportedTypesFilter + "|" + individualTypeFilters;

            if (picker.DetermineFile() && picker.FileNames.Any())
            {  
                var deploymentService = new DownloadProgressService(_importService, AsyncUtilsSingleton.Instance);
                AsyncUtils.ExecuteAsync(() =>
                                        _importService.ImportFiles(picker.FileNames));
            }
        }

        /// <summary>
        /// May be raised off the UI thread, so the reload is dispatched to the application
        /// dispatcher. Null args mean there were no failures to report. Otherwise each failure
        /// reason that has files gets its own dialog, in enum order.
        /// </summary>
        private void ImportServiceDownloadCompleted(object sender,
                                                    Dictionary<AddMeasurementFailureReason, List<string>> e)
        {
            Application.Current.Dispatcher.Invoke(() => 
            { 
            LoadMeasurementFromDb();
            });
            IsFirstPage = true;
            IsLoadedEnough = false;
 
            if (e == null)
            {
                return;
            }

            AsyncUtils.ExecuteOnUIThread(() =>
            {
           
                foreach (AddMeasurementFailureReason downloadFailureReason in
                    Enum.GetValues(typeof(AddMeasurementFailureReason)))
                {
                    // The indexer throws KeyNotFoundException if the dictionary lacks an entry for
                    // a reason in the enum.
                    if (e[downloadFailureReason] != null && e[downloadFailureReason].Count > 0)
                    {
                        var viewModel = new AddMeasurementFailureViewModel(downloadFailureReason,
                                                                       e[downloadFailureReason]);
                        ServiceLocator.ResolveType<IUIVisualizerService>().ShowDialog(viewModel);
                    }
                }
            });
            }

        private void ImportServiceDownloadStarted(object sender, EventArgs e)
        {
            IsSelected = true;
        }

        public ICommand OnSearchCommand { get; set; }

        /// <summary>
        /// Queries only when there is text, the text differs from the last query's text, and a
        /// signed-in user id is available.
        /// </summary>
        private void OnSearchRequested()
        {
            if (string.IsNullOrEmpty(SearchText) || SearchText.Equals(_prevSearchText) ||
                _authProvider?.CurrentUser?.UserId == null)
            {
                return;
            }

            LoadMeasurementFromDb();
        }

        public ICommand MeasurementClick { get; set; }

        public ICommand MeasurementDoubleClick { get; set; }

        /// <summary>
        /// Opens the editor on the Notes tab. Arguments that are not MeasurementViewModel instances
        /// are ignored.
        /// </summary>
        private static void OnMeasurementDoubleClickExecute(MeasurementViewModel measurementViewModel)
        {
            measurementViewModel?.OnEditMeasurementExecute(EditWindowTabSelection.Notes);
        }

        /// <summary>
        /// For thermal images and videos, the file is first loaded through the image wrapper
        /// singleton to check that it can be read, and the wrapper is unloaded and disposed either
        /// way. An unreadable file shows a load-failure error and nothing is previewed. A missing
        /// measurement is reported and removed instead of previewed. Any exception is logged and
        /// shown as a load failure.
        /// </summary>
        public void OnMeasurementClickExecute(BaseMeasurementViewModel measurementViewModel)
        {
            try
            {
                if (measurementViewModel != null && measurementViewModel.CheckIfMeasurementExists())
                {
                    if ((measurementViewModel.MeasurementCategory == MeasurementCategory.Video)
                         || (measurementViewModel.MeasurementCategory == MeasurementCategory.ThermalImage))
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        IIsiImageWrapper isInstance = IsiImageWrapper.Instance;
                        isInstance.LoadImage(measurementViewModel.MeasFilePath);
                        if (isInstance.IsiImage == null)
                        {
                            isInstance.UnLoadImage();
                            isInstance.Dispose();
                            Mouse.OverrideCursor = null;
                            _messageService.Show(LanguageLookup.GetString("BATCH_LOAD_FAIL"),
                                LanguageLookup.GetString("STR_ERROR"), MessageButton.OK, MessageImage.Error);
                            return;
                        }

                        isInstance.UnLoadImage();
                        isInstance.Dispose();
                        Mouse.OverrideCursor = null;
                    }

                    // Setting the preview hides the folder view. AddUpExtraData pairs with
                    // RemoveExtraData in OnCloseDetailsExecute.
                    PreviewMeasurement = measurementViewModel;
                    PreviewMeasurement.AddUpExtraData();
                }
                else
                {
                    IList<string> measurements = new List<string>();
                    measurements.Add(measurementViewModel.MeasurementDetailId);
                    DeleteMeasurementAfterNotifyingUser(measurements);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("OnMeasurementClickExecute", ex);
                _messageService.Show(LanguageLookup.GetString("BATCH_LOAD_FAIL"),
                               LanguageLookup.GetString("STR_ERROR"), MessageButton.OK, MessageImage.Error);
            }
        }
        
        public ICommand CloseDetails { get; set; }

        /// <summary>
        /// A reload that was deferred because settings changed while the preview was open runs now,
        /// and then the deferral flag is cleared.
        /// </summary>
        public void OnCloseDetailsExecute()
        {
            PreviewMeasurement?.RemoveExtraData();
            PreviewMeasurement = null;
            if (_isSettingsChangedInfoScreenOpen)
            {
                LoadMeasurementFromDb();
            }
            _isSettingsChangedInfoScreenOpen = false;
        }

        public ICommand DeleteSelected { get; set; }

        /// <summary>
        /// An open preview takes precedence and only that measurement is deleted, with
        /// confirmation. Otherwise, in tile view, the whole shared selection goes to the deletion
        /// service. With neither, nothing happens.
        /// </summary>
        public void OnDeleteSelectedExecuted()
        {
            if (PreviewMeasurement != null)
            {
                IList<string> measurements = new List<string>();
                measurements.Add(PreviewMeasurement.MeasurementDetailId);
                DeleteSingleMeasurementOnCommandExecute(measurements);
                PreviewMeasurement = null;
            }
            else if (IsTileViewSelected)
            {
                IList<string> tileMeasurements = SelectedMeasurements.Instance.Measurements;
                if (tileMeasurements.Any())
                {
                    DeleteMeasurements(tileMeasurements);
                }
            }
        }

        public ICommand DeleteMeasurement { get;  private set; }

        public ICommand DeleteMeasurementInPaneView { get; private set;}

        public void OnDeleteMeasurementExecute(object MeasDetailId)
        {
            IList<string> measurements = new List<string>();
            measurements.Add(MeasDetailId.ToString());
            DeleteSingleMeasurementOnCommandExecute(measurements);
        }

        /// <summary>
        /// Only the first id is used. After the user confirms, the list view deletes the file
        /// through the measurement service. The tile view marks the record deleted and removes it
        /// from the loaded groups.
        /// </summary>
        public void DeleteSingleMeasurementOnCommandExecute(IList<string> measurements)
        {
            var result = ShowConfirmDeleteMessage(measurements);
            if (result.Result == MessageResult.Yes)
            {
                if (!IsTileViewSelected)
                {
                    _measurementService.DeleteFile(measurements[0]);
                }
                else
                {
                    DeleteMeasurementsFromTileView(measurements);
                }
            }
        }

        /// <summary>
        /// Marks the first id's acoustic measurement group as deleted after confirmation; the
        /// loaded groups are not changed here.
        /// </summary>
        public void DeleteAcousticSingleMeasurement(IList<string> measurements)
        {
            var result = ShowConfirmDeleteMessage(measurements);
            if (result.Result == MessageResult.Yes)
            {
                _acousticMeasurementService.UpdateAcousticMeasurementGroupWithDeletedStatus(
                  measurements[0],
                  LocalDataStatus.Deleted);
            }
        }

        public ICommand LoadMore { get; set; }

        /// <summary>
        /// Scrolling down fetches the page after the current end unless on the last page; scrolling
        /// up fetches the page before the start unless on the first page. The page is disabled and
        /// the wait cursor shown during the synchronous fetch. Page flags and the scroll offset are
        /// then updated from the new item count.
        /// </summary>
        public void OnLoadMore(object scrollDirection)
        {
            _scrollDirection = scrollDirection as string;
            IsLoading = true;
            if (_scrollDirection == SCROLL_DOWN)
            {
                if (!IsLastPage)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    EnablePage = false;
                    FillCustomDate();
                    if (_customDateSelectorViewModel.IsDoneSelected)
                        _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.MeasurementAfterPageEnd, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                           _settingsManager.SpecifiedTemparatureUnit, startDate, endDate);
                    else
                        _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.MeasurementAfterPageEnd, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                           _settingsManager.SpecifiedTemparatureUnit);
                    UpdatePageInfo();
                    EnablePage = true;
                    Mouse.OverrideCursor = null;
                    UpdateVerticalOffsetOnScrolldown();
                }
            }
            else if (_scrollDirection == SCROLL_UP)
            {
                if (!IsFirstPage)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    EnablePage = false;
                    FillCustomDate();
                    if (_customDateSelectorViewModel.IsDoneSelected)
                        _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.MeasurementBeforePageStart, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                           _settingsManager.SpecifiedTemparatureUnit, startDate, endDate);
                    else
                        _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.MeasurementBeforePageStart, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                           _settingsManager.SpecifiedTemparatureUnit);
                    UpdatePageInfo();
                    EnablePage = true;
                    Mouse.OverrideCursor = null;
                    UpdateVerticalOffsetOnScrollup();
                }
            }
            IsLoading = false;
        }
        /// <summary>
        /// The confirmation text has a singular form for one item and a plural form that includes
        /// the count. Removing deleted items from the UI is left to the OnMeasurementsDeleted
        /// handler.
        /// </summary>
        public async void DeleteMeasurements(IList<string> selectedMeasurements)
        {
            await _measurementDeletionService.DeleteSelectedMeasurements(true,
                selectedMeasurements.Count == 1
                ? LanguageLookup.GetString("CONFIRM_DELETE_SELECTED_MEASUREMENT")
                : LanguageLookup.GetString("CONFIRM_DELETE_SELECTED_MEASUREMENTS", selectedMeasurements.Count));
        }

        /// <summary>
        /// Picks the same singular or plural confirmation text as DeleteMeasurements and asks
        /// Yes/No under the delete caption.
        /// </summary>
        private async Task<MessageResult> ShowConfirmDeleteMessage(IList<string> selectedMeasurements)
        {
            return await _messageService.Show(selectedMeasurements.Count == 1
                ? LanguageLookup.GetString("CONFIRM_DELETE_SELECTED_MEASUREMENT")
                : LanguageLookup.GetString("CONFIRM_DELETE_SELECTED_MEASUREMENTS", selectedMeasurements.Count),
                LanguageLookup.GetString("DELETE_MEASUREMENTS"), MessageButton.YesNo);
        }

        /// <summary>
        /// Removes the ids from the shared selection, then any item still marked Deleted, then
        /// groups left empty. Index loops run backwards so RemoveAt does not skip the next element.
        /// If fewer than 10 measurements remain loaded (for example 9 after deleting from a group
        /// of 10), the first page is reloaded.
        /// </summary>
        private void RefreshMeasurementGroupsAftereDelete(IEnumerable<string> itemsToRemove)
        {
            foreach (var measurementId in itemsToRemove)
            {
                SelectedMeasurements.Instance.Remove(measurementId);
            }

            for (var k = CollectionViewCustomGroups.Count - 1; k >= 0; k--) 
            {
                for (var j = CollectionViewCustomGroups[k].Groups.Count - 1; j >= 0; j--)
                {
                    if (CollectionViewCustomGroups[k].Groups[j].ObjectStatus == ObjectStatus.Deleted)
                    {
                        CollectionViewCustomGroups[k].Groups.RemoveAt(j);
                    }
                }
            }
            for (var l = CollectionViewCustomGroups.Count - 1; l >= 0; l--)
            {

                if(CollectionViewCustomGroups[l].Groups.Count == 0)
                {
                    CollectionViewCustomGroups.RemoveAt(l);
                }

            }
            if (CollectionViewCustomGroups.SelectMany(g => g.Groups).Count() < 10)
            {
                LoadMeasurementFromDb();
            }
        }

        /// <summary>
        /// Acoustic measurements are marked deleted through the acoustic service and all other
        /// categories through the measurement service. The id is added to the caller's list, and
        /// the first loaded group that contains it has the item marked and removed.
        /// </summary>
        private void DeleteSingleMeasurement(List<string> itemsToRemove, string measurement, ZenmeRex.ModelEntities.MeasurementCategory measurementCategory)
        {
            if (measurementCategory == MeasurementCategory.AcousticMeasurement)
            {
                _acousticMeasurementService.
                            UpdateAcousticMeasurementGroupWithDeletedStatus(
                                measurement,
                                LocalDataStatus.Deleted);
            }
            else
            {
                _measurementService.UpdateMeasurementDetailWithDeletedStatus(
                measurement,
                LocalDataStatus.Deleted,
                measurementCategory);
            }

            itemsToRemove.Add(measurement);

            foreach (var group in _collectionViewCustomGroups)
            {
                var measurementToDelete = group.Groups.FirstOrDefault(x => x.MeasurementDetailId.Equals(measurement));
                if (measurementToDelete != null)
                {
                    measurementToDelete.ObjectStatus = ObjectStatus.Deleted;
                    group.Groups.Remove(measurementToDelete);
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the asset name and container path only on loaded view models whose ids are in
        /// the list. Each group is cast to CollectionViewCustomGroup, so any other group
        /// implementation throws InvalidCastException.
        /// </summary>
        public void UpdateAsset(string assetName, string containerPath, IList<string> selectedMeasurements)
        {
            var selectedItems = new List<BaseMeasurementViewModel>();
            foreach (var group in _collectionViewCustomGroups)
            {
                var groupItems = ((CollectionViewCustomGroup)group).Groups.Where(x => selectedMeasurements.Contains(x.MeasurementDetailId));
                if (groupItems.Any())
                {
                    selectedItems.AddRange(groupItems);
                }
            }

            selectedItems.ForEach(measurement =>
            {
                measurement.MeasurementAssetName = assetName;
                measurement.MeasurementContainerPath = containerPath;
            });
        }

        /// <summary>
        /// Every group is searched for each id, because the loop continues instead of breaking.
        /// Thermal images and videos are asked to refresh their preview. Group checkboxes are
        /// re-evaluated afterwards.
        /// </summary>
        public void UpdatePreviewForBatchEdit(IList<string> selecteditems)
        {
            foreach (var selectedItem in selecteditems)
            {
                foreach (var group in _collectionViewCustomGroups)
                {
                    BaseMeasurementViewModel measurementFromGroup = group.Groups.FirstOrDefault(x => x.MeasurementDetailId.Equals(selectedItem));
                    if (measurementFromGroup == null)
                    {
                        continue;
                    }

                    if ((measurementFromGroup.MeasurementCategory == MeasurementCategory.Video)
                        || (measurementFromGroup.MeasurementCategory == MeasurementCategory.ThermalImage))
                    {
                        (measurementFromGroup as MeasurementViewModel).UpdatePreview(selectedItem);
                    }
                }
            }

            BaseMeasurementViewModel_NotifyGroupSelection(null,null);
        }

        public ICommand Email { get; set; }

        public ICommand Delete { get; set; }

        public ICommand Edit { get; set; }

        public ICommand Download { get; set; }
        #endregion

        /// <summary>
        /// Reloads at once unless a preview is open. In that case the reload waits until the
        /// details pane is closed.
        /// </summary>
        private void SettingsManager_SettingsChangedEvent()
        {
            if (PreviewMeasurement == null)
            {
                LoadMeasurementFromDb();
            }
            else
            {
                _isSettingsChangedInfoScreenOpen = true;
            }
        }

        /// <summary>
        /// Runs only for the selected tab: it shows the info tooltip to a new user who has not
        /// dismissed it, and records this tab as the last one.
        /// </summary>
        private void ReportView()
        {
            if (IsSelected)
            {
                if (_authProvider.CurrentUser.IsNew && !_hideInfoTip)
                {
                    ShowInfoTooltip = true;
                }

                _userSettingsManager.UserLastTab = AppTab.Measurements;
            }
        }

        /// <summary>
        /// The parameter is an object array holding the checkbox state at index 0 and the group's
        /// date label at index 1. Selection events are suspended for the whole batch and re-enabled
        /// in finally, even after an early return or an exception.
        /// </summary>
        private async void GroupDateCheck(object parameter)
        {
            VerticalOffset = 1234;
            SelectedMeasurements.Instance.DisableEventUpdates();
            try
            {
                object[] groupDateAndCheckBox = (object[])parameter;
                if (groupDateAndCheckBox[1] == null || !(groupDateAndCheckBox[0] is Boolean))
                {
                    return;
                }

                IsGroupSelected = true;
                BatchOperationsFlag = true;
                var createdDate = Convert.ToString(groupDateAndCheckBox[1]);
                IsGroupBoxChecked = Convert.ToBoolean(groupDateAndCheckBox[0]);
                if (!string.IsNullOrEmpty(createdDate))
                {
                    // The label must be a full month name, a two-digit day and a four-digit year
                    // in the current culture; other text throws FormatException, which is logged
                    // and rethrown.
                    DateTime date = DateTime.ParseExact(createdDate, "MMMM dd, yyyy", CultureInfo.CurrentCulture);
                    if (date != DateTime.MinValue)
                    {
                        // Only the loaded items of the group matching that date are toggled in the
                        // UI. The database query below covers measurements of that day that are
                        // not paged into memory.
                        var measurementsForGroups =
                             _collectionViewCustomGroups.FirstOrDefault(x => x.GroupingDate == date)?.Groups.ToList();

                        if (measurementsForGroups != null)
                        {
                            measurementsForGroups.ForEach(item =>
                            {
                                item.IsSelected = IsGroupBoxChecked;
                            });
                        }

                        // The database compares dates as year-month-day text, and the query
                        // honours the current search, sort and type filter.
                        string dbCreatedDate = date.ToString("yyyy-MM-dd");
                        IList<KeyValuePair<string, string>> listOfMeasurementDetailId =
                            await AsyncUtils.ExecuteAsync(() => _measurementService.RetrieveMeasurementDetailIdsByCapturedDate(_authProvider.CurrentUser.UserId,
                                                                                      dbCreatedDate, SearchText, SelectedSortItem, _measurementTypeIdsForSelectedFilterType));
                        if (IsGroupBoxChecked)
                        {
                            foreach (var listKeyValue in listOfMeasurementDetailId)
                            {
                                // The pair's value is a measurement type id; ids whose type cannot
                                // be resolved are not added to the selection.
                                var measurementType = _measurementService.GetMeasurementTypeById(listKeyValue.Value);
                                if (measurementType != null)
                                {
                                    SelectedMeasurements.Instance.Add(listKeyValue.Key, measurementType.MeasurementCategory);
                                }
                            }
                        }
                        else
                        {
                            foreach (var listKeyValue in listOfMeasurementDetailId)
                            {
                                SelectedMeasurements.Instance.Remove(listKeyValue.Key);
                            }
                        }

                        SetControlVisibilities();
                    }
                }
                IsGroupSelected = false;
                BatchOperationsFlag = false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GroupDateCheck", ex);
                throw;
            }
            finally
            {
                SelectedMeasurements.Instance.EnableEventUpdates(true);
            }
        }

        /// <summary>
        /// Same flow as GroupDateCheck, but the group is matched by its GroupBy key. The database
        /// lookup is by asset id under Asset sorting and by container id under AssetGroup sorting.
        /// Under any other sort, only the loaded items change and the shared selection stays the
        /// same.
        /// </summary>
        private async void OnGroupAssetOrContainerChecked(object parameter)
        {
            SelectedMeasurements.Instance.DisableEventUpdates();
            try
            {
                object[] assetContainerAndCheckBox = (object[])parameter;
                if (assetContainerAndCheckBox[1] == null || !(assetContainerAndCheckBox[0] is Boolean))
                {
                    return;
                }

                IsGroupBoxChecked = Convert.ToBoolean(assetContainerAndCheckBox[0]);
                var assetOrContainerId = Convert.ToString(assetContainerAndCheckBox[1]);
                if (!string.IsNullOrEmpty(assetOrContainerId))
                {
                    var measurementsForGroups =
                        _collectionViewCustomGroups.FirstOrDefault(x => x.GroupBy == assetOrContainerId)?.Groups.ToList();

                    if (measurementsForGroups != null)
                    {
                        measurementsForGroups.ForEach(item =>
                        {
                            item.IsSelected = IsGroupBoxChecked;
                        });
                    }

                    IList<KeyValuePair<string, string>> listOfMeasurementDetailIds = new List<KeyValuePair<string, string>>();

                    if (SelectedSortItem == SortType.Asset)
                    {
                        listOfMeasurementDetailIds = await AsyncUtils.ExecuteAsync(() => _measurementService.RetrieveMeasurementDetailIdandTypesByAssetId(_authProvider.CurrentUser.UserId, assetOrContainerId, SearchText, SelectedSortItem, _measurementTypeIdsForSelectedFilterType));
                    }
                    else if (SelectedSortItem == SortType.AssetGroup)
                    {
                        listOfMeasurementDetailIds = await AsyncUtils.ExecuteAsync(() => _measurementService.RetrieveMeasurementDetailIdandTypesByAssetContainerId(_authProvider.CurrentUser.UserId, assetOrContainerId, SearchText, SelectedSortItem, _measurementTypeIdsForSelectedFilterType));
                    }

                    if (IsGroupBoxChecked)
                    {
                        foreach (var listKeyValue in listOfMeasurementDetailIds)
                        {
                            var measurementType = _measurementService.GetMeasurementTypeById(listKeyValue.Value);
                            if (measurementType != null)
                            {
                                SelectedMeasurements.Instance.Add(listKeyValue.Key, measurementType.MeasurementCategory);
                            }
                        }
                    }
                    else
                    {
                        foreach (var listKeyValue in listOfMeasurementDetailIds)
                        {
                            SelectedMeasurements.Instance.Remove(listKeyValue.Key);
                        }
                    }

                    SetControlVisibilities();
                }
                IsGroupSelected = false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("OnGroupAssetOrContainerChecked", ex);
                throw;
            }
            finally
            {
                SelectedMeasurements.Instance.EnableEventUpdates(true);
            }

        }

        private void OnDeleteExecute()
        {
            DeleteMeasurements(SelectedMeasurements.Instance.Measurements);
        }

        /// <summary>
        /// Maps each selected FilterType to a measurement category. ViewAll and unknown values add
        /// nothing. With the constructor's default set, six categories are collected. If none is
        /// collected, the id list stays empty.
        /// </summary>
        private void GetMeasurementTypeIdsForSelectedFilter()
        {
            _measurementTypeIdsForSelectedFilterType = new List<string>();

            var mtypes = new List<MeasurementCategory>();

            foreach (var selectedFilter in SelectedFilterValues)
            {
                switch (selectedFilter.Value)
                {
                    case FilterType.IRImages:
                        mtypes.Add(MeasurementCategory.ThermalImage);
                        break;
                    case FilterType.IRVideos:
                        mtypes.Add(MeasurementCategory.Video);
                        break;
                    case FilterType.NonIRImages:
                        mtypes.Add(MeasurementCategory.Image);
                        break;
                    case FilterType.ToolMeasurements:
                        mtypes.Add(MeasurementCategory.DiscreteMeasurement);
                        break;
                    case FilterType.NonThermalVideo:
                        mtypes.Add(MeasurementCategory.NonThermalVideo);
                        break;
                    case FilterType.AcousticMeasurements:
                        mtypes.Add(MeasurementCategory.AcousticMeasurement);
                        break;
                    default:
                        break;
                }
            }

            if (mtypes.Count > 0)
            {
                _measurementTypeIdsForSelectedFilterType = _measurementService.GetMeasurementTypeByCategory(mtypes).ToList();
            }
        }

        /// <summary>
        /// Builds the filter options without a ViewAll entry; non-thermal video is offered only
        /// with rover support.
        /// </summary>
        private void GetAvailableFilterValues()
        {
            AvailableFilterValues.Add(LanguageLookup.GetString("IR_IMAGES"), FilterType.IRImages);
            AvailableFilterValues.Add(LanguageLookup.GetString("IR_VIDEOS"), FilterType.IRVideos);
            AvailableFilterValues.Add(LanguageLookup.GetString("NON_IR_IMAGES"), FilterType.NonIRImages);
            if (_roverSupport)
            {
                AvailableFilterValues.Add(LanguageLookup.GetString("NONTHERMALVIDEO"), FilterType.NonThermalVideo);
            }
            AvailableFilterValues.Add(LanguageLookup.GetString("TOOL_MEASUREMENTS"), FilterType.ToolMeasurements);
            AvailableFilterValues.Add(LanguageLookup.GetString("ACOUSTICMEASUREMENTS"), FilterType.AcousticMeasurements);
        }

        /// <summary>
        /// Single mode deletes the first id from the first group that contains it and stops. In
        /// multiple mode each group is searched for every id, and the count of matches is kept
        /// across groups. The loop stops once that count equals the list size, for example after
        /// three matches for three ids spread over two groups. Each match refreshes the groups at
        /// once.
        /// </summary>
        public void DeleteMeasurementsFromTileView(IList<string> measurements, bool multipleMeasurementsSelected = false)
        {
            var itemsToRemove = new List<string>();
            var count = 0;
            foreach (var group in _collectionViewCustomGroups)
            {
                if (!multipleMeasurementsSelected)
                {
                    var measurementToDelete = group.Groups.FirstOrDefault(x => x.MeasurementDetailId.Equals(measurements[0]));
                    if (measurementToDelete == null) continue;
                    var category = measurementToDelete.MeasurementCategory;
                    DeleteSingleMeasurement(itemsToRemove, measurements[0], category);
                    RefreshMeasurementGroupsAftereDelete(itemsToRemove);
                    break;
                }

                foreach (var measurement in measurements)
                {
                    var measurementToDelete = group.Groups.FirstOrDefault(x => x.MeasurementDetailId.Equals(measurement));
                    if (measurementToDelete == null) continue;
                    count++;
                    var category = measurementToDelete.MeasurementCategory;
                    DeleteSingleMeasurement(itemsToRemove, measurement, category);
                    RefreshMeasurementGroupsAftereDelete(itemsToRemove);
                }

                if (count == measurements.Count)
                {
                    count = 0;
                    break;
                }
            }
        }

        public ICommand CloseTooltip { get; set; }

        public void OnCloseTooltipExecute()
        {
            ShowInfoTooltip = false;
            _hideInfoTip = true;
        }

        /// <summary>
        /// Static events hold references to their subscribers, so the handlers attached to other
        /// view models' static events are removed here along with the instance subscriptions. The
        /// shared selection is cleared and child view models are closed without saving.
        /// </summary>
        protected override async void OnClosing()
        {
           _cancellationTokenSource.Cancel();
            _importService.DownloadCompleted -= ImportServiceDownloadCompleted;
            _measurementDeletionService.OnMeasurementsDeleted -= MeasurementDeletionService_OnItemsDeleted;
            _syncDataCheckTimer.Elapsed -= SyncDataCheckTimer_Elapsed;
            SelectedMeasurements.Instance.Clear();
            foreach (var viewModel in GetChildViewModels())
            {
                await viewModel.CloseViewModel(false);
            }
           FolderViewControlViewModel.FolderViewLoaded -= FolderViewMainViewModel_FolderViewLoaded;
            ExplorerGroupActionsViewModel.ShowMeasurementDetails -= ExplorerGroupActionsViewModel_ShowMeasurementDetails;
            ReportsTabViewModel.SwitchToMeasurementTab -= ReportsTabViewModel_SwitchToMeasurementTab;
            _settingsManager.SettingsChangedEvent -= SettingsManager_SettingsChangedEvent;
            BaseMeasurementViewModel.MeasurementNotFoundEvent -= MeasurementViewModel_MeasurementNotFoundEvent;
            BaseMeasurementViewModel.NotifyGroupSelection -= BaseMeasurementViewModel_NotifyGroupSelection;
            
        }

        /// <summary>
        /// The delete button shows and the preview hint hides while any measurement is selected;
        /// the reverse applies when the selection is empty.
        /// </summary>
        private void SetControlVisibilities()
        {
            if (SelectedMeasurements.Instance.Count > 0)
            {
                PaneViewDeleteVisibility = true;
                ShowPreviewTextVisibility = Visibility.Collapsed;
            }
            else
            {
                PaneViewDeleteVisibility = false;
                ShowPreviewTextVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Mirrors the framework view model's paging flags; each property raises change
        /// notification only when its value changes.
        /// </summary>
        private void UpdatePageInfo()
        {
            IsFirstPage = _frameworkViewModel.IsFirstPage;
            IsLastPage = _frameworkViewModel.IsLastPage;
        }

        /// <summary>
        /// Checks every 10 seconds at first; the Elapsed handlers change the interval to 20 or 30
        /// seconds depending on how many items are loaded. System.Timers.Timer raises Elapsed on a
        /// thread-pool thread.
        /// </summary>
        private void CreateSyncTimerToUpdateUI()
        {
            _syncDataCheckTimer = new Timer();
            _syncDataCheckTimer.Enabled = true;
            _syncDataCheckTimer.Interval = 10000;
            _syncDataCheckTimer.Start();
            _syncDataCheckTimer.Elapsed += SyncDataCheckTimer_Elapsed;
        }

        /// <summary>
        /// With nothing loaded, a full reload runs. With fewer than one page loaded, more items may
        /// be fetched. Below the framework's in-memory cap, the timer slows to 30 seconds and the
        /// available count is compared with the loaded count. If more rows exist while the view is
        /// on the last page, the next retrieval task starts and the last-page flag is cleared.
        /// </summary>
        private void SyncDataCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_isSyncCheckingForData || _collectionViewCustomGroups == null)
                return;
            int numMeasurement = _collectionViewCustomGroups.SelectMany(g => g.Groups).Count();
            if (numMeasurement == MINIMUM_MEASUERMENT_SELECTION)
            {
                _isSyncCheckingForData = true;
                LoadMeasurements();
            }
            else if (numMeasurement < _pageSize)
                LoadMoreDataAfterSync(numMeasurement);
            else if (numMeasurement < _frameworkViewModel.MaxMeasurementsToBeInMemory)
            {
                _syncDataCheckTimer.Interval = 30000;
                _isSyncCheckingForData = true;
                int newMeasurementCount = _measurementService.RetrieveAvailableMeasurementCount(SearchText, _authProvider.CurrentUser.UserId, _measurementTypeIdsForSelectedFilterType);
                if (numMeasurement < newMeasurementCount && IsLastPage)
                {
                    _frameworkViewModel.RunNextDataRetrivalTask();
                    IsLastPage = false;
                }
                _isSyncCheckingForData = false;
            }
        }

        /// <summary>
        /// Slows the timer to 20 seconds and returns if the database has no more rows than are
        /// loaded, or if a page load is in progress. Otherwise it fetches after the page end on the
        /// UI thread. For example, with 12 loaded and 15 available the fetch runs. If the count is
        /// still 12 afterwards, the next retrieval task is started and the last-page flag is
        /// cleared.
        /// </summary>
        private void LoadMoreDataAfterSync(int count)
        {
            _syncDataCheckTimer.Interval = 20000;
            _isSyncCheckingForData = true;
            int newMeasurementCount = _measurementService.RetrieveAvailableMeasurementCount(SearchText, _authProvider.CurrentUser.UserId, _measurementTypeIdsForSelectedFilterType);
            if (count >= newMeasurementCount || !_enablePage)
            {
                _isSyncCheckingForData = false;
                return;
            }
            _asyncUtilsSingleton.ExecuteOnUIThread(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait; EnablePage = false;
                FillCustomDate();
                if (_customDateSelectorViewModel.IsDoneSelected || !string.IsNullOrEmpty(startDate))
                    _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.MeasurementAfterPageEnd, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                   _settingsManager.SpecifiedTemparatureUnit, startDate, endDate);
                else
                    _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.MeasurementAfterPageEnd, SelectedSortItem, SearchText, _measurementTypeIdsForSelectedFilterType,
                                   _settingsManager.SpecifiedTemparatureUnit);
                if (count == _collectionViewCustomGroups.SelectMany(g => g.Groups).Count())
                {
                    _frameworkViewModel.RunNextDataRetrivalTask();
                    IsLastPage = false;
                }
                EnablePage = true; Mouse.OverrideCursor = null; _isSyncCheckingForData = false;
            });
        }
        #endregion
    }
}
