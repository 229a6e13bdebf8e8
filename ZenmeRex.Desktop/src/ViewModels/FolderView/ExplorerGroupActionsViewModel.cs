/*
 * Backs the group-action bar of a file explorer view. Commands for report, batch edit, compare,
 * delete, email, export, asset link and cloud sync all act on the list of selected file paths.
 * Each handler first raises UpdateFileSelection so a subscriber can refresh SelectedFilePath.
 * Report, email, export, cloud sync and delete then run shared checks before working: file count,
 * ownership of the first path, and file validity. After a successful action, coachmark and
 * activity tracking are updated. Report creation keeps the template-selection dialog in a field
 * for one run and clears it on the cancel paths and in its finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Catel;
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Services.Assets.Interface;
using ZenmeRex.Desktop.ViewModels.FolderView.Interface;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.DevExpressReports.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Utils.Interface;
using GalaSoft.MvvmLight.Messaging;


namespace ZenmeRex.Desktop.ViewModels.FolderView
{
    public class ExplorerGroupActionsViewModel : GroupActionsViewModel, ICommunicateView
    {
        #region Fields
        /// <summary>
        /// Resolved from the Catel ServiceLocator in the constructor rather than passed in.
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;
        #endregion
        #region Constructor

        /// <summary>
        /// Resolves services from the ServiceLocator and binds every group-action command to a
        /// handler defined below. SelectedFilePath starts as an empty list; the handlers rely on
        /// UpdateFileSelection subscribers to fill it.
        /// </summary>
        public ExplorerGroupActionsViewModel(IAssetViewModelCreator assetViewModelCreator)
            : base(assetViewModelCreator)
        {
            _enumMappingService = ServiceLocator.ResolveType<IEnumMappingService>();
            CloudVisibility = true;
            ShowGroupActionLabel = true;

            ReportMeasurements = new Command(OnExplorerReportExecute);
            BatchEdit = new Command(ExplorerEditExecute);
            Compare = new Command(ExplorerCompareExecute);
            Delete = new Command(OnDeleteExecute);
            Email = new Command(OnExplorerEmailExecute);
            ExportMeasurements = new Command(OnExplorerExportExecute);
            GroupAssetLink = new Command(ExplorerAssetExecute);
            CloudSync = new Command(OnCloudSync);
            SelectedFilePath = new List<string>();
            // Two analytics services are kept. _analyticsService sends the report event with
            // LogAsync. _mixPanelService, obtained through the services factory, supplies the
            // event properties in GetLogTrack.
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.ResolveType(typeof(IMixPanelAnalytics));
            _mixPanelService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();
        }

        /// <summary>
        /// Chains to the first constructor, then sets _fileUtilsInstance. The report and cloud-sync
        /// handlers use it to list directories and move files.
        /// </summary>
        public ExplorerGroupActionsViewModel(IAssetViewModelCreator assetViewModelCreator, IFileUtilInstance fileUtilInstance)
            : this(assetViewModelCreator)
        {
            _fileUtilsInstance = fileUtilInstance;
        }



        #endregion

        /// <summary>
        /// Static, so a subscriber receives it from every instance of this view model; raised from
        /// UpdateCoachmarkGroupActionCreateReport.
        /// </summary>
        public static event EventHandler ActivityTrackerOnCreateReport;

        /// <summary>
        /// Each command handler here invokes it with a null sender and null args before reading
        /// SelectedFilePath. A subscriber can therefore push the current selection in first; with
        /// no subscriber, the previous list is used.
        /// </summary>
        public event EventHandler UpdateFileSelection;

        /// <summary>
        /// Edits one measurement. The param is cast with "as string", so a non-string argument
        /// reaches the ownership check as null; editing runs only if that check passes.
        /// </summary>
        public void OnEditMeasurement(object param)
        {
            string filePath = param as string;
            if (IsFileBelongsToCurrentUser(filePath, nameof(AnalyticsOperationType.EDIT)))
            {
                EditSingleMeasurement(filePath);
            }
        }

        /// <summary>
        /// Asset linking does no local checks after refreshing the selection; the base
        /// OnAssetExecute decides what to do.
        /// </summary>
        private void ExplorerAssetExecute()
        {
            UpdateFileSelection?.Invoke(null, null);
            OnAssetExecute();
        }

        /// <summary>
        /// Export maps the selected files to measurement ids with their categories and needs
        /// exactly one distinct category. For example, three thermal images give one category and
        /// export proceeds; a thermal image plus an acoustic file give two and are rejected.
        /// </summary>
        private void OnExplorerExportExecute()
        {
            UpdateFileSelection?.Invoke(null, null);

            // The checks run in order and stop at the first failure, and ownership is tested only
            // on the first selected path.
            if (!IsValidNoOfFiles(SelectedFilePath, nameof(AnalyticsOperationType.EXPORT)) ||
                !IsFileBelongsToCurrentUser(SelectedFilePath.First(), nameof(AnalyticsOperationType.EXPORT)) ||
                !IsValidFiles(SelectedFilePath, nameof(AnalyticsOperationType.EXPORT)))
            {
                return;
            }

            ZenmeRexLogger.Logger.LogDebug("Total Files Selected For Export Operation:" + SelectedFilePath.Count);
            // Files with no database record drop out of this map, so its count can be lower than
            // the selection count; both counts are logged to show the gap.
            var fileDictS = GetItemsWithCategory();
            ZenmeRexLogger.Logger.LogDebug("Total Files Available in Db:" + fileDictS.Count);
            // Deferred LINQ query: it is re-evaluated at each Any, Count or First call in
            // IsValidForBatchExport and again for First below.
            var distinctValues = fileDictS.Select(item => item.Value).Distinct(new EqualityParity());

            if (!IsValidForBatchExport(distinctValues))
            {
                return;
            }

            // Passes the single category and the full id-to-category map to the base batch export.
            OnBatchExport(distinctValues.First(), fileDictS);

            UpdateCoachmarkGroupAction();
        }

        /// <summary>
        /// Get MeasId with category in dictionary.
        /// </summary>
        /// <returns>dictionary items</returns>
        private Dictionary<string, MeasurementCategory> GetItemsWithCategory()
        {
            var filePaths = new Dictionary<string, MeasurementCategory>();

            foreach (var filePath in SelectedFilePath)
            {
                var measIdMatching = _measurementService.RetrieveMeasurementIdsByFilePaths(
                    new List<string> { filePath });
                // Paths with no stored measurement id are skipped rather than treated as an error
                // here.
                if (measIdMatching.Any())
                {
                    filePaths.Add(measIdMatching.First(), _measurementService.GetMeasurementCategory(filePath));
                }
            }

            return filePaths;
        }

        /// <summary>
        /// Email uses the same check chain as export. It then looks up ids for the whole selection
        /// in one call, so mixed measurement types are allowed. If no id is found, an error dialog
        /// is shown and the coachmark is not updated.
        /// </summary>
        private void OnExplorerEmailExecute()
        {
            UpdateFileSelection?.Invoke(null, null);

            if (!IsValidNoOfFiles(SelectedFilePath, nameof(AnalyticsOperationType.EMAIL)) ||
                !IsFileBelongsToCurrentUser(SelectedFilePath.First(), nameof(AnalyticsOperationType.EMAIL)) ||
                !IsValidFiles(SelectedFilePath, nameof(AnalyticsOperationType.EMAIL)))
            {
                return;
            }
            ZenmeRexLogger.Logger.LogDebug("Total Files Selected For Email Operation:" + SelectedFilePath.Count);
            var mId = _measurementService.RetrieveMeasurementIdsByFilePaths(SelectedFilePath);
            ZenmeRexLogger.Logger.LogDebug("Total Files Available in Db:" + mId.Count);
            if (mId.Any())
            {
                OnGroupActionEmail(mId);
                UpdateCoachmarkGroupAction();
            }
            else
            {
                ZenmeRexLogger.Logger.LogWarning("File info not in DB");
                _messageService.Show(LanguageLookup.GetString("UNABLE_TO_PROCESS_FILE"), LanguageLookup.GetString("STR_ERROR"),
                    MessageButton.OK, MessageImage.Error);
            }
        }

        private void ExplorerCompareExecute()
        {
            UpdateFileSelection?.Invoke(null, null);
            OnCompareExecute();
        }

        /// <summary>
        /// Report creation runs in this order: checks, a template list from PopulateTemplateTypes,
        /// the template dialog, an optional size confirmation, an analytics event, then either the
        /// DevExpress preview or the thermal image report preview.
        /// </summary>
        private void OnExplorerReportExecute()
        {
            UpdateFileSelection?.Invoke(null, null);

            if (!IsValidNoOfFiles(SelectedFilePath, nameof(AnalyticsOperationType.REPORT)) ||
                !IsFileBelongsToCurrentUser(SelectedFilePath.First(), nameof(AnalyticsOperationType.REPORT)) ||
                !IsValidFiles(SelectedFilePath, nameof(AnalyticsOperationType.REPORT)))
            {
                return;
            }
            ZenmeRexLogger.Logger.LogDebug("Total Files Selected For Report Creation:" + SelectedFilePath.Count);
            var selectedTemplates = PopulateTemplateTypes();

            // Reuses an existing dialog only if the field is still set; because the exits clear
            // it, a run normally builds a new dialog with the current template list.
            if (_thermalReportTemplateSelectionViewModel == null)
            {
                _thermalReportTemplateSelectionViewModel = new DevExpressReportTemplateSelectionViewModel(selectedTemplates, false);
            }

            _uiVisualizerService.ShowDialog(_thermalReportTemplateSelectionViewModel);
            // When CanContinue is false after the modal dialog closes, the field is cleared so the
            // next run builds a fresh dialog.
            if (!_thermalReportTemplateSelectionViewModel.CanContinue)
            {
                _thermalReportTemplateSelectionViewModel = null;
                return;
            }
            var selectedTemplate = _thermalReportTemplateSelectionViewModel.TemplateSelected;

            // With more than 150 selected paths, the user must confirm with OK or the run stops.
            // The preview paths cap ids independently: the DevExpress path keeps the first 150 and
            // the thermal path the first 100. For example, 200 paths confirmed with OK give 150
            // ids to a DevExpress report.
            int selectedFilesLimit = 150;
            if (SelectedFilePath?.Count > selectedFilesLimit)
            {
                var result = _messageService.Show(LanguageLookup.GetString("REPORT_SELECTION_LIMIT_MESSAGE"), LanguageLookup.GetString("REPORT_COACHMARK_TITLE"), MessageButton.OKCancel, MessageImage.Question);
                if (result.Result != MessageResult.OK)
                {
                    _thermalReportTemplateSelectionViewModel = null;
                    return;
                }
            }

            //analytics
            var logTrack = GetLogTrack(selectedTemplate.TemplateTitle);
            // The event is named from the template title in GetLogTrack and is sent before the
            // report is built; the task is not awaited here.
            _analyticsService.LogAsync(LogTypes.Event, logTrack);

            if (_thermalReportTemplateSelectionViewModel.TemplateSelected.IsDevExpressTemplate)
            {
                DevExpressReportDialogueViewModel previewModel = null;
                try
                {
                    var devExpressReportService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IDevExpressReportService>();
                    var templateId = _thermalReportTemplateSelectionViewModel.TemplateSelected.SelectedTemplateId;


                    // Each selected path that is a directory contributes its files whose names end
                    // in .AS2, compared without case. Once any such file is found, ids are looked
                    // up from these files only, and the other selected paths are not queried.
                    var whiskFiles = new List<string>();

                    foreach (string item in SelectedFilePath)
                    {
                        if (Directory.Exists(item))
                        {
                            var files = _fileUtilsInstance.GetFiles(item);
                            whiskFiles.AddRange(Array.FindAll(files, x => x.EndsWith(".AS2", StringComparison.OrdinalIgnoreCase)));
                        }
                    }

                    IList<string> measurementIds;
                    if (whiskFiles.Any())
                    {
                        measurementIds = _measurementService.RetrieveReportMeasurementIdsByFilePaths(whiskFiles).Take(150).ToList();
                    }
                    else
                    {
                        measurementIds = _measurementService.RetrieveReportMeasurementIdsByFilePaths(SelectedFilePath).Take(150).ToList();
                    }

                    IDevExpressReport previewParameters = devExpressReportService.CreateDevExpressReport(measurementIds, templateId);

                    // For basic acoustic reports, each measurement is viewed as
                    // IAcousticMeasurementData and filtered by capture-mode strings. The two
                    // messages only inform; the report is still created after either one.
                    if (selectedTemplate.Type == TemplateType.BASIC_ACOUSTIC)
                    {
                        
                        var leakQMeasurements = previewParameters.Measurements.Select(x => x as IAcousticMeasurementData).Where(x => x.CaptureMode.Equals("LeakQ") || x.CaptureMode.Equals("LeaQ"));
                        // The LeakQ message appears only when at least one matching measurement
                        // has operating conditions and at least one has default operating
                        // conditions.
                        if (leakQMeasurements.Any(x => x.HasOperatingConditions))
                        {
                            if (leakQMeasurements.Any(x => x.HasDefaultOperatingConditions))
                            {
                                _messageService.ShowInformation(LanguageLookup.GetString("MIXED_LEAKQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT"), LanguageLookup.GetString("SELECTED_MEASUREMENTS_TEXT"));
                            }
                        }

                     

                        var prpdMeasurements = previewParameters.Measurements.Select(x => x as IAcousticMeasurementData).Where(x => x.CaptureMode.Equals("PDQ") || x.CaptureMode.Equals("PDQ Mode™"));
                        // The PDQ message needs at least one non-empty PrpdPlot and at least one
                        // non-null empty one; measurements with a null plot count toward neither.
                        if (prpdMeasurements.Any(x => x.PrpdPlot != null && x.PrpdPlot.Any()))
                        {
                            if (prpdMeasurements.Any(x=> x.PrpdPlot != null && !x.PrpdPlot.Any()))
                            {
                                _messageService.ShowInformation(LanguageLookup.GetString("MIXED_PDQ_MEASUREMENTS_FOR_ACOUSTIC_REPORT"), LanguageLookup.GetString("SELECTED_MEASUREMENTS_TEXT"));
                            }
                        }
                    }

                    // The preview opens modally, and the coachmark update runs only after it
                    // closes without an exception.
                    previewModel = new DevExpressReportDialogueViewModel(previewParameters);

                    _uiVisualizerService.ShowDialog(previewModel);

                    UpdateCoachmarkGroupActionCreateReport();
                }
                finally
                {
                    // Runs even if report creation throws: it clears the dialog field and the
                    // local reference, then forces a full collection with GC.Collect.
                    _thermalReportTemplateSelectionViewModel = null;
                    previewModel = null;
                    GC.Collect();
                }
            }
            else
            {
                ThermalImageReportViewModel previewModel = null;
                try
                {
                    // Takes the first 100 ids; the second id list is passed empty.
                    var measurementIds = _measurementService.RetrieveReportMeasurementIdsByFilePaths(SelectedFilePath).Take(100).ToList();
                    var measurementIds1 = new List<string>();
                    previewModel = new ThermalImageReportViewModel(measurementIds, measurementIds1, _thermalReportTemplateSelectionViewModel.TemplateSelected.SelectedTemplateId, false, "", "");
                    _uiVisualizerService.ShowDialog(previewModel);
                    UpdateCoachmarkGroupActionCreateReport();
                }
                finally
                {
                    // The null-conditional Dispose covers the case where the preview constructor
                    // threw before assignment.
                    _thermalReportTemplateSelectionViewModel = null;
                    previewModel?.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps a template to a ReportType. It returns false when DevExpress reports are not
        /// accessible, for a custom report whose title matches none of three titles, or for any
        /// unlisted type. reportType is set to BASIC first, so callers get a defined value even on
        /// false. For example, a CUSTOM_REPORT titled "Basic Building Diagnostic" yields
        /// DevExpress_BASIC_BUILDING_DIAGNOSTIC and true. Title comparisons are ordinal and
        /// case-sensitive.
        /// </summary>
        private bool IsSupportedForDevExpressReports(
            ThermalReportSelectionIndividualTemplateViewModel selectedTemplate,
            out ReportType reportType)
        {
            reportType = ReportType.BASIC;

            if (!_isDevExpressReportsAccessible)
            {
                return false;
            }

            switch (selectedTemplate.Type)
            {
                case TemplateType.CUSTOM_REPORT:
                    if (selectedTemplate.TemplateTitle.Equals("Basic Thermal imaging"))
                    {
                        reportType = ReportType.BASIC;
                        return true;
                    }
                    else if (selectedTemplate.TemplateTitle.Equals("Basic Building Diagnostic"))
                    {
                        reportType = ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC;
                        return true;
                    }
                    else if (selectedTemplate.TemplateTitle.Equals(BASIC_ELECTROMECHANICAL))
                    {
                        reportType = ReportType.BasicElectromechanicalPdf;
                        return true;
                    }
                    return false;
                case TemplateType.VibrationThermalBasic:
                    reportType = ReportType.BasicIr_Vibration;
                    return true;
                case TemplateType.BASIC_ACOUSTIC:
                    reportType = ReportType.BASIC_ACOUSTIC;
                    return true;
                case TemplateType.BASIC_NON_THERMAL:
                    reportType = ReportType.BASIC_NON_THERMAL;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the template list for the selection dialog from _reportMeasurementTypes. For
        /// example, three thermal files with DevExpress access give CombinedBasic, ThermalSummary,
        /// ThermalStandard and CUSTOM_REPORT, in that order. A first category that is neither
        /// thermal image, acoustic nor ultrasonic returns an empty list.
        /// </summary>
        private List<TemplateType> PopulateTemplateTypes()
        {
            var selectedTemplates = new List<TemplateType>();
            // Exactly two measurement types without DevExpress access offer only the basic
            // acoustic template.
            if (_reportMeasurementTypes.Count() == 2 && !_isDevExpressReportsAccessible)
            {
                selectedTemplates.Add(TemplateType.BASIC_ACOUSTIC);
            }

            else
            {
                var selectedTemplate = _reportMeasurementTypes.FirstOrDefault();
                if (selectedTemplate == MeasurementCategory.ThermalImage)
                {
                    // CombinedBasic is offered only for a multi-file selection when DevExpress
                    // reports are accessible.
                    if (SelectedFilePath.Count > 1 && _isDevExpressReportsAccessible)
                    {
                        selectedTemplates.Add(TemplateType.CombinedBasic);
                    }
                    selectedTemplates.Add(TemplateType.ThermalSummary);
                    selectedTemplates.Add(TemplateType.ThermalStandard);
                    selectedTemplates.Add(TemplateType.CUSTOM_REPORT);
                }
                else if (selectedTemplate == MeasurementCategory.AcousticMeasurement || selectedTemplate == MeasurementCategory.Ultrasonic)
                {
                    selectedTemplates.Add(TemplateType.BASIC_NON_THERMAL);
                }
                else if (selectedTemplate == MeasurementCategory.ThermalImage)
                {
                    selectedTemplates.Add(TemplateType.VibrationThermalBasic);
                }
                else if (selectedTemplate == MeasurementCategory.AcousticMeasurement)
                {
                    selectedTemplates.Add(TemplateType.BASIC_ACOUSTIC);
                }
            }

            return selectedTemplates;
        }

        private void UpdateActivityTrackerForCreateReportAction(string userId)
        {
            // Records the create-report coachmark as performed for the given user.
            _measurementService.InsertOrUpdateCoachmarkDetailsForActionPerformed(userId, Coachmarks.CreateReport, true);
        }

        /// <summary>
        /// Cloud sync moves each selected file or folder into the shared cloud folder. FillPath
        /// runs before the checks, ahead of the first read of SelmetraCloudFolderPath.
        /// </summary>
        private void OnCloudSync()
        {
            UpdateFileSelection?.Invoke(null, null);
            _measImportDataService.FillPath();
            if (!IsValidNoOfFiles(SelectedFilePath, nameof(AnalyticsOperationType.CLOUD_SYNC)) ||
                !IsFileBelongsToCurrentUser(SelectedFilePath.First(), nameof(AnalyticsOperationType.CLOUD_SYNC)) ||
                !IsValidFiles(SelectedFilePath, nameof(AnalyticsOperationType.CLOUD_SYNC)))
            {
                return;
            }

            // Becomes true once any item is Whisk or Video, or is a folder with video files, and
            // stays true; it controls the single message shown after the loop.
            var isVideoV2FileType = false;
            if (SelectedFilePath.Any())
            {
                foreach (string item in SelectedFilePath)
                {
                    MeasurementCategory category = _measurementService.GetMeasurementCategory(item);

                    string fileName = Path.GetFileName(item);
                    string sharedBaseFolder = _measImportDataService.SelmetraCloudFolderPath;
                    string sharedFolderName = Path.GetFileName(sharedBaseFolder);
                    // A path whose file name equals the shared folder's own name is skipped, so
                    // the shared folder is not moved into itself.
                    if (!fileName.Equals(sharedFolderName))
                    {
                        // Each item has its own try/catch, so a failed move is logged and the loop
                        // goes on to the next path.
                        try
                        {
                            // Items with a known category are moved as files. Other-category paths
                            // are moved as folders only when they are existing directories;
                            // anything else is left in place.
                            if (category != MeasurementCategory.Other)
                            {
                                if (category == MeasurementCategory.Whisk || category == MeasurementCategory.Video)
                                {
                                    isVideoV2FileType = true;
                                }

                                _fileUtilsInstance.MoveFilesToFcCloud(sharedBaseFolder, fileName, item);
                            }
                            else if (_fileUtilsInstance.DirectoryExists(item) && category == MeasurementCategory.Other)
                            {
                                // The directory scan for video files is skipped once the flag is
                                // already set.
                                if (!isVideoV2FileType)
                                {
                                    isVideoV2FileType = _fileUtilsInstance.CheckIfDirectoryHasAnyVideoFiles(item);
                                }

                                _fileUtilsInstance.MoveDirectoryToFcCloud(sharedBaseFolder, fileName, item);
                            }
                        }
                        catch (Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException("Exception in OnCloudSync", ex);
                        }
                    }
                }

                if (isVideoV2FileType)
                {
                    _messageService.Show(LanguageLookup.GetString("CLOUD_SYNC_MESSAGE"), LanguageLookup.GetString("GROUP_ACTIONS"),
                        MessageButton.OK, MessageImage.Information);
                }

                UpdateCoachmarkGroupAction();
            }
        }

        /// <summary>
        /// Delete runs its checks in a different order: file validity before ownership. The method
        /// is async void, so callers cannot await it.
        /// </summary>
        private async void OnDeleteExecute()
        {
            UpdateFileSelection?.Invoke(null, null);

            if (!IsValidNoOfFiles(SelectedFilePath, nameof(AnalyticsOperationType.DELETE)) ||
                !IsValidFiles(SelectedFilePath, nameof(AnalyticsOperationType.DELETE)) ||
                !IsFileBelongsToCurrentUser(SelectedFilePath.First(), nameof(AnalyticsOperationType.DELETE)))
            {
                return;
            }

            ZenmeRexLogger.Logger.LogDebug("Total Files Selected For Delete Operation:" + SelectedFilePath.Count);
            // The confirmation text depends on the count. One path uses the singular string; for
            // example, three paths use the plural string formatted with 3. The coachmark update
            // runs after the awaited call returns, whatever it did.
            await _measurementDeletionService.DeleteSelectedMeasurements(SelectedFilePath.Count == 1 ? LanguageLookup.GetString("CONFIRM_DELETE_SELECTED_MEASUREMENT")
                : LanguageLookup.GetString("CONFIRM_DELETE_SELECTED_MEASUREMENTS", SelectedFilePath.Count), SelectedFilePath);

            UpdateCoachmarkGroupAction();
        }

        private void UpdateCoachmarkGroupActionCreateReport()
        {
            // Runs only when the "New User Onboarding" toggle check returns false and the user's
            // CoachMarkCount is below 5; for example, a count of 4 updates and a count of 5 does
            // not.
            if (!_featureToggleService.IsFeatureToBeToggled("New User Onboarding") &&
                _authProvider.CurrentUser.CoachMarkCount < 5)
            {
                // Records the group action, then the create-report action, then calls the base
                // group-action handler and finally raises the static event.
                UpdateActivityTrackerForGroupAction(_authProvider.CurrentUser.UserId);
                UpdateActivityTrackerForCreateReportAction(_authProvider.CurrentUser.UserId);
                ActivityTrackerOnGroupActionInvoke(this);
                ActivityTrackerOnCreateReport?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Applies three rules in turn, each with its own error dialog. An empty category set means
        /// the files are not in the database. More than one distinct category is rejected. A
        /// multi-file selection whose first path is Whisk is rejected.
        /// </summary>
        private bool IsValidForBatchExport(IEnumerable<MeasurementCategory> distinctValues)
        {
            if (distinctValues != null && !distinctValues.Any())
            {
                ZenmeRexLogger.Logger.LogWarning("File info not in DB");
                _messageService.Show(LanguageLookup.GetString("UNABLE_TO_PROCESS_FILE"), LanguageLookup.GetString("STR_ERROR"),
                    MessageButton.OK, MessageImage.Error);
                return false;
            }

            if (distinctValues.Count() != 1)
            {
                _messageService.Show(LanguageLookup.GetString("BATCH_EXPORT_SAME_TYPE_MSG"),
                    LanguageLookup.GetString("GROUP_ACTIONS"), MessageButton.OK, MessageImage.Error);
                return false;
            }

            // This rule uses the selection count and the first path's category, not the map. Two
            // Whisk files give one distinct category but are still rejected, while a single Whisk
            // file passes.
            if (SelectedFilePath.Count != 1 && _measurementService.GetMeasurementCategory(SelectedFilePath.First()) == MeasurementCategory.Whisk)
            {
                _messageService.Show(LanguageLookup.GetString("BATCH_EXPORT_SUPPORT_MSG"), LanguageLookup.GetString("GROUP_ACTIONS"),
                    MessageButton.OK, MessageImage.Error);
                return false;
            }

            return true;
        }

        private void ExplorerEditExecute()
        {
            // Refreshes the selection, then leaves all checks to the base OnBatchEditExecute.
            UpdateFileSelection?.Invoke(null, null);

            OnBatchEditExecute();
        }

        /// <summary>
        /// Builds the analytics event for a report. The template title is matched exactly to an
        /// event name; an unmatched title keeps a LogTrack whose Event is not set.
        /// </summary>
        private LogTrack GetLogTrack(string selectedTemplate)
        {
            var logTrack = new LogTrack();

            if (selectedTemplate == "Basic Thermal imaging")
            {
                logTrack = new LogTrack() { Event = "Create Basic Thermal Imaging Report" };
            }
            else if (selectedTemplate == "Basic Building Diagnostic")
            {
                logTrack = new LogTrack() { Event = "Create Basic Building Diagnostic Report" };
            }
            else if (selectedTemplate == BASIC_ELECTROMECHANICAL)
            {
                logTrack = new LogTrack() { Event = "Create Basic Electromechanical Report" };
            }
            else if (selectedTemplate == "Basic Acoustic")
            {
                logTrack = new LogTrack() { Event = "Create Basic Acoustic Report" };
            }
            else if (selectedTemplate == "Basic Non Thermal")
            {
                logTrack = new LogTrack() { Event = "Create Non Thermal Report" };
            }

            // Properties are merged from three MixPanel sources in this order: super-set, product,
            // then report information for the template.
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(), true);
            properties.AddRange(_mixPanelService.GetProductInformation(), true);
            properties.AddRange(_mixPanelService.GetReportInformation(selectedTemplate), true);
            logTrack.Properties = properties;

            return logTrack;
        }

        #region field
        /// <summary>
        /// Shared title used by both IsSupportedForDevExpressReports and GetLogTrack.
        /// </summary>
        private const string BASIC_ELECTROMECHANICAL = "Basic Electromechanical";

        /// <summary>
        /// Holds the template-selection dialog for one report run.
        /// </summary>
        private DevExpressReportTemplateSelectionViewModel _thermalReportTemplateSelectionViewModel;
        #endregion

        /// <summary>
        /// Assigned once in the constructor, although the field is not marked readonly.
        /// </summary>
        private IMixPanelAnalytics _analyticsService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
    }
}
