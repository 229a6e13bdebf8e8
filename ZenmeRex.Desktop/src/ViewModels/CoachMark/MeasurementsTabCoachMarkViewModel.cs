/*
 * Runs the Measurements tab coach-mark tour, which steps through four marks in a fixed order:
 * connect tool, explorer view, group actions, then create report. The constructor loads the
 * current user's per-mark flags from the measurement service and shows the first mark whose flag
 * is false. It also loads display counts into static counters held by the Measurements, Reports
 * and Tools tab view models. The OK command counts and persists the current mark and moves to the
 * next unflagged one, while the End command hides every mark. Both log a coach-mark analytics
 * entry with the time spent, and either can raise EndTourEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using System.Linq;

namespace ZenmeRex.Desktop.ViewModels.CoachMark
{
    public class MeasurementsTabCoachMarkViewModel : ZenmeRexCatelViewModelBase
    {
        private bool _showToolCoachMark;
        private bool _showExplorerViewCoachMark;
        private bool _showGroupActionCoachMark;
        private bool _showCreateReportCoachMark;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IMeasurementService _measurementService;
        private readonly IMixPanelAnalytics _analyticsService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IFcServicesFactory _fcServicesFactory;
        /// <summary>
        /// Per-mark flags for the current user, where false means the mark is still to be shown. It
        /// is read once in SetInitialVisibilityForCoachmarks and never reloaded, so every OK
        /// decision in the session uses that first snapshot.
        /// </summary>
        private Dictionary<Coachmarks, bool> _coachmarkDetails;
        /// <summary>
        /// True only while CoachMarkEndExecute calls SetCoachmarkVisibility, so EndTourEvent
        /// carries non-null EventArgs for an End click and null args when OK runs past the last
        /// mark.
        /// </summary>
        private bool _endTourClicked;

        /// <summary>
        /// Order matters: the services must be resolved before the two loaders query them, and the
        /// visibility flags must be set before ShowThermalCoachMark reads them.
        /// </summary>
        public MeasurementsTabCoachMarkViewModel() : base(null)
        {
            CoachMarkOkCommand = new RelayCommand(x => CoachMarkOkExecute(x));
            CoachMarkEndCommand = new RelayCommand(x => CoachMarkEndExecute(x));
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _analyticsService = ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = _fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();

            SetInitialVisibilityForCoachmarks();
            GetInitialDisplayCountForCoachmarks();
            ShowThermalCoachMark();
        }

        public ICommand CoachMarkOkCommand { get; }
        public ICommand CoachMarkEndCommand { get; }

        /// <summary>
        /// Each get builds a new instance, so callers never share one;
        /// GetCoachmarkTimeSpanAndLogTrack uses a fresh ToolsCoachMark only to build the log entry.
        /// </summary>
        public CoachMarkControlBaseViewModel ToolsCoachMark => new MeasurementsToolsCoachMarkViewModel();
        public CoachMarkControlBaseViewModel ExplorerViewCoachMark => new MeasurementsExplorerViewCoachMarkViewModel();
        public CoachMarkControlBaseViewModel GroupActionCoachMark => new MeasurementsGroupActionCoachMarkViewModel();

        public bool ShowGroupActionCoachMark
        {
            get => _showGroupActionCoachMark;
            set
            {
                _showGroupActionCoachMark = value;
                RaisePropertyChanged(nameof(ShowGroupActionCoachMark));
            }
        }

        public bool ShowToolCoachMark
        {
            get => _showToolCoachMark;
            set
            {
                _showToolCoachMark = value;
                RaisePropertyChanged(nameof(ShowToolCoachMark));
            }
        }

        public bool ShowExplorerViewCoachMark
        {
            get => _showExplorerViewCoachMark;
            set
            {
                _showExplorerViewCoachMark = value;
                RaisePropertyChanged(nameof(ShowExplorerViewCoachMark));
            }
        }

        /// <summary>
        /// Public and static so other code can bump these counters too; every instance shares them
        /// because they are statics on MeasurementsTabViewModel.
        /// </summary>
        public static void IncrementConnectToolCoachmarkDisplayCount()
        {
            MeasurementsTabViewModel.ConnectToolCoachmarkDisplayCount++;
        }

        public static void IncrementExplorerViewCoachmarkDisplayCount()
        {
            MeasurementsTabViewModel.ExplorerViewCoachmarkDisplayCount++;
        }

        public static void IncrementGroupActionCoachmarkDisplayCount()
        {
            MeasurementsTabViewModel.GroupActionCoachmarkDisplayCount++;
        }

        /// <summary>
        /// The parameter order differs from the assignment order below, so callers must pass
        /// connect tool, create report, download from tool, group action, then explorer view.
        /// </summary>
        private static void SetCoachmarkDisplayCount(int connectTool, int createReport, int downloadFromTool, int groupAction, int explorerView)
        {
            MeasurementsTabViewModel.ConnectToolCoachmarkDisplayCount = connectTool;
            MeasurementsTabViewModel.ExplorerViewCoachmarkDisplayCount = explorerView;
            MeasurementsTabViewModel.GroupActionCoachmarkDisplayCount = groupAction;
            ReportsTabViewModel.CreateReportCoachmarkDisplayCount = createReport;
            ToolsTabViewModel.DownloadFromToolCoachmarkDisplayCount = downloadFromTool;
        }

        /// <summary>
        /// Hides every mark and raises EndTourEvent with non-null EventArgs, because
        /// _endTourClicked is set around that one call and cleared straight after. It then bumps
        /// the three Measurements-tab counters but not the create-report one, and logs the action.
        /// Unlike OK, it persists nothing through the measurement service.
        /// </summary>
        private void CoachMarkEndExecute(object param)
        {
            _endTourClicked = true;
            SetCoachmarkVisibility(false, false, false, false, true);
            _endTourClicked = false;

            IncrementConnectToolCoachmarkDisplayCount();
            IncrementExplorerViewCoachmarkDisplayCount();
            IncrementGroupActionCoachmarkDisplayCount();
            GetCoachmarkTimeSpanAndLogTrack(param);
        }

        /// <summary>
        /// Advances the tour from whichever mark is showing. For example, with the tool mark up and
        /// flags ExplorerView=true, GroupActions=false and CreateReport=false, it counts and
        /// persists ConnectTool, skips explorer view and shows group actions. When every later flag
        /// is true, all marks hide and EndTourEvent fires with null args. A key missing from the
        /// dictionary reads as false through TryGetValue, so that mark is shown.
        /// </summary>
        private void CoachMarkOkExecute(object param)
        {
            bool showExplorerViewCoachMark = false;
            bool showGroupActionCoachMark = false;
            bool showCreateReportCoachMark = false;

            if (ShowToolCoachMark)
            {
                IncrementConnectToolCoachmarkDisplayCount();
                IncrementDisplayCountForCoachmark(Coachmarks.ConnectTool);
                _coachmarkDetails.TryGetValue(Coachmarks.GroupActions, out showGroupActionCoachMark);
                _coachmarkDetails.TryGetValue(Coachmarks.ExplorerView, out showExplorerViewCoachMark);
                _coachmarkDetails.TryGetValue(Coachmarks.CreateReport, out showCreateReportCoachMark);
                if (!showExplorerViewCoachMark)
                {
                    SetCoachmarkVisibility(false, true, false, false, false);
                }
                else if (!showGroupActionCoachMark)
                {
                    SetCoachmarkVisibility(false, false, true, false, false);
                }
                else if (!showCreateReportCoachMark)
                {
                    SetCoachmarkVisibility(false, false, false, true, false);

                }
                else
                {
                    SetCoachmarkVisibility(false, false, false, false, true);
                }
            }
            else if (ShowExplorerViewCoachMark)
            {
                IncrementExplorerViewCoachmarkDisplayCount();
                IncrementDisplayCountForCoachmark(Coachmarks.ExplorerView);
                _coachmarkDetails.TryGetValue(Coachmarks.GroupActions, out showGroupActionCoachMark);
                _coachmarkDetails.TryGetValue(Coachmarks.CreateReport, out showCreateReportCoachMark);
                if (!showGroupActionCoachMark)
                {
                    SetCoachmarkVisibility(false, false, true, false, false);
                }
                else if (!showCreateReportCoachMark)
                {
                    SetCoachmarkVisibility(false, false, false, true, false);
                }
                else
                {
                    SetCoachmarkVisibility(false, false, false, false, true);
                }
            }
            else if (ShowGroupActionCoachMark)
            {
                IncrementGroupActionCoachmarkDisplayCount();
                IncrementDisplayCountForCoachmark(Coachmarks.GroupActions);
                _coachmarkDetails.TryGetValue(Coachmarks.CreateReport, out showCreateReportCoachMark);
                if (!showCreateReportCoachMark)
                {
                    SetCoachmarkVisibility(false, false, false, true, false);

                }
                else
                {
                    SetCoachmarkVisibility(false, false, false, false, true);
                }
            }

            // Runs after every branch, so the Reports tab switch is requested whenever the
            // create-report mark is current, including when no Measurements mark was visible
            // before the click.
            if (_showCreateReportCoachMark)
            {
                SwitchToThermalReportTab?.Invoke(null, null);
            }
            GetCoachmarkTimeSpanAndLogTrack(param);
        }

        /// <summary>
        /// Sets all four marks at once. Only the three public flags raise property changes; the
        /// create-report flag is a plain field that CoachMarkOkExecute and ShowThermalCoachMark
        /// read.
        /// </summary>
        public void SetCoachmarkVisibility(bool showToolCoachMark, bool showExplorerViewCoachMark,
            bool showGroupActionCoachMark, bool showCreateReportCoachMark, bool invokeEndTourEvent)
        {
            ShowToolCoachMark = showToolCoachMark;
            ShowExplorerViewCoachMark = showExplorerViewCoachMark;
            ShowGroupActionCoachMark = showGroupActionCoachMark;
            _showCreateReportCoachMark = showCreateReportCoachMark;

            if (invokeEndTourEvent && _endTourClicked)
            {
                EndTourEvent?.Invoke(this, new EventArgs());
            }
            else if (invokeEndTourEvent)
            {
                EndTourEvent?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Picks the first mark in tour order whose flag is false. An empty dictionary starts at
        /// the tool mark, and a non-empty one must hold all four keys or the indexer throws
        /// KeyNotFoundException. If all four flags are true, no mark is shown.
        /// </summary>
        private void SetInitialVisibilityForCoachmarks()
        {
            _coachmarkDetails = _measurementService.GetCoachmarkDetails(_authProvider.CurrentUser.UserId);
            if (_coachmarkDetails.Any())
            {
                if (!_coachmarkDetails[Coachmarks.ConnectTool])
                {
                    ShowToolCoachMark = true;
                }
                else if (!_coachmarkDetails[Coachmarks.ExplorerView])
                {
                    ShowExplorerViewCoachMark = true;
                }
                else if (!_coachmarkDetails[Coachmarks.GroupActions])
                {
                    ShowGroupActionCoachMark = true;
                }
                else if (!_coachmarkDetails[Coachmarks.CreateReport])
                {
                    _showCreateReportCoachMark = true;
                }
            }
            else
            {
                ShowToolCoachMark = true;
            }
        }

        /// <summary>
        /// The command parameter must be a string or null because it is cast directly, and null
        /// becomes an empty action type. The time in the popup is now minus
        /// MeasurementsTabViewModel.CoachmarkTimeSpan, so a start of 10:00:00 and a click at
        /// 10:00:07 give seven seconds.
        /// </summary>
        private void GetCoachmarkTimeSpanAndLogTrack(object param)
        {
            var coachmarkActionType = param != null ? (string)param : string.Empty;
            var timeSpanInPopup = DateTime.Now - MeasurementsTabViewModel.CoachmarkTimeSpan;
            var logTrack = ToolsCoachMark.GetLogTrack(coachmarkActionType, timeSpanInPopup);
            _analyticsService.LogAsync(ModelEntities.LogTypes.COACHMARK, logTrack);

        }

        /// <summary>
        /// As with the flags, an empty result sets every counter to zero, while a non-empty one
        /// must contain all five keys.
        /// </summary>
        private void GetInitialDisplayCountForCoachmarks()
        {
            var dictionaryCount = _measurementService.GetCoachmarkDetailsCount(_authProvider.CurrentUser.UserId);
            if (dictionaryCount.Any())
            {
                SetCoachmarkDisplayCount(
                    dictionaryCount[Coachmarks.ConnectTool],
                    dictionaryCount[Coachmarks.CreateReport],
                    dictionaryCount[Coachmarks.DownloadMeasurementFromTool],
                    dictionaryCount[Coachmarks.GroupActions],
                    dictionaryCount[Coachmarks.ExplorerView]);
            }
            else
            {
                SetCoachmarkDisplayCount(0, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Clears IsSelected when no Measurements mark is visible and the create-report mark is
        /// pending; otherwise IsSelected keeps its default of true.
        /// </summary>
        private void ShowThermalCoachMark()
        {
            var showCreateReportCoachMark = false;
            if (!ShowToolCoachMark && !ShowGroupActionCoachMark && !ShowExplorerViewCoachMark)
            {
                showCreateReportCoachMark = true;
            }

            if (showCreateReportCoachMark && _showCreateReportCoachMark)
            {
                IsSelected = false;
            }
        }

        private bool _isSelected = true;

        /// <summary>
        /// Persists the action for the current user through the measurement service, passing false
        /// as the last argument. Each caller increments the static counter separately just before
        /// this call.
        /// </summary>
        private void IncrementDisplayCountForCoachmark(Coachmarks coachmark)
        {
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(_authProvider.CurrentUser.UserId,
                       coachmark, false);
        }
        public event EventHandler EndTourEvent;


        /// <summary>
        /// Static, so a subscriber hears the request from every instance; it is raised with a null
        /// sender and null args.
        /// </summary>
        public static event EventHandler SwitchToThermalReportTab;

        /// <summary>
        /// Raises no change notification; only ShowThermalCoachMark changes it, during
        /// construction.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => _isSelected = value;
        }

    }
}
