/*
 * Tracks five onboarding actions for the signed-in user: connecting a tool, downloading a
 * measurement, the explorer view, a group action and creating a report. For binding, each action
 * exposes a background brush and a performed flag. The constructor loads the user's stored
 * completion map from the measurement service and subscribes to static events on other view
 * models. Each handler paints its action with the performed color and sets its flag. An empty map
 * gets default brushes at once, while a non-empty map is applied only when
 * SetActionsPerformedForCurrentUser is called. CloseCommand raises CloseActivityTracker, and
 * Dispose detaches the static event handlers.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Catel.IoC;
using ZenmeRex.ModelEntities;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.Desktop.ViewModels.FolderView;
using ZenmeRex.Base.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Utils.Interface;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// It tracks whether all the different actionsthe user needs to perform are done or not.
    /// </summary>
    public class CoachmarkTrackerViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IMeasurementService _measurementService;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Hex color strings parsed by ColorConverter each time a brush is built; the first marks
        /// actions not yet done, the second actions done.
        /// </summary>
        private const string _trackerDefaultBackground = "#F2F2F2";
        private const string _trackerActionPerformedBackground = "#90CE63";
        private Brush _explorerViewBrush;
        private Brush _groupActionBrush;
        private Brush _connectToolBrush;
        private Brush _downloadMeasurementBrush;
        private Brush _createReportBrush;
        /// <summary>
        /// Per-user completion map keyed by coachmark, loaded once in the constructor; an empty map
        /// marks a new user, while null leaves every brush unset.
        /// </summary>
        private Dictionary<Coachmarks, bool> _coachMarkDetails;
        private bool _connectToolPerformed;
        private bool _explorerViewPerformed;
        private bool _groupActionPerformed;
        private bool _downloadMeasurementPerformed;
        private bool _createReportPerformed;

        /// <summary>
        /// Raised by OnCloseCommandExecuted with this instance as sender; if nothing is subscribed,
        /// the close request does nothing.
        /// </summary>
        public event EventHandler CloseActivityTracker;

        public ICommand CloseCommand { get; set; }

        public Brush ConnectToolBrush
        {
            get => _connectToolBrush;
            set
            {
                _connectToolBrush = value;
                RaisePropertyChanged(nameof(ConnectToolBrush));
            }
        }

        public Brush DownloadMeasurementBrush
        {
            get => _downloadMeasurementBrush;
            set
            {
                _downloadMeasurementBrush = value;
                RaisePropertyChanged(nameof(DownloadMeasurementBrush));
            }
        }

        public Brush ExplorerViewBrush
        {
            get => _explorerViewBrush;
            set
            {
                _explorerViewBrush = value;
                RaisePropertyChanged(nameof(ExplorerViewBrush));
            }
        }

        public Brush GroupActionBrush
        {
            get => _groupActionBrush;
            set
            {
                _groupActionBrush = value;
                RaisePropertyChanged(nameof(GroupActionBrush));
            }
        }

        public Brush CreateReportBrush
        {
            get => _createReportBrush;
            set
            {
                _createReportBrush = value;
                RaisePropertyChanged(nameof(CreateReportBrush));
            }
        }

        /// <summary>
        /// The setter raises no change notification and refreshes no brush or flag; after replacing
        /// the map, call SetActionsPerformedForCurrentUser to apply it.
        /// </summary>
        public Dictionary<Coachmarks, bool> CoachMarkDetails
        {
            get => _coachMarkDetails;
            set => _coachMarkDetails = value;
        }

        /// <summary>
        /// Each performed flag starts false, is set true by its event handler, and is otherwise
        /// only changed by copying from the stored map.
        /// </summary>
        public bool ConnectToolPerformed
        {
            get => _connectToolPerformed;
            set
            {
                _connectToolPerformed = value;
                RaisePropertyChanged(nameof(ConnectToolPerformed));
            }
        }

        public bool ExplorerViewPerformed
        {
            get => _explorerViewPerformed;
            set
            {
                _explorerViewPerformed = value;
                RaisePropertyChanged(nameof(ExplorerViewPerformed));
            }
        }

        public bool GroupActionPerformed
        {
            get => _groupActionPerformed;
            set
            {
                _groupActionPerformed = value;
                RaisePropertyChanged(nameof(GroupActionPerformed));
            }
        }

        public bool DownloadMeasurementPerformed
        {
            get => _downloadMeasurementPerformed;
            set
            {
                _downloadMeasurementPerformed = value;
                RaisePropertyChanged(nameof(DownloadMeasurementPerformed));
            }
        }

        public bool CreateReportPerformed
        {
            get => _createReportPerformed;
            set
            {
                _createReportPerformed = value;
                RaisePropertyChanged(nameof(CreateReportPerformed));
            }
        }

        /// <summary>
        /// Reads CurrentUser.UserId, so a signed-in user must exist before construction; the static
        /// event subscriptions keep this instance referenced until Dispose runs.
        /// </summary>
        public CoachmarkTrackerViewModel(IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _asyncUtilsSingleton = asyncUtilsSingleton;
            CloseCommand = new RelayCommand(x => OnCloseCommandExecuted());

            // OnCreateReport is attached to three events, so creating a report from the reports
            // tab, the measurement selection or the explorer group actions marks the same step.
            ToolViewModel.ActivityTrackerOnConnectTool += OnToolConnected;
            ToolViewModel.ActivityTrackerOnDownloadMeasurement += OnDownloadMeasurement;
            MeasurementsTabViewModel.ActivityTrackerOnExplorerView += OnExplorerView;
            GroupActionsViewModel.ActivityTrackerOnGroupAction += OnGroupAction;
            ReportsTabViewModel.ActivityTrackerOnCreateReport += OnCreateReport;
            MeasurementSelectionViewModel.ActivityTrackerOnCreateReport += OnCreateReport;
            ExplorerGroupActionsViewModel.ActivityTrackerOnCreateReport += OnCreateReport;
            CoachMarkDetails = _measurementService.GetCoachmarkDetails(_authProvider.CurrentUser.UserId);
            // Only the new-user case gets brushes here; with a stored non-empty map the brushes
            // stay null until SetActionsPerformedForCurrentUser is called.
            SetDefaultTrackerBackgroundForNewUser();
        }

        /// <summary>
        /// Runs on whatever thread raises the event, and changes only the brush and flag in memory;
        /// the stored map is left untouched.
        /// </summary>
        private void OnDownloadMeasurement(object sender, EventArgs e)
        {
            DownloadMeasurementBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerActionPerformedBackground));
            DownloadMeasurementPerformed = true;
        }

        private void OnToolConnected(object sender, EventArgs e)
        {
            try
            {
                // The brush and flag are set inside a delegate handed to ExecuteAsyncOnUIThread
                // rather than directly on the raising thread.
                _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
                {
                    ConnectToolBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerActionPerformedBackground));
                    ConnectToolPerformed = true;
                });
            }
            catch (Exception ex)
            {
                // Exceptions reaching this catch are logged under the handler's name and rethrown
                // to the code raising the event.
                ZenmeRexLogger.Logger.LogException("OnToolConnected", ex);
                throw;
            }
        }

        private void OnExplorerView(object sender, EventArgs e)
        {
            ExplorerViewBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerActionPerformedBackground));
            ExplorerViewPerformed = true;
        }

        /// <summary>
        /// Shared by three report-creation events; repeated calls just assign a new brush instance
        /// and set the flag true again.
        /// </summary>
        private void OnCreateReport(object sender, EventArgs e)
        {
            CreateReportBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerActionPerformedBackground));
            CreateReportPerformed = true;
        }

        private void OnGroupAction(object sender, EventArgs e)
        {
            GroupActionBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerActionPerformedBackground));
            GroupActionPerformed = true;
        }

        private void SetDefaultTrackerBackgroundForNewUser()
        {
            // Only a non-null, empty map counts as a new user: all five brushes get one shared
            // default-color instance while the flags keep their false default. Sharing is harmless
            // because the handlers assign a fresh brush rather than change the shared one.
            if (CoachMarkDetails != null && !CoachMarkDetails.Any())
            {
                var defaultTrackerBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerDefaultBackground));
                ExplorerViewBrush =  defaultTrackerBrush;
                GroupActionBrush = defaultTrackerBrush;
                DownloadMeasurementBrush = defaultTrackerBrush;
                ConnectToolBrush = defaultTrackerBrush;
                CreateReportBrush = defaultTrackerBrush;
            }
        }

        public void OnCloseCommandExecuted()
        {
            CloseActivityTracker?.Invoke(this, new EventArgs());
        }

        public void SetActionsPerformedForCurrentUser()
        {
            // Each of the five keys read below must be present or the indexer throws
            // KeyNotFoundException. Example: ExplorerView true and the rest false gives one
            // performed brush, four default brushes, and only ExplorerViewPerformed true.
            if (CoachMarkDetails != null && CoachMarkDetails.Any())
            {
                var actionPerformedBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerActionPerformedBackground));
                var defaultTrackerBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_trackerDefaultBackground));

                // Both brush instances are shared by every property assigned from them.
                ExplorerViewBrush = CoachMarkDetails[Coachmarks.ExplorerView] == true ? actionPerformedBrush : defaultTrackerBrush;
                GroupActionBrush = CoachMarkDetails[Coachmarks.GroupActions] == true ? actionPerformedBrush : defaultTrackerBrush;
                DownloadMeasurementBrush = CoachMarkDetails[Coachmarks.DownloadMeasurementFromTool] == true ? actionPerformedBrush : defaultTrackerBrush;
                ConnectToolBrush = CoachMarkDetails[Coachmarks.ConnectTool] == true ? actionPerformedBrush : defaultTrackerBrush;
                CreateReportBrush = CoachMarkDetails[Coachmarks.CreateReport] == true ? actionPerformedBrush : defaultTrackerBrush;

                ConnectToolPerformed = CoachMarkDetails[Coachmarks.ConnectTool];
                ExplorerViewPerformed = CoachMarkDetails[Coachmarks.ExplorerView];
                GroupActionPerformed = CoachMarkDetails[Coachmarks.GroupActions];
                DownloadMeasurementPerformed = CoachMarkDetails[Coachmarks.DownloadMeasurementFromTool];
                CreateReportPerformed = CoachMarkDetails[Coachmarks.CreateReport];
            }
        }

        /// <summary>
        /// Reads only the stored map, not the flags set by live events, so actions done this
        /// session still count as pending here. A null or empty map returns true; a map holding any
        /// false value returns true; a map of all true values returns false.
        /// </summary>
        public bool CheckIfAnyActionsArePending()
        {
            return CoachMarkDetails != null && CoachMarkDetails.Any()
                ? CoachMarkDetails.Any(item => item.Value.Equals(false))
                : true;
        }

        /// <summary>
        /// Detaches the same seven handler registrations made in the constructor; because the
        /// events are static, skipping Dispose leaves this instance reachable and reacting to later
        /// events.
        /// </summary>
        public void Dispose()
        {
            ToolViewModel.ActivityTrackerOnConnectTool -= OnToolConnected;
            ToolViewModel.ActivityTrackerOnDownloadMeasurement -= OnDownloadMeasurement;
            MeasurementsTabViewModel.ActivityTrackerOnExplorerView -= OnExplorerView;
            GroupActionsViewModel.ActivityTrackerOnGroupAction -= OnGroupAction;
            ReportsTabViewModel.ActivityTrackerOnCreateReport -= OnCreateReport;
            ExplorerGroupActionsViewModel.ActivityTrackerOnCreateReport -= OnCreateReport;
            MeasurementSelectionViewModel.ActivityTrackerOnCreateReport -= OnCreateReport;
        }
    }
}
