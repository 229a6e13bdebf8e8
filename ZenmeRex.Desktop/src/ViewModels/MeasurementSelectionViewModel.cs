/*
 * Drives the selection bar of a measurements tab. It mirrors the shared SelectedMeasurements
 * singleton into a summary text, an expandable preview strip that shows at most six tiles per
 * page, and batch actions (export, report, email, delete, asset assignment, file selection) that
 * are wired through a TileViewGroupActionsViewModel. The constructor subscribes to the singleton's
 * change event, so each selection change reruns SetSelectedItemText and SetBatchOperations. Those
 * two methods recompute expansion, paging arrows and the export category that
 * OnExportMeasurementsExecute reads later. Report, email and export first call
 * CheckAndDeletedUnavailableMeasurements to have the parent drop selected measurements whose files
 * are missing, then act on the ids that remain. Most actions cast ParentViewModel to
 * MeasurementsTabViewModel and hand their results back to it, so this view model expects to sit
 * under that tab.
 */
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Helpers;
using ZenmeRex.Desktop.Services.Assets.Default;
using ZenmeRex.Desktop.Services.Assets.Interface;
using ZenmeRex.Desktop.ViewModels.Assets;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.Cnx;
using ZenmeRex.Desktop.ViewModels.FolderView;
using ZenmeRex.Desktop.ViewModels.Measurement;
using ZenmeRex.Desktop.ViewModels.Measurement.Interface;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.ExportMeasurement;
using ZenmeRex.Services.ExportMeasurement.Default;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Tools;
using ZenmeRex.Utils;
using SelmetraLanguageLookup = ZenmeRex.Language.LanguageLookup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ISelectedMeasurements = ZenmeRex.ModelEntities.BaseMeasurementData.ISelectedMeasurements;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Implements IDisposable only to detach the handlers it attached to GroupActionsViewModel in
    /// the constructor.
    /// </summary>
    public class MeasurementSelectionViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        /// <summary>
        /// Service fields are resolved from the Catel ServiceLocator in the constructor rather than
        /// passed in, so each one must be registered before this view model is created.
        /// </summary>
        private readonly IApplicationMessageService _messageService;

        private readonly IUIVisualizerService _uiVisualizerService;

        private readonly IMeasurementService _measurementService;

        private readonly IApplicationAuthenticationProvider _authProvider;

        private readonly IToolManager _toolManager;

        private readonly IFeatureToggleService _featureToggleService;

        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// GeneratePath leaves a container with this name out of the asset path, unless it is the
        /// first (innermost) name that the path receives.
        /// </summary>
        public const string UNGROUPED_ASSETS = "Ungrouped Assets";

        /// <summary>
        /// Template types offered for report creation.
        /// </summary>
        private readonly List<TemplateType> _templateTypes = new List<TemplateType>();

        /// <summary>
        /// Measurement type string for basic electromechanical report
        /// </summary>
        private const string BASIC_ELECTROMECHANICAL = "Basic Electromechanical";

        /// <summary>
        /// Minimum No of Measurements to be selected for compare.
        /// </summary>
        private const int MINIMUM_MEASUERMENT_SELECTION_FORCOMPARE = 2;

        /// <summary>
        /// Minimum No of Measurements to be selected.
        /// </summary>
        private const int MINIMUM_MEASUERMENT_SELECTION = 0;

        /// <summary>
        /// Number of tiles on the current page. DisplayPreviewImage sets it to the ids left after
        /// the page start, capped at six; e.g. 14 ids on page index 2 start at 12, which gives 2.
        /// </summary>
        private int MeasurementPerPage = MAX_MEASUREMEN_PER_PAGE;

        /// <summary>
        /// Maximum number of measurement displayed in expanding view.
        /// </summary>
        private const int MAX_MEASUREMEN_PER_PAGE = 6;

        /// <summary>
        /// Accumulator for GeneratePath's recursion. It must be emptied before each top-level call,
        /// as TileView_UpdateAsset does; otherwise the names of the previous path stay at its end.
        /// </summary>
        private string _selectedPath = string.Empty;

        /// <summary>
        /// Zero-based page of the expanded preview strip. It is static, so all instances of this
        /// view model share one value; SetSelectedItemText sets it back to zero on each selection
        /// change.
        /// </summary>
        private static int pageIndex;

        /// <summary>
        /// Backing field for IsVisibleRight, which shows or hides the "&gt;" paging arrow.
        /// </summary>
        private bool _isVisibleRight;

        /// <summary>
        /// Backing field for IsVisibleLeft, which shows or hides the "&lt;" paging arrow.
        /// </summary>
        private bool _isVisibleLeft;

        /// <summary>
        /// Order matters here: services are resolved first, because SetBatchOperations and the
        /// command predicates use the singleton and the services right away.
        /// </summary>
        public MeasurementSelectionViewModel() : base()
        {
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _toolManager = ServiceLocator.ResolveType<IToolManager>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            // Two analytics objects are kept: _analyticsService sends events, and _mixPanelService
            // supplies the property sets that the GetLogTrack overloads attach to those events.
            _mixPanelService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
            _featureToggleService = (IFeatureToggleService)ServiceLocator.ResolveType(typeof(IFeatureToggleService));
            _enumMappingService = ServiceLocator.ResolveType<IEnumMappingService>();
            _acousticMeasurementService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();

            // Run once at construction so _exportCategory matches any selection that exists before
            // the first change event arrives.
            SetBatchOperations();

            // MINIMUM_MEASUERMENT_SELECTION is zero and the test is strict, so expand and collapse
            // become enabled as soon as one measurement is selected.
            Expand = new RelayCommand((param) => OnExpandExecute(), (param) => SelectedMeasurements.Instance.Count > MINIMUM_MEASUERMENT_SELECTION);
            Collapse = new RelayCommand((param) => OnCollapseExecute(), (param) => SelectedMeasurements.Instance.Count > MINIMUM_MEASUERMENT_SELECTION);

            // The command parameter is expected to be the measurement detail id of the tile to
            // remove; any other parameter type turns into a null id.
            RemoveMesuerment = new RelayCommand(OnRemoveMesuerment);

            // Created before the selection subscription because DisplayPreviewImage clears and
            // refills this same collection.
            SelectedMeasurementsView = new ObservableCollection<BaseMeasurementViewModel>();

            // The arrow commands are enabled whenever anything is selected; whether each arrow is
            // shown is governed by IsVisibleRight and IsVisibleLeft.
            RightCommand = new RelayCommand((param) => OnRightButtonClick(), (param) => SelectedMeasurements.Instance.Count > 0);
            LeftCommand = new RelayCommand((param) => OnLeftButtonClick(), (param) => SelectedMeasurements.Instance.Count > 0);

            SelectedMeasurements.Instance.SelectedMeasurementsChanged += MeasurementSelectionViewModel_SelectedMeasurementsChanged;
            // A feature that IsFeatureToBeToggled reports as toggled is treated as off, so
            // DevExpress reports are accessible only when the call returns false.
            // FeatureService_OnFeatureToggleChanged keeps this cached flag up to date.
            _isDevExpressReportsAccessible = !_featureToggleService.IsFeatureToBeToggled("DevExpressReports");
            _featureToggleService.OnFeatureToggleChanged += FeatureService_OnFeatureToggleChanged;

            IAssetViewModelCreator assetViewModelCreator = AssetViewModelCreator.Instance;
            // Export, report and email are gated on the categories in the selection. Delete has no
            // can-execute predicate and returns early itself when nothing is selected.
            GroupActionsViewModel = new TileViewGroupActionsViewModel(assetViewModelCreator)
            {
                ExportMeasurements = new RelayCommand(
                    (param) => OnExportMeasurementsExecute(),
                    (param) => CanExportExecute()),
                ReportMeasurements = new RelayCommand((param) => OnReportMeasurementsExecute(), (param) => CanReportExecute()),
                Delete = new RelayCommand((param) => OnDeleteExecute()),
                Email = new RelayCommand((param) => OnEmailExecute(), (param) => OnEmailCanExecute())
            };

            // The group actions view model raises these events to call back into this class.
            // Dispose removes the same five handlers.
            GroupActionsViewModel.UpdateFileSelection += TileView_UpdateFileSelection;
            GroupActionsViewModel.ShowMeasurementDetails += TileView_ShowMeasurement;
            GroupActionsViewModel.UpdateTileViewAsset += TileView_UpdateAsset;
            GroupActionsViewModel.DeleteUnavailableMeasurements += CheckAndDeletedUnavailableMeasurements;
            GroupActionsViewModel.UpdatePreview += this.UpdatePreviewEdit;
        }

        #region Commands

        public ICommand Expand { get; set; }

        public ICommand RightCommand { get; set; }

        public ICommand LeftCommand { get; set; }

        public ICommand Collapse { get; set; }

        public ICommand RemoveMesuerment { get; set; }

        /// <summary>
        /// Set only in the constructor; the views bind to its commands and it raises the callback
        /// events handled below.
        /// </summary>
        public TileViewGroupActionsViewModel GroupActionsViewModel { get; }

        #endregion

        /// <summary>
        /// Sends the full list of selected ids to the parent tab so that it can refresh its preview
        /// for a batch edit.
        /// </summary>
        private void UpdatePreviewEdit(object sender, EventArgs e)
        {
            ((MeasurementsTabViewModel)ParentViewModel).UpdatePreviewForBatchEdit(SelectedMeasurements.Instance.Measurements);
        }

        /// <summary>
        /// Appends one path per selected id to SelectedFilePath, in selection order. The list is
        /// not cleared here, so entries already in it remain.
        /// </summary>
        private void TileView_UpdateFileSelection(object sender, EventArgs e)
        {
            foreach (string measurementDetailId in SelectedMeasurements.Instance.Measurements)
            {
                // The measurement service is asked first; when it returns null or empty, the
                // acoustic service is asked instead and its result is added as it comes back.
                string filePath = _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(measurementDetailId);
                if (!string.IsNullOrEmpty(filePath))
                {
                    GroupActionsViewModel.SelectedFilePath.Add(filePath);
                }
                else
                {
                    GroupActionsViewModel.SelectedFilePath.Add(_acousticMeasurementService.RetrieveMeasurementPathByDetailId(measurementDetailId));
                }
            }
        }

        private void TileView_ShowMeasurement(object sender, EventArgs e)
        {
            ((MeasurementsTabViewModel)ParentViewModel).OnMeasurementClickExecute(sender as BaseMeasurementViewModel);
        }

        /// <summary>
        /// Assigns every selected measurement to the test point chosen in the asset dialog, then
        /// asks the parent tab to refresh. Nothing happens unless both the selected test point and
        /// its path are set.
        /// </summary>
        private void TileView_UpdateAsset(object sender, EventArgs e)
        {
            if (sender is AssetAssignViewModel assetViewModel && !assetViewModel.Equals(null))
            {
                var selectedAsset = assetViewModel.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPoint;
                string selectedAssetPath = assetViewModel.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPointPath;
                if (selectedAsset != null && selectedAssetPath != null)
                {
                    // The path of the selected test point is what gets passed on as the parent
                    // asset id, both to the service and to the parent tab.
                    string parentAssetId = selectedAssetPath;
                    // Cleared right before GeneratePath, because that method builds its result in
                    // this field.
                    _selectedPath = string.Empty;
                    string path = GeneratePath(assetViewModel.AssetsMainDisplayInstance.AssetConatinerHeirarchyViewModel.SelectedContainer);

                    // The pairs are taken as a list once, so the analytics lookup and the
                    // assignment both work on the same selection.
                    IList<KeyValuePair<string, MeasurementCategory>> selectedMeasurements = SelectedMeasurements.Instance.SelectedPairs.ToList();
                    IList<string> measurementDetailIds = selectedMeasurements.Select(x => x.Key).ToList();
                    // Tool name and device type pairs for the selected ids; they are used only for
                    // the analytics properties.
                    IList<Tuple<string, string>> toolNames = _measurementService.GetMeasurementDetailModelNameDeviceType(measurementDetailIds);
                    LogTrack logTrack = GetLogTrack(toolNames.ToList(), selectedAsset.AssetId);
                    _analyticsService.LogAsync(LogTypes.EDIT_MEASUREMENTS, logTrack);
                    // The assignment is stamped with the current UTC time; the analytics event
                    // above is logged before it, whether or not the assignment succeeds.
                    _measurementService.AssignAssetToMeasurementList(selectedMeasurements, selectedAsset.AssetId,
                        parentAssetId, path, DateTime.UtcNow);
                    ((MeasurementsTabViewModel)ParentViewModel).UpdateAsset(parentAssetId, path, SelectedMeasurements.Instance.Measurements);
                }
            }
        }

        /// <summary>
        /// The toggle service passes the feature name as the sender. Only the DevExpressReports
        /// feature refreshes the flag that PopulateTemplateTypes and CanReportExecute read.
        /// </summary>
        private void FeatureService_OnFeatureToggleChanged(object sender, EventArgs e)
        {
            if ((sender as string).Equals("DevExpressReports"))
            {
                _isDevExpressReportsAccessible = !_featureToggleService.IsFeatureToBeToggled("DevExpressReports");
            }
        }

        /// <summary>
        /// Removes a preview tile and deselects its measurement. Nothing beyond the tile removal
        /// happens when ParentViewModel is null.
        /// </summary>
        private void OnRemoveMesuerment(object param)
        {
            string mesuermentId = param as string;
            var mesurements = SelectedMeasurementsView.FirstOrDefault(t => t.MeasurementDetailId == mesuermentId);
            if (mesurements != null)
            {
                SelectedMeasurementsView.Remove(mesurements);
            }

            MeasurementsTabViewModel measurementsTabViewModel = (MeasurementsTabViewModel)ParentViewModel;

            if (measurementsTabViewModel != null)
            {
                BaseMeasurementViewModel selectedMesurements = null;
                // Searches the parent's groups in order and stops at the first item that has the
                // id.
                foreach (ICollectionViewCustomGroup item in measurementsTabViewModel.CollectionViewCustomGroups)
                {
                    selectedMesurements = ((CollectionViewCustomGroup)item).Groups.FirstOrDefault(t => t.MeasurementDetailId == mesuermentId);
                    if (selectedMesurements != null)
                        break;
                }

                if (selectedMesurements != null)
                {
                    // When the id is found in a group, only that item's IsSelected flag changes
                    // here; the method returns without touching the singleton.
                    selectedMesurements.IsSelected = false;
                    return;
                }
                // Fallback for an id that is selected but not in any group: it is removed from the
                // singleton directly, which raises the selection change handler.
                string selectedElem = SelectedMeasurements.Instance.Measurements.FirstOrDefault(x => x == mesuermentId);
                if (selectedElem != null)
                {
                    SelectedMeasurements.Instance.Remove(selectedElem);
                }
            }
        }

        /// <summary>
        /// Runs the report flow. It prunes missing measurements, fills the template list, shows the
        /// template dialog, logs the choice and asks for confirmation above 150 selections. It then
        /// either builds a DevExpress report from the first 150 ids or opens the thermal image
        /// report with the first 100. The template dialog view model is cleared on the back, cancel
        /// and both report paths, so the next call builds a new one.
        /// </summary>
        private void OnReportMeasurementsExecute()
        {
            CheckAndDeletedUnavailableMeasurements(null, null);
            if (SelectedMeasurements.Instance.Measurements.Count > 0)
            {
                // Refills _templateTypes in place; the dialog view model receives that same list
                // instance when it is constructed.
                PopulateTemplateTypes();
                // Built only when no dialog view model is left from a previous call.
                if (_thermalReportTemplateSelectionViewModel == null)
                {
                    _thermalReportTemplateSelectionViewModel = new DevExpressReportTemplateSelectionViewModel(_templateTypes, false);
                }

                _uiVisualizerService.ShowDialog(_thermalReportTemplateSelectionViewModel);

                // CanContinue false means the dialog was left without choosing a template.
                if (!_thermalReportTemplateSelectionViewModel.CanContinue)
                {
                    //User has select the "Back" option
                    _thermalReportTemplateSelectionViewModel = null;
                    return;
                }

                ThermalReportSelectionIndividualTemplateViewModel selectedReportViewModel = _thermalReportTemplateSelectionViewModel.TemplateSelected;

                // The analytics event is logged before the limit prompt, so it is recorded even if
                // the user then cancels.
                LogTrack createReportLogTrack = GetLogTrack(selectedReportViewModel.TemplateTitle);
                _analyticsService.LogAsync(LogTypes.REPORT, createReportLogTrack);

                #region DevExpress Measurements Check
                // Worked case: 200 selected ids trigger the prompt, and after OK only the first
                // 150, in Measurements order, reach CreateDevExpressReport.
                int maximumReportLimit = 150;
                if (SelectedMeasurements.Instance.Measurements?.Count > maximumReportLimit)
                {
                    //show the information saying that only initial measurements max would be considered for report.
                    if (_messageService.Show(SelmetraLanguageLookup.GetString("REPORT_SELECTION_LIMIT_MESSAGE"),
                            SelmetraLanguageLookup.GetString("REPORT_COACHMARK_TITLE"), MessageButton.OKCancel,
                            MessageImage.Question).Result != MessageResult.OK)
                    {
                        //User has clicked on cancel button
                        _thermalReportTemplateSelectionViewModel = null;
                        return;
                    }
                    //collecting only first initial measurements
                }

                #endregion

                // The chosen template decides the branch: DevExpress templates go through the
                // report service, and any other template opens ThermalImageReportViewModel.
                if (selectedReportViewModel.IsDevExpressTemplate)
                {
                    DevExpressReportDialogueViewModel devExpressReportDialogueViewModel = null;
                    try
                    {
                        IDevExpressReportService devExpressReportService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IDevExpressReportService>();
                        string templateId = selectedReportViewModel.SelectedTemplateId;
                        // The 150 cap applies here whether or not the prompt was shown.
                        var measurementIds = SelectedMeasurements.Instance.Measurements.Take(maximumReportLimit).ToList();
                        var reportResult = devExpressReportService.CreateDevExpressReport(measurementIds, templateId);
                        // For acoustic templates the report's measurements are checked for mixed
                        // sets, and the report still opens after any message. One check covers the
                        // LeakQ capture-mode strings: it warns when some have operating conditions
                        // and some have default ones. The other covers the PDQ capture-mode
                        // strings: it warns when some have a non-empty PRPD plot and others an
                        // empty one.
                        if (selectedReportViewModel.Type == TemplateType.AcousticCustom)
                        {
                            var acousticMeasurements = reportResult.Measurements.Select(x => x as IAcousticMeasurementData)
                                .Where(x => x.CaptureMode.Equals("LeakQ") || x.CaptureMode.Equals("LeaQ"));
                            if (acousticMeasurements.Any(x => x.HasOperatingConditions))
                            {
                                if (acousticMeasurements.Any(x => x.HasDefaultOperatingConditions))
                                {
                                    _messageService.ShowInformation(
                                        SelmetraLanguageLookup.GetString("MIXED_LEAKQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT"),
                                        SelmetraLanguageLookup.GetString("SELECTED_MEASUREMENTS_TEXT"));
                                }
                            }
                            var prpdMeasurements = reportResult.Measurements.Select(x => x as IAcousticMeasurementData)
                                .Where(x => x.CaptureMode.Equals("PDQ") || x.CaptureMode.Equals("PDQ Mode™"));
                            // Measurements whose PrpdPlot is null count in neither of the two PRPD
                            // tests.
                            if (prpdMeasurements.Any(x => x.PrpdPlot != null && x.PrpdPlot.Any()))
                            {
                                if (prpdMeasurements.Any(x => x.PrpdPlot != null && !x.PrpdPlot.Any()))
                                {
                                    _messageService.ShowInformation(
                                        SelmetraLanguageLookup.GetString("MIXED_PDQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT"),
                                        SelmetraLanguageLookup.GetString("SELECTED_MEASUREMENTS_TEXT"));
                                }
                            }
                        }
                        //load screen and pass created ReportResult
                        devExpressReportDialogueViewModel = new DevExpressReportDialogueViewModel(reportResult);
                        _uiVisualizerService.ShowDialog(devExpressReportDialogueViewModel);
                        //only if the user provides a feedback as special collection of coachmark-5 then update activity tracker
                        if (_authProvider.CurrentUser.CoachMarkCount < 5)
                        {
                            // Records the create-report coachmark for the current user, then
                            // raises the static event so that any subscriber, on whichever
                            // instance it subscribed, is told.
                            UpdateActivityTrackerForCreateReportAction(_authProvider.CurrentUser.UserId);
                            ActivityTrackerOnCreateReport?.Invoke(this, new EventArgs());
                        }
                    }
                    finally
                    {
                        // Cleared even when report creation throws, so a failed attempt does not
                        // leave a stale dialog behind for the next call.
                        _thermalReportTemplateSelectionViewModel = null;
                        devExpressReportDialogueViewModel = null;
                    }
                }
                else
                {
                    ThermalImageReportViewModel thermalImageReportViewModel = null;
                    try
                    {
                        // This path passes at most the first 100 ids; the 150 prompt above is
                        // separate, so 120 selected ids show no prompt and 100 ids arrive here.
                        List<string> selectedMeasurementIds = SelectedMeasurements.Instance.Measurements.Take(100).ToList();
                        // An empty analysis id list is passed, so the report is built from
                        // measurement ids alone.
                        IList<string> analysisId = new List<string>();
                        thermalImageReportViewModel = new ThermalImageReportViewModel(selectedMeasurementIds, analysisId,
                            _thermalReportTemplateSelectionViewModel.TemplateSelected.SelectedTemplateId, _isForTestProcess, "", "");
                        _uiVisualizerService.ShowDialog(thermalImageReportViewModel);
                    }
                    finally
                    {
                        _thermalReportTemplateSelectionViewModel = null;
                        // The report view model is disposed in finally, so its resources are
                        // released even if the dialog throws.
                        thermalImageReportViewModel?.Dispose();
                        GC.Collect();
                    }
                }
            }
            else
            {
                // Reached when nothing is selected, or when every selected measurement was found
                // missing during the pruning at the start.
                _messageService.Show(SelmetraLanguageLookup.GetString("NO_MEASUREMENT_REPORT"),
                                    SelmetraLanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"),
                                    MessageButton.OK, MessageImage.Warning);
            }
        }

        /// <summary>
        /// Maps a chosen template to a ReportType and tells whether it is supported for DevExpress
        /// reports. The out value starts as DevExpress_BASIC_THERMAL and carries no meaning when
        /// the method returns false. Basic thermal templates are matched by exact, case-sensitive
        /// title, while the three custom template types map without a title check.
        /// </summary>
        private bool IsSupportedForDevExpressReports(ThermalReportSelectionIndividualTemplateViewModel selectedTemplate, out ReportType reportType)
        {
            reportType = ReportType.DevExpress_BASIC_THERMAL;
            // With DevExpress reports off, every template returns false.
            if (!_isDevExpressReportsAccessible)
            {
                return false;
            }
            switch (selectedTemplate.Type)
            {
                case TemplateType.BASIC_THERMAL:
                    if (selectedTemplate.TemplateTitle.Equals("Basic Thermal imaging"))
                    {
                        reportType = ReportType.DevExpress_BASIC_THERMAL;
                        return true;
                    }
                    else if (selectedTemplate.TemplateTitle.Equals("Basic Building Diagnostic"))
                    {
                        reportType = ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC;
                        return true;
                    }
                    else if (selectedTemplate.TemplateTitle.Equals(BASIC_ELECTROMECHANICAL))
                    {
                        reportType = ReportType.DevExpress_BASIC_ELECTROMECHANICAL;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case TemplateType.InsulationCustom:
                    reportType = ReportType.EeVeeNonThermal;
                    return true;
                case TemplateType.AcousticCustom:
                    reportType = ReportType.BASIC_ACOUSTIC;
                    return true;
                case TemplateType.NonThermalCustom:
                    reportType = ReportType.BASIC_NON_THERMAL;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Populate report templates that needs to be fed to report list
        /// </summary>
        private void PopulateTemplateTypes()
        {
            // Distinct categories of the selection, compared with EqualityParity. With exactly two
            // distinct categories and DevExpress reports off, AcousticCustom is the only template
            // offered; this matches CanReportExecute, which allows two categories only for
            // acoustic plus clamp meter in that state.
            IEnumerable<MeasurementCategory> ungroupedMeasurementCategoryCollection = SelectedMeasurements.Instance.SelectedPairs.Select(item => item.Value).Distinct(new EqualityParity());
            _templateTypes.Clear();
            if (ungroupedMeasurementCategoryCollection.Count() == MeasurementSelectionViewModel.MINIMUM_MEASUERMENT_SELECTION_FORCOMPARE && !_isDevExpressReportsAccessible)
            {
                _templateTypes.Add(TemplateType.AcousticCustom);
                return;
            }
            // From here on only the first distinct category decides the templates; other
            // categories in the selection are ignored.
            MeasurementCategory measurementCategory = ungroupedMeasurementCategoryCollection.FirstOrDefault();
            if (measurementCategory == MeasurementCategory.ThermalImage)
            {
                // The comparison template needs at least two selected measurements (a count of
                // items, not of categories) and DevExpress reports turned on; it is added ahead of
                // the other thermal templates.
                if (SelectedMeasurements.Instance.Count >= MeasurementSelectionViewModel.MINIMUM_MEASUERMENT_SELECTION_FORCOMPARE && _isDevExpressReportsAccessible)
                {
                    _templateTypes.Add(TemplateType.COMPARISON_REPORT);
                }

                _templateTypes.Add(TemplateType.CUSTOM_REPORT);
                _templateTypes.Add(TemplateType.XlsCustomRetriever);
                _templateTypes.Add(TemplateType.BASIC_THERMAL);
            }
            else if (measurementCategory == MeasurementCategory.Cnx || measurementCategory == MeasurementCategory.DiscreteMeasurement)
            {
                // Cnx and DiscreteMeasurement share the insulation template, just as
                // SetBatchOperations folds both into the Cnx export.
                _templateTypes.Add(TemplateType.InsulationCustom);
            }
            else if (measurementCategory == MeasurementCategory.ClampMeterMeasurement)
            {
                _templateTypes.Add(TemplateType.NonThermalCustom);
            }
            else if (measurementCategory == MeasurementCategory.AcousticMeasurement)
            {
                _templateTypes.Add(TemplateType.AcousticCustom);
            }
        }

        /// <summary>
        /// Email is enabled unless any selected measurement is in one of the listed categories. An
        /// empty selection leaves it enabled, and OnEmailExecute then shows the no-measurement
        /// warning.
        /// </summary>
        private bool OnEmailCanExecute()
        {
            var measurementCategoryList = SelectedMeasurements.Instance.SelectedPairs.ToList();
            return !measurementCategoryList.Exists(x => x.Value == MeasurementCategory.Cnx
                                                        || x.Value == MeasurementCategory.DiscreteMeasurement
                                                        || x.Value == MeasurementCategory.ThermalImageMiscMeasurement
                                                        || x.Value == MeasurementCategory.VCCXMeasurement
                                                        || x.Value == MeasurementCategory.AcousticMeasurement);
        }

        private void OnDeleteExecute()
        {
            if (SelectedMeasurements.Instance.Count == 0)
            {
                return;
            }
            // Deletion itself goes through the parent tab. If ParentViewModel is null, only the
            // state updates below run.
            MeasurementsTabViewModel measurementsTabViewModel = (MeasurementsTabViewModel)ParentViewModel;

            if (measurementsTabViewModel != null)
            {
                measurementsTabViewModel.DeleteMeasurements(SelectedMeasurements.Instance.Measurements);
            }
            // IsExpanded stays true only if measurements remain selected after the delete.
            // ShowExpandOption is hidden here, and SetSelectedItemText then sets both flags again
            // from the remaining count.
            this.IsExpanded = SelectedMeasurements.Instance.Count > 0;
            this.ShowExpandOption = false;
            SetSelectedItemText();
        }

        /// <summary>
        /// Async void: the command returns at the first await, so a caller cannot observe
        /// completion or exceptions.
        /// </summary>
        private async void OnEmailExecute()
        {
            CheckAndDeletedUnavailableMeasurements(null, null);
            if (SelectedMeasurements.Instance.Measurements.Count > 0)
            {
                // Headers and details are fetched for the same id list, and both are handed to the
                // email helper together.
                IEnumerable<IMeasurementHeader> measurementHeaders = _measurementService.RetrieveMeasurementHeadersByDetailIds(SelectedMeasurements.Instance.Measurements);
                IEnumerable<IMeasurementDetail> measurementDetails = _measurementService.RetrieveMeasurementDetailsByDetailIds(SelectedMeasurements.Instance.Measurements);
                EmailViewModelHelper emailPopup = new EmailViewModelHelper(measurementHeaders, measurementDetails);
                await emailPopup.InvokeEmailStatsDialogAsync();
            }
            else
            {
                await _messageService.Show(SelmetraLanguageLookup.GetString("NO_MEASUREMENT_EMAIL"),
                                        SelmetraLanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"),
                                        MessageButton.OK, MessageImage.Warning);
            }
        }

        /// <summary>
        /// Callers do not wait for this method: it is async void, so everything after the awaited
        /// message runs only once that dialog task completes.
        /// </summary>
        private async void CheckAndDeletedUnavailableMeasurements(object sender, EventArgs e)
        {
            List<string> invalidMeasurements = new List<string>();
            // The list is filled in place by GetListOfInvalidMeasurements.
            GetListOfInvalidMeasurements(invalidMeasurements);
            if (invalidMeasurements.Count > 0)
            {
                await _messageService.Show(SelmetraLanguageLookup.GetString("MEASUREMENTS_NOT_FOUND_DELETED"),
                                        SelmetraLanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"),
                                        MessageButton.OK, MessageImage.Warning);
                // The parent is told which measurements to remove only after the user has
                // acknowledged the warning.
                MeasurementsTabViewModel measurementsTabViewModel = (MeasurementsTabViewModel)ParentViewModel;

                if (measurementsTabViewModel != null)
                {
                    measurementsTabViewModel.DeleteMeasurementsFromTileView(invalidMeasurements, true);
                }
            }
        }

        /// <summary>
        /// Collects the selected ids whose measurement file cannot be found. Cnx and
        /// DiscreteMeasurement entries are skipped, so they are never reported. An id counts as
        /// invalid when the main service path is empty and the acoustic path does not exist on
        /// disk, or when the main path is set but does not exist. For example, an empty main path
        /// with an existing acoustic file keeps the id, while a missing main file marks it even if
        /// the acoustic file exists.
        /// </summary>
        private void GetListOfInvalidMeasurements(List<string> invalidMeasurements)
        {
            IAcousticMeasurementService _acousticMeasurementService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            var selectedMeasurements = SelectedMeasurements.Instance.SelectedPairs.Where(x => x.Value != ModelEntities.MeasurementCategory.Cnx && x.Value != ModelEntities.MeasurementCategory.DiscreteMeasurement);
            foreach (var item in selectedMeasurements)
            {
                string filePath = _acousticMeasurementService.RetrieveMeasurementPathByDetailId(item.Key);
                string path = _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(item.Key);

                if (!FileUtilInstance.Instance.FileExists(filePath) && string.IsNullOrEmpty(path))
                {
                    invalidMeasurements.Add(item.Key);
                }
                else if (string.IsNullOrEmpty(path) && string.IsNullOrEmpty(filePath))
                {
                    invalidMeasurements.Add(item.Key);
                }
                else if (!string.IsNullOrEmpty(path) && !FileUtilInstance.Instance.FileExists(path))
                {
                    invalidMeasurements.Add(item.Key);
                }
            }
        }

        /// <summary>
        /// Expands the strip and shows the current page without resetting pageIndex; the right
        /// arrow appears only when more than six measurements are selected.
        /// </summary>
        private void OnExpandExecute()
        {
            this.IsExpanded = true;

            if (SelectedMeasurements.Instance.Measurements.Count > MAX_MEASUREMEN_PER_PAGE)
            {
                IsVisibleRight = true; // show ">"
            }
            else
            {
                IsVisibleRight = false; // hide the ">"
            }
            DisplayPreviewImage(SelectedMeasurements.Instance.Measurements.ToList());
            // Lets later selection changes keep the strip open and refresh the tiles in
            // SetSelectedItemText.
            IsExpandedManually = true; //user expanded measurements
        }

        /// <summary>
        /// Moves one page forward and hides the right arrow on the last page. remainder is the
        /// number of full pages. With 14 ids, remainder is 2: the first click goes to page 1 (ids 6
        /// to 11), diff is 2 and the arrow stays; the next click goes to page 2 (ids 12 and 13),
        /// pageIndex equals remainder and the arrow hides. With exactly 12 ids, page 1 gives a diff
        /// of 0 and hides the arrow there.
        /// </summary>
        private void OnRightButtonClick()
        {
            int count = SelectedMeasurements.Instance.Count;
            int remainder = count / MAX_MEASUREMEN_PER_PAGE;


            // The left arrow is shown on every right click, even when the page does not change.
            IsVisibleLeft = true; // show "<" when right is clicked

            if (pageIndex < remainder)
            {
                pageIndex++;
                DisplayPreviewImage(SelectedMeasurements.Instance.Measurements.ToList());
            }

            int numberOfMeasurement = MAX_MEASUREMEN_PER_PAGE * (pageIndex + 1);
            int diff = count - numberOfMeasurement;

            if (pageIndex == remainder || diff == 0)
            {
                IsVisibleRight = false; // hide the ">"
            }
        }

        /// <summary>
        /// Moves one page back and hides the left arrow once page 0 is reached; the right arrow is
        /// shown again on every click.
        /// </summary>
        private void OnLeftButtonClick()
        {
            IsVisibleRight = true; // show ">" when "<" is clicked
            if (pageIndex > 0)
            {
                pageIndex--;
                DisplayPreviewImage(SelectedMeasurements.Instance.Measurements.ToList());
            }

            if (pageIndex == 0)
            {
                IsVisibleLeft = false;     // remove or hide "<"
            }
        }

        /// <summary>
        /// Rebuilds SelectedMeasurementsView with the tiles of the current page. It takes a slice
        /// of at most six ids starting at six times pageIndex, fetches their data in one service
        /// call and creates one tile per item according to its Type. For example, 8 ids on page 1
        /// start at 6 and give a slice of 2. pageIndex must not point past the last id; otherwise
        /// remainTo is negative and GetRange throws ArgumentOutOfRangeException.
        /// </summary>
        private void DisplayPreviewImage(List<string> measurementDetailId)
        {
            int IndexFrom = MAX_MEASUREMEN_PER_PAGE * (pageIndex);
            int remainTo = measurementDetailId.Count - IndexFrom;
            if (remainTo < MAX_MEASUREMEN_PER_PAGE)
                MeasurementPerPage = remainTo;
            else
                MeasurementPerPage = MAX_MEASUREMEN_PER_PAGE;

            // The old tiles are removed before the fetch, so the view is empty while the service
            // call runs.
            if (SelectedMeasurementsView.Count > 0)
            {
                SelectedMeasurementsView.Clear();
            }

            // The fetched items are kept in _measurementDataList until the next page is built.
            _measurementDataList = _measurementService
                .RetrieveLimitedThemalCnxDetailIds(measurementDetailId.GetRange(IndexFrom, MeasurementPerPage));

            if (_measurementDataList != null)
            {
                foreach (var sm in _measurementDataList)
                {
                    // Cnx items are copied into an EeVeeMeasurementRequiredOnly, with
                    // MeasurementType set to MeasurementCompositeNoisy and ReadingTag taken from
                    // OriginalName, then wrapped in a BaseCnxMeasurementViewModel.
                    if (sm.Type.Equals("Cnx"))
                    {
                        ICnxSelectedMeasurements cnxSelectedMeasurement = (ICnxSelectedMeasurements)sm;

                        EeVeeMeasurementRequiredOnly eevee = new EeVeeMeasurementRequiredOnly();
                        eevee.DateCaptured = cnxSelectedMeasurement.DateCaptured;
                        eevee.MeasurementDetailId = cnxSelectedMeasurement.MeasurementDetailId;
                        eevee.MeasurementType = MeasurementTypeVariants.MeasurementCompositeNoisy;
                        eevee.ReadingTag = cnxSelectedMeasurement.OriginalName;
                        eevee.MeasuredCurrentValue = cnxSelectedMeasurement.MeasuredCurrent;
                        eevee.MeasuredCurrentUnit = cnxSelectedMeasurement.MeasuredCurrentUnit;
                        eevee.MeasuredResistanceValue = cnxSelectedMeasurement.MeasuredResistance;
                        eevee.MeasuredResistanceUnit = cnxSelectedMeasurement.MeasuredResistanceUnit;
                        eevee.MeasuredVoltageValue = cnxSelectedMeasurement.MeasuredVoltage;
                        eevee.MeasuredVoltageUnit = cnxSelectedMeasurement.MeasuredVoltageUnit;
                        eevee.TestDuration = cnxSelectedMeasurement.TestDuration;

                        BaseCnxMeasurementViewModel BaseCnxMeasurementViewModel = new BaseCnxMeasurementViewModel(eevee);
                        SelectedMeasurementsView.Add(BaseCnxMeasurementViewModel);
                    }

                    // Thermal and acoustic items both use ThermalMeasurementPreviewViewModel with
                    // only the id and the preview set. An item of any other Type gets no tile, so
                    // a page can show fewer tiles than it has ids.
                    if (sm.Type.Equals("ThermalImage"))
                    {
                        SelectedMeasurementsView.Add(new ThermalMeasurementPreviewViewModel( new MeasurementRequiredOnly
                        {
                            MeasurementDetailId = sm.MeasurementDetailId,
                            Preview = ((IThermalSelectedMeasurements)sm).Preview
                        }));
                    }

                    if (sm.Type.Equals("AcousticImage"))
                    {
                        SelectedMeasurementsView.Add(new ThermalMeasurementPreviewViewModel(new MeasurementRequiredOnly
                        {
                            MeasurementDetailId = sm.MeasurementDetailId,
                            Preview = ((IAcousticSelectedMeasurement)sm).Preview
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Clearing IsExpandedManually lets SetSelectedItemText collapse the strip again on later
        /// selection changes, and it stops the tile refresh there.
        /// </summary>
        private void OnCollapseExecute()
        {
            this.IsExpanded = false;
            this.ShowExpandOption = true;
            this.IsExpandedManually = false;
        }

        /// <summary>
        /// Method for export enablity.
        /// </summary>
        private void SetBatchOperations()
        {
            // Starts from Unknown, so a mixed or empty selection, or a single category other than
            // the three below, makes OnExportMeasurementsExecute open no dialog.
            // DiscreteMeasurement is folded into Cnx so that both use the Cnx export dialog.
            _exportCategory = MeasurementCategory.Unknown;
            var ungroupedMeasurementCategoryCollection = SelectedMeasurements.Instance.SelectedPairs.Select(item => item.Value).Distinct(new EqualityParity());
            if (ungroupedMeasurementCategoryCollection != null && ungroupedMeasurementCategoryCollection.Count() == 1)
            {
                var selectedMeasurementCategory = ungroupedMeasurementCategoryCollection.FirstOrDefault();
                if (selectedMeasurementCategory == MeasurementCategory.ThermalImage)
                {
                    _exportCategory = selectedMeasurementCategory;
                }
                else if (selectedMeasurementCategory == MeasurementCategory.Cnx ||
                    selectedMeasurementCategory == MeasurementCategory.DiscreteMeasurement)
                {
                    _exportCategory = MeasurementCategory.Cnx;
                }
                else if (selectedMeasurementCategory == MeasurementCategory.ClampMeterMeasurement)
                {
                    _exportCategory = selectedMeasurementCategory;
                }
            }
        }

        /// <summary>
        /// Set selected item text.
        /// </summary>
        private void SetSelectedItemText()
        {
            // The text and the expand option follow the count. Zero hides and collapses
            // everything. One or more shows the option, and collapses only when the user has not
            // expanded manually. The multi-item text passes the count into the localized format.
            if (SelectedMeasurements.Instance.Count == 0)
            {
                SelectedItemsText = SelmetraLanguageLookup.GetString("SELECT_MEASUREMENTS");
                this.ShowExpandOption = false;
                this.IsExpanded = false;
            }
            else if (SelectedMeasurements.Instance.Count == 1)
            {
                SelectedItemsText = SelmetraLanguageLookup.GetString("SELECTED_MEASUREMENT");
                this.ShowExpandOption = true;

                if (!IsExpandedManually)
                {
                    this.IsExpanded = false;
                }
            }
            else if (SelectedMeasurements.Instance.Count > 1)
            {
                SelectedItemsText = SelmetraLanguageLookup.GetString("SELECTED_MEASUREMENTS", SelectedMeasurements.Instance.Count);
                this.ShowExpandOption = true;

                if (!IsExpandedManually)
                {
                    this.IsExpanded = false;
                }
            }

            // Every selection change returns to page 0 and hides the left arrow. The right arrow
            // is set only while expanded, using the same more-than-six rule as OnExpandExecute.
            pageIndex = 0;
            IsVisibleLeft = false;
            if (IsExpanded)
            {
                if (SelectedMeasurements.Instance.Count > MAX_MEASUREMEN_PER_PAGE)
                {
                    IsVisibleRight = true;
                }
                else
                {
                    IsVisibleRight = false;
                }
            }

            //if the user is expanded then update the preview even if any item is unselected
            if (IsExpandedManually)
            {
                // Since pageIndex was just reset, this always rebuilds page 0 from the current
                // selection.
                DisplayPreviewImage(SelectedMeasurements.Instance.Measurements.ToList());
            }

        }

        void MeasurementSelectionViewModel_SelectedMeasurementsChanged(object sender, SelectedMeasurementChangedEventArgs e)
        {
            // The text and the expansion state are updated before the export category; the group
            // action label shows only when more than one measurement is selected.
            SetSelectedItemText();
            SetBatchOperations();
            GroupActionsViewModel.ShowGroupActionLabel = (SelectedMeasurements.Instance.Count > 1);
        }

        /// <summary>
        /// Builds the container path of the given asset container.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        private string GeneratePath(AssetContainerViewModel viewModel)
        {

            // Walks up through Parent, putting each name in front with a ">" separator so that the
            // path reads outermost first; a container without a Parent is never added. Example:
            // Root > Plant > Pump, selected at Pump, gives "Plant>Pump". The result is built in
            // _selectedPath, and the return value of the recursive call is not used. viewModel
            // must not be null.
            if (viewModel.Parent != null)
            {
                if (String.IsNullOrEmpty(_selectedPath))
                {
                    _selectedPath = viewModel.Name;
                }
                else
                {
                    if (viewModel.Name != UNGROUPED_ASSETS)
                        _selectedPath = viewModel.Name + ">" + _selectedPath;
                }
                GeneratePath(viewModel.Parent);
            }
            return _selectedPath;
        }

        private LogTrack GetLogTrack(List<Tuple<string, string>> toolNames, string assetId)
        {
            // Builds the analytics event for assigning measurements to an asset. General, asset
            // and tool property sets are merged into one dictionary through the Catel AddRange
            // extension.
            LogTrack eventLogTrack = new LogTrack()
            {
                Event = "Assign Measurements to Asset",
            };
            Dictionary<string, object> analyticsProperties = new Dictionary<string, object>();
            analyticsProperties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            analyticsProperties.AddRange(_mixPanelService.GetAssetInformation(assetId), true);
            analyticsProperties.AddRange(_mixPanelService.GetToolsInformation(toolNames), true);

            eventLogTrack.Properties = analyticsProperties;
            return eventLogTrack;
        }


        /// <summary>
        /// Enable/Disable export.
        /// </summary>
        /// <returns></returns>
        private bool CanExportExecute()
        {
            // Export needs exactly one distinct category. Misc thermal, VCCX and acoustic are
            // excluded, and any other single category enables the command.
            var distinctCollection = SelectedMeasurements.Instance.SelectedPairs.Select(item => item.Value).Distinct(new EqualityParity());
            if (distinctCollection != null && distinctCollection.Count() == 1)
            {
                var selectedMeasurementCategory = distinctCollection.FirstOrDefault();
                switch (selectedMeasurementCategory)
                {
                    case MeasurementCategory.ThermalImageMiscMeasurement:
                    case MeasurementCategory.VCCXMeasurement:
                    case MeasurementCategory.AcousticMeasurement:
                        return false;
                    default:
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Enable/Disable report.
        /// </summary>
        /// <returns></returns>
        private bool CanReportExecute()
        {
            // Report is enabled for a single category among thermal, discrete, Cnx, clamp meter
            // and acoustic. With DevExpress reports off, it is also enabled for exactly two
            // categories when those are acoustic and clamp meter, which PopulateTemplateTypes then
            // maps to AcousticCustom alone.
            var distinctCollection = SelectedMeasurements.Instance.SelectedPairs.Select(item => item.Value).Distinct(new EqualityParity());
            if (!distinctCollection.Any())
            {
                return false;
            }
            int count = distinctCollection.Count();
            if (count == 1)
            {
                var selectedMeasurementCategory = distinctCollection.FirstOrDefault();
                switch (selectedMeasurementCategory)
                {
                    case MeasurementCategory.ThermalImage:
                    case MeasurementCategory.DiscreteMeasurement:
                    case MeasurementCategory.Cnx:
                    case MeasurementCategory.ClampMeterMeasurement:
                    case MeasurementCategory.AcousticMeasurement:
                        return true;
                    default:
                        return false;
                }
            }
            //Special condition as acoustic measurement currently supports basic template
            else if (count == 2 && !_isDevExpressReportsAccessible)
            {
                return distinctCollection.All(x => x.Equals(MeasurementCategory.AcousticMeasurement) || x.Equals(MeasurementCategory.ClampMeterMeasurement));
            }

            return false;
        }

        /// <summary>
        /// Can enable assign to tool command.
        /// </summary>
        /// <returns></returns>
        private bool CanAssignAsset()
        {
            // Needs at least two selected measurements, all of them thermal, Cnx or discrete, and
            // none of the thermal ones reported by IsAnyMeasurementInNonCloud. The service is
            // queried only when thermal items are present.
            var measurementCategoryPair = SelectedMeasurements.Instance.SelectedPairs.ToList();
            if (measurementCategoryPair.Count < 2)
            {
                return false;
            }

            if (measurementCategoryPair.Exists(x => x.Value != MeasurementCategory.ThermalImage
                                              && x.Value != MeasurementCategory.Cnx
                                              && x.Value != MeasurementCategory.DiscreteMeasurement))
            {
                return false;
            }

            var measurementDetailIds = SelectedMeasurements.Instance.SelectedPairs.Where(x => x.Value == MeasurementCategory.ThermalImage).Select(c => c.Key);
            if (measurementDetailIds.Any() && _measurementService.IsAnyMeasurementInNonCloud(measurementDetailIds))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Picks the event name by exact template title. Any other title leaves Event at the
        /// LogTrack default, but the general, product and report properties for that title are
        /// still attached.
        /// </summary>
        private LogTrack GetLogTrack(string selectedTemplate)
        {
            LogTrack eventLogTrack = new LogTrack();
            if (selectedTemplate == "Basic Thermal imaging")
            {
                eventLogTrack = new LogTrack()
                {
                    Event = "Create Basic Thermal Imaging Report",
                };
            }
            else if (selectedTemplate == "Basic Building Diagnostic")
            {
                eventLogTrack = new LogTrack()
                {
                    Event = "Create Basic Building Diagnostic Report"
                };
            }
            else if (selectedTemplate == BASIC_ELECTROMECHANICAL)
            {
                eventLogTrack = new LogTrack()
                {
                    Event = "Create Basic Electromechanical Report"
                };
            }
            else if (selectedTemplate == "Basic Non Thermal")
            {
                eventLogTrack = new LogTrack()
                {
                    Event = "Create Non Thermal Report"
                };
            }
            else if (selectedTemplate == "Basic Insulation Report")
            {
                eventLogTrack = new LogTrack()
                {
                    Event = "Create Insulation Report"
                };
            }
            else if (selectedTemplate == "Basic Acoustic")
            {
                eventLogTrack = new LogTrack()
                {
                    Event = "Create Basic Acoustic Report"
                };
            }
            Dictionary<string, object> analyticsProperties = new Dictionary<string, object>();
            analyticsProperties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            analyticsProperties.AddRange(_mixPanelService.GetProductInformation(), true);
            analyticsProperties.AddRange(_mixPanelService.GetReportInformation(selectedTemplate), true);

            eventLogTrack.Properties = analyticsProperties;
            return eventLogTrack;
        }

        private void UpdateActivityTrackerForCreateReportAction(string userId)
        {
            // Marks the CreateReport coachmark action as performed for the given user.
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.CreateReport, true);
        }

        /// <summary>
        /// Static, so handlers attach to the class rather than to an instance, and the event is
        /// raised by whichever instance creates a report.
        /// </summary>
        public static event EventHandler ActivityTrackerOnCreateReport;
        /// <summary>
        /// The setter raises change notification on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsVisibleRight
        {

            get => _isVisibleRight;
            set
            {
                _isVisibleRight = value;
                RaisePropertyChanged(nameof(IsVisibleRight));
            }
        }
        public bool IsVisibleLeft
        {
            get => _isVisibleLeft;
            set
            {
                _isVisibleLeft = value;
                RaisePropertyChanged(nameof(IsVisibleLeft));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. It is set by expand and collapse and
        /// read by SetSelectedItemText to decide whether to collapse and refresh.
        /// </summary>
        public bool IsExpandedManually { get; set; }


        /// <summary>
        /// Assigned once in the constructor; after that, paging and removal change this same
        /// collection rather than replacing it.
        /// </summary>
        public ObservableCollection<BaseMeasurementViewModel> SelectedMeasurementsView
        {
            get
            {
                return _selectedMeasurementsView;
            }

            private set
            {
                _selectedMeasurementsView = value;
                RaisePropertyChanged(nameof(SelectedMeasurementsView));
            }
        }

        /// <summary>
        /// Localized summary of the selection, written by SetSelectedItemText.
        /// </summary>
        public string SelectedItemsText
        {
            get
            {
                return _selectedItemsText;
            }

            set
            {
                _selectedItemsText = value;
                RaisePropertyChanged(nameof(SelectedItemsText));
            }
        }

        /// <summary>
        /// Written by expand, collapse, delete and selection changes, and read by
        /// SetSelectedItemText to decide whether the right arrow should be shown.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        public bool ShowExpandOption
        {
            get
            {
                return _showExpandOption;
            }

            set
            {
                _showExpandOption = value;
                RaisePropertyChanged(nameof(ShowExpandOption));
            }
        }

        private ObservableCollection<BaseMeasurementViewModel> _selectedMeasurementsView;

        /// <summary>
        /// Data for the page shown last, replaced on each call to DisplayPreviewImage.
        /// </summary>
        private IList<ISelectedMeasurements> _measurementDataList;

        private string _selectedItemsText;

        private bool _isExpanded;
        private bool _showExpandOption;
        /// <summary>
        /// Export dialog chosen at the last selection change; Unknown means no dialog is opened.
        /// </summary>
        private MeasurementCategory _exportCategory;
        /// <summary>
        /// Exists only during a report flow; the report method sets it back to null on its exit
        /// paths.
        /// </summary>
        private DevExpressReportTemplateSelectionViewModel _thermalReportTemplateSelectionViewModel;
        private readonly bool _isForTestProcess;
        private IMixPanelAnalytics _analyticsService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        /// <summary>
        /// True when DevExpress reports are turned on. It shapes the template list and the
        /// two-category rule for reports.
        /// </summary>
        private bool _isDevExpressReportsAccessible;
        private readonly IAcousticMeasurementService _acousticMeasurementService;

        #region ReportVariants

        /// <summary>
        /// Execute export.
        /// </summary>
        public void OnExportMeasurementsExecute()
        {
            // Pruning runs first, so the count check below sees the selection after missing
            // measurements are reported.
            CheckAndDeletedUnavailableMeasurements(null, null);
            if (SelectedMeasurements.Instance.Measurements.Count > 0)
            {
                // Dispatches on the category cached by SetBatchOperations, not on the current
                // selection; Cnx and discrete selections share this dialog.
                if (_exportCategory == MeasurementCategory.Cnx)
                {
                    ExportCnxMeasurementViewModel exportCnxMeasurementViewModel =
                        new ExportCnxMeasurementViewModel(SelectedMeasurements.Instance.Measurements, AsyncUtilsSingleton.Instance, FileUtilInstance.Instance);
                    _uiVisualizerService.ShowDialog(exportCnxMeasurementViewModel);
                    return;
                }

                if (_exportCategory == MeasurementCategory.ThermalImage)
                {
                    // The thermal export flags IsThermalImage on a general
                    // ExportMeasurementViewModel.
                    ExportMeasurementViewModel exportCnxMeasurementViewModel =
                        new ExportMeasurementViewModel(SelectedMeasurements.Instance.Measurements, new ExportMeasurement()) { IsThermalImage = true };
                    _uiVisualizerService.ShowDialog(exportCnxMeasurementViewModel);
                    return;
                }

                if (_exportCategory == MeasurementCategory.ClampMeterMeasurement)
                {
                    //Export report
                    ExportMeasurementViewModel exportClampModel = new ExportMeasurementViewModel(SelectedMeasurements.Instance.Measurements, new ExportMeasurement());
                    // The clamp meter export uses the same view model without the thermal flag.
                    _uiVisualizerService.ShowDialog(exportClampModel);
                    return;
                }
            }
            else
            {
                _messageService.Show(SelmetraLanguageLookup.GetString("NO_MEASUREMENT_EXPORT"),
                                    SelmetraLanguageLookup.GetString("FILE_NOT_FOUND_CAPTION"),
                                    MessageButton.OK, MessageImage.Warning);
            }
        }

        #endregion

        /// <summary>
        /// Detaches the five handlers attached to GroupActionsViewModel in the constructor.
        /// </summary>
        public void Dispose()
        {
            GroupActionsViewModel.ShowMeasurementDetails -= TileView_ShowMeasurement;
            GroupActionsViewModel.UpdateFileSelection -= TileView_UpdateFileSelection;
            GroupActionsViewModel.UpdateTileViewAsset -= TileView_UpdateAsset;
            GroupActionsViewModel.DeleteUnavailableMeasurements -= CheckAndDeletedUnavailableMeasurements;
            GroupActionsViewModel.UpdatePreview -= UpdatePreviewEdit;
        }
    }
}
