/*
 * Backs the reports sub tab. It loads the current user's saved reports into an observable
 * collection, filters them by name through a search expression, and runs create, edit, view,
 * download, email and delete actions from bound commands. Creating a report or a template opens a
 * template selection dialog, maps the chosen template to a ReportType, sends a usage analytics
 * event, and then opens a measurement picker before the report is built. Add and update events
 * from the report service keep the collection current by inserting those reports at the top, and
 * Dispose detaches those handlers. The ReportsCollection getter recomputes IsReportCollectionEmpty
 * on every read, so raising its change notification also refreshes the empty state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Catel.Collections;
using DevExpress.Data.Utils;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.DevExpressTemplates.DefaultTemplates;
using ZenmeRex.Language;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.DevExpressReports;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Settings;
using ZenmeRex.Utils;
using Catel.IoC;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    /// <summary>
    /// This class is used as view model for Reports sub tab in thermal reports main tab
    /// </summary>
    public partial class ReportsSubTabViewModel :ZenmeRexCatelViewModelBase, Interface.IReportsSubTabViewModel, IDisposable
    {
        #region Services

        private readonly Catel.Services.IUIVisualizerService _uiVisualizerService;

        private readonly IApplicationMessageService _messageService;

        private readonly IApplicationAuthenticationProvider _authProvider;

        /// <summary>
        /// Supplies the saved reports and the add and update events that keep ReportsCollection
        /// current; it also resolves stored PDF paths and performs deletes, opens and downloads.
        /// </summary>
        private IDevExpressReportService _devExpressReportService;

        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// Resolved by type and cast; used only to send the usage events built by GetLogTrack.
        /// </summary>
        private IMixPanelAnalytics _analyticsService;
        /// <summary>
        /// Supplies the property sets that GetLogTrack merges into each usage event.
        /// </summary>
        private readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly ISettingsManager _settingsManager;

        /// <summary>
        /// A filter criteria template rather than a regular expression: {0} sits inside a
        /// single-quoted literal, which is why OnSearchRequested doubles any quotes before
        /// formatting.
        /// </summary>
        private const string SearchRegex = "Contains([Name], '{0}')";

        /// <summary>
        /// Used by the ReportsCollection getter, where a count above this value means the list is
        /// not empty.
        /// </summary>
        private const int ZERO = 0;

        #endregion Services

        #region Constructor

        /// <summary>
        /// Every service comes from the Catel service locator, and the two report services come
        /// through the services factory.
        /// </summary>
        public ReportsSubTabViewModel():base(null)
        {
            _uiVisualizerService = ServiceLocator.ResolveType<Catel.Services.IUIVisualizerService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _devExpressReportService = ServiceLocator.ResolveType<IFcServicesFactory>()
                .GetFcService<IDevExpressReportService>();
            _enumMappingService = ServiceLocator.ResolveType<IEnumMappingService>();
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            CreateTemplateCommand = new RelayCommand(CreateTemplateCommandMethod);

            CreateReportCommand = new RelayCommand(CreateReportCommandMethod);

            OnSearchCommand = new RelayCommand(x => OnSearchRequested());

            RefreshReportCommand = new RelayCommand(x => OnRefreshReport());

            DeleteReport = new RelayCommand(OnDeleteReport);

            EditReport = new RelayCommand(OnEditReport);

            DownloadReport = new RelayCommand(OnDownloadReport);

            EmailReport = new RelayCommand(OnEmailReport);

            ViewReport = new RelayCommand(OnViewReport);

            // Report additions and updates raised by the service are mirrored into
            // ReportsCollection; the service holds this view model through these handlers until
            // Dispose removes them.
            _devExpressReportService.OnDevExpressReportAddition +=
                new System.EventHandler<IDevExpressTemplateReportCommonData>(
                    DevExpressReportService_OnReportAddedEvent);

            _devExpressReportService.OnDevExpressReportUpdation +=
                new System.EventHandler<IDevExpressTemplateReportCommonData>(
                    DevExpressReportService_OnReportUpdatedEvent);

            // Fills ReportsCollection before the analytics services below are resolved;
            // LoadReports does not use them, and the create paths that do use them only run later
            // from commands.
            LoadReports();

            // These titles are the same strings that GetReportTypeBasedTemplateSelected and
            // GetLogTrack compare against.
            _templatesDisplayedOnDevExpressToggle = new List<string>()
                { "Basic Thermal imaging", "Basic Non Thermal", "Basic Acoustic", "Basic Insulation Report" , "Basic Building Diagnostic" , "Basic Electromechanical" };
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            _mixPanelService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
        }

        private void OnRefreshReport()
        {
            LoadReports();
        }

        private void OnSearchRequested()
        {
            // Null and empty text both clear the filter. For example, Pump's becomes
            // Contains([Name], 'Pump''s'), because doubling the quote keeps the literal closed at
            // the right place.
            if (!string.IsNullOrEmpty(SearchText))
            {
                SearchExpression = string.Format(SearchRegex, SearchText.Replace("'", "''"));
                return;
            }

            SearchExpression = string.Empty;
        }

        /// <summary>
        /// Maps the template to report type
        /// </summary>
        /// <param name="templateType"></param>
        /// <returns></returns>
        private ReportType GetReportTypeBasedTemplateSelected(TemplateType templateType, string templateTitle)
        {
            // The type alone is not enough for BASIC_THERMAL, because building diagnostic and
            // electromechanical templates share it and are told apart by their exact title.
            switch (templateType)
            {
                case TemplateType.BASIC_THERMAL:
                    // For example, type BASIC_THERMAL with the title "Basic Electromechanical"
                    // skips this check, matches the next one and returns
                    // DevExpress_BASIC_ELECTROMECHANICAL; any other title with that type gives
                    // DevExpress_BASIC_THERMAL.
                    if (string.Equals(templateTitle, "Basic Building Diagnostic"))
                    {
                        return ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC;
                    }
                    if (string.Equals(templateTitle, "Basic Electromechanical"))
                    {
                        return ReportType.DevExpress_BASIC_ELECTROMECHANICAL;
                    }
                    return ReportType.DevExpress_BASIC_THERMAL;

                case TemplateType.BASIC_NON_THERMAL:
                    return ReportType.DevExpress_BASIC_NON_THERMAL;

                case TemplateType.BASIC_ACOUSTIC:
                    return ReportType.DevExpress_BASIC_ACOUSTIC;

                case TemplateType.BASIC_INSULATION:
                    return ReportType.DevExpress_BASIC_INSULATION;

                case TemplateType.COMPARISON_REPORT:
                    return ReportType.DevExpress_COMPARISON_REPORT;

                // Any template type not listed falls back to the basic thermal report.
                default:
                    return ReportType.DevExpress_BASIC_THERMAL;
            }
        }

        private void CreateTemplateCommandMethod(object obj)
        {
            // Sets _selectedReportType as a side effect, and the code below relies on it; the
            // returned template id is not read here.
            MeasurementSelection(out var selectedMeasurements, out var templateId, true);

            // Measurement data is converted using the user's chosen temperature and length units,
            // and it is fetched before the emptiness check, so this call runs even when the picker
            // was cancelled.
            ObservableTypedList<IMeasurementData> measurementData = new DevExpressReportDataManger((int) _settingsManager.SpecifiedTemparatureUnit, _settingsManager.SpecifiedLengthUnit).GetMeasurementsDataForReport(_selectedReportType, selectedMeasurements);
            DevExpressTemplateDesignerViewModel devExpressViewModel = new DevExpressTemplateDesignerViewModel();
            devExpressViewModel.TemplateReportType = _selectedReportType;
            int parameterUpdateCount = 0;
            // Both a cancelled template dialog and an empty measurement pick leave this list
            // empty, so no designer opens.
            if (selectedMeasurements.Any())
            {
                // The cases cover every value that GetReportTypeBasedTemplateSelected can return.
                switch (_selectedReportType)
                {
                    case ReportType.DevExpress_BASIC_THERMAL:
                        devExpressViewModel.Report = new BasicThermalImaging { DataSource = measurementData };
                        break;
                    case ReportType.DevExpress_BASIC_NON_THERMAL:
                        devExpressViewModel.Report = new BasicNonThermalImaging { DataSource = measurementData };
                        break;
                    case ReportType.DevExpress_BASIC_ACOUSTIC:
                        devExpressViewModel.Report = new BasicAcoustic { DataSource = measurementData };
                        // Acoustic, insulation and comparison reports get a fixed number of
                        // leading parameters set to all values; the other types leave the count at
                        // zero.
                        parameterUpdateCount = 2;
                        break;
                    case ReportType.DevExpress_BASIC_INSULATION:
                        devExpressViewModel.Report = new BasicInsulation { DataSource = measurementData };
                        parameterUpdateCount = 3;
                        break;
                        case ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC:
                            devExpressViewModel.Report = new BasicBuildingDiagnostic { DataSource = measurementData };
                            break;
                    case ReportType.DevExpress_BASIC_ELECTROMECHANICAL:
                        devExpressViewModel.Report = new BasicElectromechanical { DataSource = measurementData };
                        break;
                    case ReportType.DevExpress_COMPARISON_REPORT:
                        devExpressViewModel.Report = new NewComparisonReport
                        {
                            DataSource = measurementData,
                            Name="ComparisonReport"
                        };
                        parameterUpdateCount = 3;
                        break;
                }

                // Zero means that every parameter of the report is set to select all values.
                if (parameterUpdateCount == 0)
                {
                    parameterUpdateCount = devExpressViewModel.Report.Parameters.Count;
                }
                // The report must have at least parameterUpdateCount parameters, or the indexer
                // throws.
                for (int i = 0; i < parameterUpdateCount; i++)
                {
                    devExpressViewModel.Report.Parameters[i].SelectAllValues = true;
                }
                // With all values preselected, the report does not ask the user for parameter
                // values before it is previewed in the designer.
                devExpressViewModel.Report.RequestParameters = false;
                _uiVisualizerService.ShowDialog(devExpressViewModel);
            }
        }

        private void MeasurementSelection(
            out IList<string> selectedMeasurements,
            out string templateId,
            bool isTemplateCreation = false)
        {
            selectedMeasurements = new List<string>();
            templateId = null;
            // The same five template types are offered here as in CreateReportCommandMethod.
            List<TemplateType> templateTypes = new List<TemplateType>()
            {
                TemplateType.BASIC_THERMAL,
                TemplateType.BASIC_NON_THERMAL,
                TemplateType.BASIC_ACOUSTIC,
                TemplateType.BASIC_INSULATION,
                TemplateType.COMPARISON_REPORT
            };

            var vm = new DevExpressReportTemplateSelectionViewModel(templateTypes, isTemplateCreation);

            _uiVisualizerService.ShowDialog(vm);

            // On cancel, the outputs stay an empty list and a null id, and _selectedReportType
            // keeps its earlier value.
            if (!vm.CanContinue)
            {
                return;
            }

            //get templateId 
            templateId = vm.TemplateSelected.SelectedTemplateId;
            // Stored in a field because CreateTemplateCommandMethod reads it after this method
            // returns.
            _selectedReportType = GetReportTypeBasedTemplateSelected(vm.TemplateSelected.Type, vm.TemplateSelected.TemplateTitle);

            LogTrack analyticsLogs = GetLogTrack(vm.TemplateSelected.TemplateTitle);

            // The usage event is sent before the measurements are picked, so it is logged even if
            // the user then selects nothing.
            _analyticsService.LogAsync(LogTypes.UsageReport, analyticsLogs);

            // Open the measurements selection window.
            selectedMeasurements =
                UpdateSelectedThermalImagesFromUser(new List<string>(), _selectedReportType);
        }

        /// <summary>
        /// Created the report for thermal reports tab
        /// </summary>
        /// <param name="obj"></param>
        private void CreateReportCommandMethod(object obj)
        {
            // Popup to select the report types to be included in dev express report.
            var vm = new DevExpressReportTemplateSelectionViewModel(
                new List<TemplateType>()
                {
                    TemplateType.BASIC_THERMAL,
                    TemplateType.BASIC_NON_THERMAL,
                    TemplateType.BASIC_ACOUSTIC,
                    TemplateType.BASIC_INSULATION,
                    TemplateType.COMPARISON_REPORT
                }, false);

            // Blocks until the template selection dialog closes.
            _uiVisualizerService.ShowDialog(vm);

            if (!vm.CanContinue)
            {
                // User did not want to continue.
                return;
            }

            // Kept local here, unlike template creation, which stores the mapped type in
            // _selectedReportType.
            ReportType reportType =  GetReportTypeBasedTemplateSelected(vm.TemplateSelected.Type, vm.TemplateSelected.TemplateTitle);

            LogTrack analyticsLogs = GetLogTrack(vm.TemplateSelected.TemplateTitle);

            _analyticsService.LogAsync(LogTypes.UsageReport, analyticsLogs);

            // Open the measurements selection window.
            var selectedMeasurements =
                UpdateSelectedThermalImagesFromUser(new List<string>(), reportType);

            // An empty pick ends the command without building or showing a report.
            if (selectedMeasurements.Any())
            {
                var fcDevExpressReportService =
                    ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IDevExpressReportService>();

                string templateId = vm.TemplateSelected.SelectedTemplateId;

                // The service builds the report from the chosen measurement ids and the selected
                // template id.
                IDevExpressReport devExpressReport = fcDevExpressReportService.CreateDevExpressReport(selectedMeasurements, templateId);

                // Only for acoustic templates: it warns, without stopping, when the chosen
                // measurements mix incompatible kinds.
                if (vm.TemplateSelected.Type == TemplateType.BASIC_ACOUSTIC)
                {
                    var acousticMeasurements = devExpressReport.Measurements.Select(x => x as IAcousticMeasurementData);
                    var leakQOrLeaQMeasurements = acousticMeasurements.Where(x => x.CaptureMode.Equals("LeakQ") || x.CaptureMode.Equals("LeaQ"));
                    // The LeakQ warning appears only when at least one LeakQ or LeaQ measurement
                    // has operating conditions and at least one has default operating conditions.
                    if (leakQOrLeaQMeasurements.Any(x => x.HasOperatingConditions))
                    {
                        if (leakQOrLeaQMeasurements.Any(x => x.HasDefaultOperatingConditions))
                        {
                            _messageService.ShowInformation(LanguageLookup.GetString("MIXED_LEAKQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT"), LanguageLookup.GetString("SELECTED_MEASUREMENTS_TEXT"));
                        }
                    }
                    var pdqMeasurements = acousticMeasurements.Where(x => x.CaptureMode.Equals("PDQ") || x.CaptureMode.Equals("PDQ Mode™"));
                    // The PDQ warning appears only when at least one PDQ measurement has a
                    // non-empty PRPD plot and another has an empty one; null plots count toward
                    // neither side.
                    if (pdqMeasurements.Any(x => x.PrpdPlot != null && x.PrpdPlot.Any()))
                    {
                        if (pdqMeasurements.Any(x => x.PrpdPlot != null && !x.PrpdPlot.Any()))
                        {
                            _messageService.ShowInformation(LanguageLookup.GetString("MIXED_PDQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT"), LanguageLookup.GetString("SELECTED_MEASUREMENTS_TEXT"));
                        }
                    }
                }

                // Show the dev express report.
                ShowReport(devExpressReport);
            }
        }

        /// <summary>
        /// Shows the report.
        /// </summary>
        /// <param name="report">The report.</param>
        private void ShowReport(IDevExpressReport report)
        {
            // Used by both the create and the edit flows.
            var vm = new DevExpressReportDialogueViewModel(report);
            _uiVisualizerService.ShowDialog(vm);
            // Clears the reference and forces a full garbage collection once the modal dialog has
            // closed.
            vm = null;
            System.GC.Collect();
        }

        /// <summary>
        /// Ask user to select the set of selected thermal measurements before opening the chart gallery.
        /// </summary>
        /// <param name="selectedMeasurements">The measurements returned.</param>
        /// <returns>The list of required thermal measurements.</returns>
        private IList<string> UpdateSelectedThermalImagesFromUser(
            IList<string> selectedMeasurements,
            ReportType reportType)
        {
            // Starts from an empty selection and passes the report type on to the image selection
            // manager, which returns the ids the user chose.
            var imageGallerySelectionViewModel = ServiceLocator.ResolveType<IViewModelCreatorFactory>().GetService<IDevExpressReportsViewModelCreator>()
                .CreateImageSelectionManger().GetThermalMeasurementsFromUser(selectedMeasurements, reportType);

            return imageGallerySelectionViewModel;
        }

        private void LoadReports()
        {
            // Replaces the whole collection, so both the initial load and a refresh go through the
            // ReportsCollection setter.
            var reportCommonData = _devExpressReportService.FetchActiveReportsForCurrentUser();
            ReportsCollection = new ObservableCollection<IDevExpressTemplateReportCommonData>(reportCommonData);
        }

        private void OnViewReport(object report)
        {
            var reportData = report as IDevExpressTemplateReportCommonData;
            // The service returns a path relative to the user's report folder; an empty result
            // means there is no local PDF to show.
            var localOutputFilePath = _devExpressReportService.GetPdfFilePathFromReportId(reportData.Id);

            if (!string.IsNullOrEmpty(localOutputFilePath))
            {
                // The report folder comes from the signed-in user's email, so the file is looked
                // up per user.
                var viewReportViewModel = new ViewNonDevExpressReportViewModel(Path.Combine(FileUtils.GetReportLocation(_authProvider.CurrentUser.Email), localOutputFilePath), reportData.Name);
                _uiVisualizerService.ShowDialog(viewReportViewModel);
            }
            else
            {
                _messageService?.ShowInformation(LanguageLookup.GetString("REPORT_NOT_AVAILABLE_TO_OPEN"), LanguageLookup.GetString("VIEW_REPORT"));
            }
        }

        private void OnDeleteReport(object report)
        {
            var reportData = report as IDevExpressTemplateReportCommonData;

            if (reportData != null)
            {
                // Confirmation text comes from the language lookup with the report name passed
                // along.
                var message = string.Format(LanguageLookup.GetString("REPORT_DELETE_CONFIRMATION_MESSAGE", reportData.Name));

                // Reports not built with DevExpress get an extra line in the confirmation text.
                if (reportData.IsNonDevExpressReport)
                {
                    message = message + " " + string.Format(LanguageLookup.GetString("DELETE_ACROSS_PLATFORM"));
                }

                var result = _messageService.Show(
                              message,
                              LanguageLookup.GetString("DELETE_REPORT"),
                              Catel.Services.MessageButton.YesNo,
                              Catel.Services.MessageImage.None);

                // Only Yes deletes; the local collection is updated after the service call, so a
                // throw from DeleteReport leaves the list unchanged.
                if (result.Result == Catel.Services.MessageResult.Yes)
                {
                    _devExpressReportService.DeleteReport(reportData);
                    RemoveReportFromCollection(reportData);
                }
            }
        }

        private void OnEditReport(object report)
        {
            var reportData = report as IDevExpressTemplateReportCommonData;
            if (reportData != null)
            {
                ZenmeRexLogger.Logger.LogDebug($"DevExpressReport: OnEditReport :: Report Type is {reportData.ReportType}");
                // The stored report is reopened through the service and shown in the same dialog
                // used for new reports.
                IDevExpressReport viewDevExpressReport = _devExpressReportService.OpenReport(reportData.Id);

                ShowReport(viewDevExpressReport);
            }
        }

        private void OnDownloadReport(object report)
        {
            // The wait indicator is shown before anything else and hidden at the end on every path
            // that returns normally, including a cancelled dialog or a report that is not the
            // expected type.
            _messageService.ShowPleaseWaitHelper(LanguageLookup.GetString("DOWNLOADING_REPORT"));
            var reportData = report as IDevExpressTemplateReportCommonData;
            if (reportData != null)
            {
                var downloadViewModel = new ThermalReportPreviewDownloadViewModel(reportData.Name);
                // Only DevExpress reports let the user pick an export format; other reports are
                // copied as their stored PDF.
                downloadViewModel.IsReportFormatSelectionEnabled = !reportData.IsNonDevExpressReport;                
                _uiVisualizerService.ShowDialog(downloadViewModel);
                // False when the user closed the download dialog without confirming, and then
                // nothing is written.
                if (downloadViewModel.IsProcessDownload)
                {
                    
                    var localOutputFilePath = downloadViewModel.FilePath;
                    try
                    {
                        if (!reportData.IsNonDevExpressReport)
                        {
                            _devExpressReportService.DownloadReport(reportData.Id, localOutputFilePath, downloadViewModel.SelectedFileFormat);
                        }
                        else
                        {
                            DownloadNonDevExpressReport(reportData.Id, localOutputFilePath);
                        }                        
                        var message = $"{LanguageLookup.GetString("REPORT_DOWNLOADED_AT")} {localOutputFilePath}";
                        _messageService.ShowInformation(message, LanguageLookup.GetString("DOWNLOAD_REPORT"));
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        ZenmeRexLogger.Logger.LogException("Access to report path denied", ex);
                        var message = LanguageLookup.GetString("ACCESS_ERROR_DOWNLOAD_REPORT", downloadViewModel.DestinationPath);
                        _messageService.Show(message, LanguageLookup.GetString("DOWNLOAD_ERROR"), Catel.Services.MessageButton.OK, Catel.Services.MessageImage.Warning);
                    }
                    catch (Exception)
                    {
                        _messageService.Show(LanguageLookup.GetString("DOWNLOAD_FAILED"), LanguageLookup.GetString("DOWNLOAD_REPORT"), Catel.Services.MessageButton.OK, Catel.Services.MessageImage.None);
                    }
                }
            }
            _messageService.HidePleaseWaitHelper();
        }

        private void DownloadNonDevExpressReport(string reportId, string destinationFilePath)
        {
            var pdfFileRelativePathFromReportsFolder = _devExpressReportService.GetPdfFilePathFromReportId(reportId);
            var sourceFile = Path.Combine(FileUtils.GetReportLocation(_authProvider.CurrentUser.Email), pdfFileRelativePathFromReportsFolder);
            // File.Copy without overwrite throws if the target exists, so an existing file is
            // deleted first and the source then replaces it.
            if (!File.Exists(destinationFilePath))
            {
                File.Copy(sourceFile, destinationFilePath);
            }
            else
            {
                File.Delete(destinationFilePath);
                File.Copy(sourceFile, destinationFilePath);
            }
        }

        private void OnEmailReport(object report)
        {
            var reportData = report as IDevExpressTemplateReportCommonData;
            if (reportData != null)
            {
                FileUtilInstance fileUtilInstance = FileUtilInstance.Instance;
                // A new GUID folder under the temp path keeps two reports with the same name from
                // overwriting each other; the file is named after the report with a .pdf
                // extension.
                var localOutputFilePath = fileUtilInstance.Combine(FileUtils.GetAppTempPath(), Guid.NewGuid().ToString(), reportData.Name +".pdf");
                try
                {                    
                    // The GUID folder does not exist yet and has to be created before anything is
                    // written into it.
                    fileUtilInstance.CreateDirectory(fileUtilInstance.GetDirectoryName(localOutputFilePath));
                    if (!reportData.IsNonDevExpressReport)
                    {
                        // Email always attaches a PDF, so DevExpress reports are exported with a
                        // fixed format instead of asking the user.
                        _devExpressReportService.DownloadReport(reportData.Id, localOutputFilePath, ReportExportOptions.PDF);
                    }
                    else
                    {
                        DownloadNonDevExpressReport(reportData.Id, localOutputFilePath);
                    }
                    LocalExportService exportService = new LocalExportService(new List<string> { localOutputFilePath });
                    // The attachment list holds only the one temp file written above.
                    exportService.ComposeEmail(_authProvider);
                }
                catch (Exception)
                {
                    _messageService.Show(LanguageLookup.GetString("EMAIL_REPORT_FAILED"), LanguageLookup.GetString("EMAIL_REPORT"), Catel.Services.MessageButton.OK, Catel.Services.MessageImage.None);
                }
            }
        }

        private void RemoveReportFromCollection(IDevExpressTemplateReportCommonData report)
        {
            ReportsCollection.Remove(report);
            // Raising the notification makes bindings read ReportsCollection again, and that
            // getter refreshes IsReportCollectionEmpty.
            RaisePropertyChanged("ReportsCollection");
        }

        /// <summary>
        /// Puts the report at the top of the list (the newest first) and, like the removal, raises
        /// the collection notification so the empty flag is updated.
        /// </summary>
        private void AddReportToReportsCollection(IDevExpressTemplateReportCommonData report)
        {
            // Index zero places new and updated reports above the ones loaded earlier.
            ReportsCollection.Insert(0, report);
            RaisePropertyChanged("ReportsCollection");
        }

        #endregion Constructor

        #region bindable objects

        public ICommand ViewReport { get; }

        public ICommand DeleteReport { get; }

        public ICommand EmailReport { get; }

        public ICommand DownloadReport { get; }

        public ICommand EditReport { get; }

        private string _searchText;

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Raises a change only when the text actually changes, so the empty-state reset in
                // IsReportCollectionEmpty does not fire repeated notifications.
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                }
            }
        }

        private string _searchExpression;

        public string SearchExpression
        {
            get
            {
                return _searchExpression;
            }
            set
            {
                // Always notifies, even for the same value, so repeating a search re-applies the
                // filter.
                _searchExpression = value;
                RaisePropertyChanged(nameof(SearchExpression));
            }
        }

        private bool _isReportCollectionEmpty = false;
        private ObservableCollection<IDevExpressTemplateReportCommonData> _reportsCollection;
        private readonly List<string> _templatesDisplayedOnDevExpressToggle;
        private ReportType _selectedReportType;

        public bool IsReportCollectionEmpty
        {
            get
            {
                // Reading the flag while the list is empty also clears the search text, so the
                // empty state never keeps a stale query.
                if (_isReportCollectionEmpty)
                {
                    SearchText = string.Empty;
                }

                return _isReportCollectionEmpty;
            }
            set
            {
                _isReportCollectionEmpty = value;
                RaisePropertyChanged(nameof(IsReportCollectionEmpty));
            }
        }

        public ObservableCollection<IDevExpressTemplateReportCommonData> ReportsCollection
        {
            get
            {
                // Recomputed on every read. A null collection gives a null comparison, which is
                // false, so the flag becomes true, and a collection of 3 gives false. Because the
                // setter raises a change each time, every read also notifies.
                IsReportCollectionEmpty = _reportsCollection?.Count > ZERO ? false : true;
                return _reportsCollection;
            }
            set
            {
                _reportsCollection = value;
                RaisePropertyChanged(nameof(ReportsCollection));
            }
        }

        /// <summary>
        /// Command when user clicks Create New Template button.
        /// </summary>
        public ICommand CreateTemplateCommand { get; }

        /// <summary>
        /// Command when user clicks Create New Report button.
        /// </summary>
        public ICommand CreateReportCommand { get; }

        public ICommand OnSearchCommand { get; set ; }

        public ICommand RefreshReportCommand { get; set; }

        #endregion bindable objects

        /// <summary>
        /// This method is used to remove unused event handlers
        /// </summary>
        public void Dispose()
        {
            // Must run when the view model is done, or the service keeps calling these handlers on
            // a discarded instance.
            _devExpressReportService.OnDevExpressReportAddition -= DevExpressReportService_OnReportAddedEvent;
            _devExpressReportService.OnDevExpressReportUpdation -= DevExpressReportService_OnReportUpdatedEvent;
        }

        private void DevExpressReportService_OnReportAddedEvent(
            object sender,
            IDevExpressTemplateReportCommonData reportData)
        {
            AddReportToReportsCollection(reportData);
        }

        private void DevExpressReportService_OnReportUpdatedEvent(
            object sender,
            IDevExpressTemplateReportCommonData reportData)
        {
            // Reports are matched by Id, so the updated instance replaces the old entry rather
            // than being added as a duplicate.
            var existingReport = ReportsCollection.Where(x => x.Id == reportData.Id).FirstOrDefault();
            if (existingReport != null)
            {
                RemoveReportFromCollection(existingReport);
            }

            // Runs even when no existing entry was found, so an update for an unknown report
            // simply adds it.
            AddReportToReportsCollection(reportData);
        }

        /// <summary>
        /// Get the log track instance
        /// </summary>
        /// <param name="templateType"></param>
        /// <returns></returns>
        private LogTrack GetLogTrack(string templateType)
        {
            // Titles that match none of the branches, such as a comparison template, keep this
            // instance with no Event set.
            LogTrack log = new LogTrack();

            if (templateType == "Basic Non Thermal")
            {
                log = new LogTrack() { Event = "Create Non Thermal Report" };
            }
            else if (templateType == "Basic Insulation Report")
            {
                log = new LogTrack() { Event = "Create Insulation Report" };
            }
            else if (templateType == "Basic Thermal imaging")
            {
                log = new LogTrack() { Event = "Create Basic Thermal Imaging Report" };
            }
            else if (templateType == "Basic Building Diagnostic")
            {
                log = new LogTrack() { Event = "Create Basic Building Diagnostic Report" };
            }
            else if (templateType == "Basic Electromechanical")
            {
                log = new LogTrack() { Event = "Create Basic Electromechanical Report" };
            }
            else if (templateType == "Basic Acoustic")
            {
                log = new LogTrack() { Event = "Create Basic Acoustic Report" };
            }

            // Merges the general property set first and then the report-specific properties for
            // this title.
            Dictionary<string, object> analyticsInfo = new Dictionary<string, object>();
            analyticsInfo.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            analyticsInfo.AddRange(_mixPanelService.GetReportInformation(templateType), true);
            log.Properties = analyticsInfo;
            return log;
        }
    }
}
