/*
 * Backs the reports tab. It builds the reports, templates and archived-reports sub-tab view models
 * through a creator obtained from the view model creator factory, and it forwards its
 * create-report and create-template commands to the reports sub-tab. It also runs a create-report
 * coachmark. Whether that coachmark appears depends on the "New User Onboarding" toggle,
 * MainViewModel.ShowActivityTracker and the per-user coachmark details held by the measurement
 * service. Closing it by OK or End records the action, logs how long it stayed open and raises the
 * static SwitchToMeasurementTab event. The constructor attaches handlers to static events of other
 * tab view models, and an end-tour raised by those tabs detaches the end-tour and tab-switch
 * handlers again.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
using ZenmeRex.Desktop.ViewModels.CoachMark;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using GalaSoft.MvvmLight;
using System;
using System.Windows.Input;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    public class ReportsTabViewModel : ZenmeRexViewModelBase
    {
        private readonly IMixPanelAnalytics _analyticsService;
        IFeatureToggleService _featureToggleService;
        private IReportsSubTabViewModel _reportsSubTabViewModelInstance;
        private ITemplatesSubTabViewModel _templatesSubTabViewModelInstance;
        private readonly IDevExpressReportsViewModelCreator _devExpressReportsViewModelCreator;
        private IArchivedReportsSubTabViewModel _archivedReportsSubTabViewModel;
        private IApplicationAuthenticationProvider _authProvider;
        private readonly IMeasurementService _measurementService;
        /// <summary>
        /// _showCoachmarks backs the activity-tracker display flag and _showReportCreateCoachMark
        /// backs the flag taken from the onboarding toggle; both are cleared when either coachmark
        /// button is pressed.
        /// </summary>
        private bool _showCoachmarks;
        private bool _showReportCreateCoachMark;
        private bool _isSelected;
        /// <summary>
        /// These events are static, so they are shared by every instance: a listener attached once
        /// hears raises from any ReportsTabViewModel.
        /// </summary>
        public static event EventHandler ActivityTrackerOnCreateReport;
        public static event System.EventHandler EndTour;
        /// <summary>
        /// Moment the coachmark was made visible; GetCoachmarkTimeSpanAndLogTrack subtracts it from
        /// the close time to get how long it was displayed.
        /// </summary>
        private DateTime _coachmarkDateTime;
        /// <summary>
        /// Static counter shared by all instances. It is incremented each time
        /// SetActivityTrackerVisibility reveals the coachmark and is sent with the analytics log
        /// track; nothing in this class resets it.
        /// </summary>
        public static int CreateReportCoachmarkDisplayCount = 0;
        public static event System.EventHandler SwitchToMeasurementTab;

        private void CreateTemplateCommandMethod(object obj)
        {
            ReportsSubTabViewModelInstance.CreateTemplateCommand.Execute(obj);
        }

        /// <summary>
        /// Runs the reports sub-tab's create command first. Then, only when IsFeatureToBeToggled
        /// returns false for "New User Onboarding" and the user's CoachMarkCount is below 5 (0 to
        /// 4), it stores the CreateReport action as true and notifies ActivityTrackerOnCreateReport
        /// listeners.
        /// </summary>
        private void CreateReportCommandMethod(object obj)
        {
            ReportsSubTabViewModelInstance.CreateReportCommand.Execute(obj);
            if (!_featureToggleService.IsFeatureToBeToggled("New User Onboarding") && _authProvider.CurrentUser.CoachMarkCount < 
                5)
            {
                UpdateActivityTrackerForCreateReportAction(_authProvider.CurrentUser.UserId);
                ActivityTrackerOnCreateReport?.Invoke(this, new EventArgs());
            }
        }

        private void UpdateActivityTrackerForCreateReportAction(string userId)
        {
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(
                userId, Coachmarks.CreateReport, true);
        }

        /// <summary>
        /// End path: hides both coachmarks and raises EndTour, then stores the EndTour action with
        /// value false, logs the display time and finally raises SwitchToMeasurementTab.
        /// </summary>
        private void CoachMarkEndExecute()
        {
            EnableControlsOnClosingCoachmark(true);
            UpdateActivityTrackerForEndTour(_authProvider.CurrentUser.UserId);
            GetCoachmarkTimeSpanAndLogTrack();
            SwitchToMeasurementTab.Invoke(this, null);
        }

        /// <summary>
        /// OK path: the same as the End path except that EndTour is not raised, and the
        /// CreateReport action is stored with value false in place of an EndTour entry.
        /// </summary>
        private void CoachMarkOkExecute()
        {
            EnableControlsOnClosingCoachmark();
            IncrementDisplayCountForCreateReport();
            GetCoachmarkTimeSpanAndLogTrack();
            SwitchToMeasurementTab.Invoke(this, null);
        }


        /// <summary>
        /// Shared by both close paths; only the End path passes true, so EndTour listeners hear
        /// only about an ended tour.
        /// </summary>
        private void EnableControlsOnClosingCoachmark(bool invokeEndTourEvent = false)
        {
            ShowReportCreateCoachMark = false;
            ShowCoachmarks = false;
            if (invokeEndTourEvent)
            {
                EndTour?.Invoke(this, null);
            }
        } 
        
        /// <summary>
        /// Called from the constructor. The create-report coachmark flag is the negation of the
        /// onboarding toggle, and that same flag decides whether the activity tracker may show.
        /// </summary>
        private void ShowCoachmark()
        {
            ShowReportCreateCoachMark = !_featureToggleService.IsFeatureToBeToggled("New User Onboarding");
            SetActivityTrackerVisibility(ShowReportCreateCoachMark);
        }

        /// <summary>
        /// The sender is unboxed as a bool carrying the requested visibility. Once a true value
        /// arrives, the handler detaches itself, so the first show happens only once per instance;
        /// false values leave it attached.
        /// </summary>
        private void FeatureTogglesUpdateViewModel_RaiseOnboardingCoachmarkEvent(object sender, EventArgs e)
        {
            var visibility = (bool)sender;
            SetActivityTrackerVisibility(visibility);
            if (visibility)
            {
                FeatureTogglesUpdateViewModel.RaiseOnboardingCoachmarkEvent -= FeatureTogglesUpdateViewModel_RaiseOnboardingCoachmarkEvent;
            }
        }

        /// <summary>
        /// Shows the tracker only when MainViewModel.ShowActivityTracker and showTracker are both
        /// true and the user's coachmark details do not mark CreateReport as done. A missing
        /// CreateReport key counts as not shown, because TryGetValue leaves isShown false. If both
        /// flags hold but CreateReport is already true, ShowCoachmarks keeps its current value
        /// rather than being cleared.
        /// </summary>
        private void SetActivityTrackerVisibility(bool showTracker)
        {
            if (MainViewModel.ShowActivityTracker && showTracker)
            {
                // When the provider has no current user, it is resolved again from the locator
                // before the details lookup reads the user id.
                if (_authProvider?.CurrentUser == null)
                {
                    _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
                }
                var details = _measurementService.GetCoachmarkDetails(_authProvider.CurrentUser.UserId);
                bool isShown = false;
                details.TryGetValue(Coachmarks.CreateReport, out isShown);
                if (!isShown)
                {
                    ShowCoachmarks = true;
                    // The start time and the display count are taken only when the coachmark
                    // actually becomes visible.
                    _coachmarkDateTime = DateTime.Now;
                    IncrementCoachmarkDisplayCount();
                }
            }
            else
            {
                ShowCoachmarks = false;
            }
        }

        private void UpdateActivityTrackerForEndTour(string userId)
        {
            bool coachMarkValueToIncrementOrDecrement = false;
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(
                userId, Coachmarks.EndTour, coachMarkValueToIncrementOrDecrement);
        }

        /// <summary>
        /// Reacts to End Tour on the measurements or tools coachmarks. It hides this tab's
        /// coachmarks and detaches the four static handlers the constructor attached, so later
        /// thermal-report tab switches no longer select this tab. The onboarding handler is
        /// detached on its own.
        /// </summary>
        private void OnEndTourClickOfAnyCoachmark(object sender, EventArgs e)
        {
            ShowCoachmarks = false;
            MeasurementsTabViewModel.EndTour -= OnEndTourClickOfAnyCoachmark;
            ToolsTabViewModel.EndTour -= OnEndTourClickOfAnyCoachmark;
            MeasurementsTabCoachMarkViewModel.SwitchToThermalReportTab -= MeasurementsTabCoachMarkViewModel_ShowThermalReportsCoachmark;
            MeasurementsTabViewModel.SwitchToThermalReportTab -= MeasurementsTabViewModel_SwitchToThermalReportTab;
        }

        /// <summary>
        /// The duration is the close time minus _coachmarkDateTime; for example, a coachmark shown
        /// 45 seconds before OK gives a 45-second span. That span is sent with the localized title
        /// and the static display count under the COACHMARK log type. If the coachmark was never
        /// made visible, _coachmarkDateTime still holds its default value.
        /// </summary>
        private void GetCoachmarkTimeSpanAndLogTrack()
        {
            var timeSpan = DateTime.Now - _coachmarkDateTime;
            LogTrack logTrack = ReportCreateCoachMark.GetLogTrack(
                LanguageLookup.GetString("REPORT_COACHMARK_TITLE"), timeSpan, CreateReportCoachmarkDisplayCount);
            _analyticsService.LogAsync(LogTypes.COACHMARK, logTrack);
        }

        /// <summary>
        /// Changes no field of this class; it writes the CreateReport action with value false
        /// through the measurement service.
        /// </summary>
        private void IncrementDisplayCountForCreateReport()
        {
            var userId = _authProvider.CurrentUser.UserId;
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.CreateReport, false);
        }

        /// <summary>
        /// Static, so the count spans all instances of this view model.
        /// </summary>
        public static void IncrementCoachmarkDisplayCount()
        {
            CreateReportCoachmarkDisplayCount++;
        }


        /// <summary>
        /// Both thermal-report tab-switch handlers do the same thing: they select this tab by
        /// setting IsSelected.
        /// </summary>
        private void MeasurementsTabCoachMarkViewModel_ShowThermalReportsCoachmark(object sender, EventArgs e)
        {
            IsSelected = true;
        }

        private void MeasurementsTabViewModel_SwitchToThermalReportTab(object sender, EventArgs e)
        {
            IsSelected = true;
        }

        /// <summary>
        /// Order matters: the four services are resolved before ShowCoachmark, which reads the
        /// feature toggle, the auth provider and the measurement service. The sub-tab view models
        /// come from the creator obtained by casting the factory's GetService result. The create
        /// commands forward to the reports sub-tab instance assigned just above, and the static
        /// event handlers are attached after the coachmark is evaluated.
        /// </summary>
        public ReportsTabViewModel()
            : base(null)
        {
            _featureToggleService = CatelServiceLocator.ResolveType<IFeatureToggleService>();
            _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _analyticsService = CatelServiceLocator.ResolveType<IMixPanelAnalytics>();
            _measurementService = CatelServiceLocator.ResolveType<IMeasurementService>();
            var viewModelCreatorFactory = this.GetServiceLocator().ResolveType<IViewModelCreatorFactory>();
            _devExpressReportsViewModelCreator = viewModelCreatorFactory.GetService(typeof(IDevExpressReportsViewModelCreator)) as IDevExpressReportsViewModelCreator;
            ReportsSubTabViewModelInstance = _devExpressReportsViewModelCreator.CreateReportsSubTabViewModel();
            TemplatesSubTabViewModelInstance = _devExpressReportsViewModelCreator.CreateTemplatesSubTabViewModel();
            ArchivedReportsSubTabViewModelInstance = _devExpressReportsViewModelCreator.CreateArchivedReportsSubTabViewModel();
            CoachMarkOkCommand = new RelayCommand((x) => CoachMarkOkExecute());
            CoachMarkEndCommand = new RelayCommand((x) => CoachMarkEndExecute());
            CreateReportCommand = new RelayCommand(CreateReportCommandMethod);
            CreateTemplateCommand = new RelayCommand(CreateTemplateCommandMethod);
            ReportCreateCoachMark = new ReportCreateCoachMarkViewModel();
            ShowCoachmark();
            FeatureTogglesUpdateViewModel.RaiseOnboardingCoachmarkEvent += FeatureTogglesUpdateViewModel_RaiseOnboardingCoachmarkEvent;
            MeasurementsTabViewModel.EndTour += OnEndTourClickOfAnyCoachmark;
            ToolsTabViewModel.EndTour += OnEndTourClickOfAnyCoachmark;
            MeasurementsTabCoachMarkViewModel.SwitchToThermalReportTab += MeasurementsTabCoachMarkViewModel_ShowThermalReportsCoachmark;
            MeasurementsTabViewModel.SwitchToThermalReportTab += MeasurementsTabViewModel_SwitchToThermalReportTab;
            // Template creation is enabled when the "Custom Templates" toggle reports false; the
            // value is fixed for the life of the instance because the property has no setter.
            IsCreateTemplateFeatureEnabled = !_featureToggleService.IsFeatureToBeToggled("Custom Templates");
        }

        public bool IsCreateTemplateFeatureEnabled { get; }

        /// <summary>
        /// Each sub-tab setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public IReportsSubTabViewModel ReportsSubTabViewModelInstance
        {
            get
            {
                return _reportsSubTabViewModelInstance;
            }
            set
            {
                _reportsSubTabViewModelInstance = value;
                this.RaisePropertyChanged(nameof(ReportsSubTabViewModelInstance));
            }
        }

        public ITemplatesSubTabViewModel TemplatesSubTabViewModelInstance
        {
            get
            {
                return _templatesSubTabViewModelInstance;
            }
            set
            {
                _templatesSubTabViewModelInstance = value;
                this.RaisePropertyChanged(nameof(TemplatesSubTabViewModelInstance));
            }
        }

        public IArchivedReportsSubTabViewModel ArchivedReportsSubTabViewModelInstance
        {
            get => _archivedReportsSubTabViewModel;
            set
            {
                _archivedReportsSubTabViewModel = value;
                this.RaisePropertyChanged(nameof(ArchivedReportsSubTabViewModelInstance));
            }
        }

        /// <summary>
        /// To track whether Coachmarks should be shown or not
        /// </summary>
        public bool ShowCoachmarks
        {
            get
            {
                return _showCoachmarks;
            }
            set
            {
                _showCoachmarks = value;
                this.RaisePropertyChanged(nameof(ShowCoachmarks));
            }
        }

        /// <summary>
        /// Show Report Create Coachmark
        /// </summary>
        public bool ShowReportCreateCoachMark
        {
            get
            {
                return _showReportCreateCoachMark;
            }
            set
            {
                _showReportCreateCoachMark = value;
                this.RaisePropertyChanged(nameof(ShowReportCreateCoachMark));
            }
        }

        /// <summary>
        /// Set to true by either thermal-report tab-switch handler; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                this.RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// On create template  command.
        /// </summary>
        public ICommand CreateTemplateCommand { get; }

        /// <summary>
        /// On coach mark OK .
        /// </summary>
        public ICommand CoachMarkOkCommand { get; }

        /// <summary>
        /// On coach mark END .
        /// </summary>
        public ICommand CoachMarkEndCommand { get; }

        /// <summary>
        /// On create report  command.
        /// </summary>
        public ICommand CreateReportCommand { get; }

        /// <summary>
        /// Report Create Coachmark
        /// </summary>
        public CoachMarkControlBaseViewModel ReportCreateCoachMark { get; }

    }
}
