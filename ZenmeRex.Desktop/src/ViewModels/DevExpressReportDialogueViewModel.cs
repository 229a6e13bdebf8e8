/*
 * Backs a report preview dialog. It holds a DevExpress XtraReport taken from an IDevExpressReport
 * and rebuilds it when the data selection, an editing field, the cover page, the table of contents
 * or the operating conditions change. It saves the result as a report or a template through the
 * report service. One flag, _hasPendingChanges, is set by edits and refreshes and cleared after a
 * save runs; it decides whether closing asks to save. Printing-system events switch the wait
 * indicator and CanClose on the UI thread, so a close is refused while pages build or print.
 * OnClosed undoes the constructor's subscriptions and disposes the helpers it created.
 */
#nullable disable
namespace ZenmeRex.Desktop.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using Catel.Collections;
    using Catel.IoC;
    using Catel.MVVM;
    using Catel.Services;
    using DevExpress.Xpf.Printing;
    using DevExpress.XtraPrinting.Drawing;
    using DevExpress.XtraReports.UI;
    using ZenmeRex.Base.Default;
    using ZenmeRex.Desktop.Services;
    using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
    using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
    using ZenmeRex.Language;
    using ZenmeRex.Logger;
    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.Analytics.Default;
    using ZenmeRex.ModelEntities.ReportGeneration;
    using ZenmeRex.Services;
    using ZenmeRex.Services.Analytics;
    using ZenmeRex.Services.DevExpressReports.Interface;
    using ZenmeRex.Services.Factory.Interface;
    using ZenmeRex.Services.Messages;
    using ZenmeRex.Services.MixPanelAnalytics;
    using ZenmeRex.Utils;
    using ZenmeRex.Utils.Interface;

    public partial class DevExpressReportDialogueViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// Created in the constructor for the same report wrapper. Its change event triggers
        /// RefreshReport, and OnClosed unsubscribes, disposes and nulls it.
        /// </summary>
        private IReportDataSelectionViewModel _reportDataSelectionViewModelInstance;
        private IDevExpressReportEditingHandler _reportEditingHandler;
        private IDevExpressReportService _devExpressReportService;
        /// <summary>
        /// The report shown in the preview. RefreshReport replaces it through the Report setter so
        /// the view is notified.
        /// </summary>
        private XtraReport _report;
        /// <summary>
        /// Control named TABLE_OF_CONTENTS, looked up once in the constructor. When it is null,
        /// IsTableOfContentsChecked returns null and its setter does nothing.
        /// </summary>
        private XRControl _tableOfContents;
        private IDevExpressReport _devExpressReport;
        private IUIVisualizerService _uiVisualizerService;
        /// <summary>
        /// Starts true for a report with no Id, which has never been saved. Every edit and refresh
        /// sets it, and it is cleared only after a save call has run; OnCloseReport prompts to save
        /// while it is true.
        /// </summary>
        private bool _hasPendingChanges;
        private IApplicationMessageService _messageService;
        /// <summary>
        /// Set once a close is going ahead. From then on RefreshReport returns at once, so late
        /// change events do not rebuild the report while it is being torn down.
        /// </summary>
        private bool _isClosing;
        private bool _closeEditingFields;
        private bool _isWaitIndicatorVisible;
        private string _waitIndicatorText;
        /// <summary>
        /// False from BeforeBuildPages/StartPrint until AfterBuildPages/EndPrint. While it is
        /// false, OnCloseReport cancels any close request.
        /// </summary>
        private bool _canClose = true;
        /// <summary>
        /// Remembered and restored around RefreshReport so the viewer returns to the same page
        /// after a rebuild.
        /// </summary>
        private int _currentPageNumber = 1;
        protected readonly IMixPanelAnalytics _analyticsService;
        protected readonly IMixPanelAnalyticsService _mixPanelService;
        private readonly IFcServicesFactory _fcServicesFactory;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Analytics event names. GetLogTrack picks the first when the report has no Id and the
        /// second when it already has one.
        /// </summary>
        private const string SAVE_REPORT = "Save Report";
        private const string SAVE_EXISTING_REPORT = "Save Existing Report";

        private bool _isTableOfContentsAvailable;

        /// <summary>
        /// Builds the helpers for the given report wrapper and subscribes to their change events
        /// and to the report's printing-system events. It leaves the wait cursor on until the first
        /// page build ends.
        /// </summary>
        public DevExpressReportDialogueViewModel(IDevExpressReport devExReport)
            : base(null)
        {
            // register the editors
            EditingFieldExtensions.Instance.RegisterEditorInfo("AssetInspectionStatusEditor", "Custom", "Asset Inspection Status Editor");
            EditingFieldExtensions.Instance.RegisterEditorInfo("AssetTypeEditor", "Custom", "Asset Type Editior");
            EditingFieldExtensions.Instance.RegisterEditorInfo("ActionPrioritySeverityEditor", "Custom", "Action Priority Severity Editor");
            EditingFieldExtensions.Instance.RegisterEditorInfo("ActionPriorityDefaultEditor", "Custom", "Action Priority Default Editor");
            EditingFieldExtensions.Instance.RegisterEditorInfo("ActionRequiredEditor", "Custom", "Asset Required Editor");
            EditingFieldExtensions.Instance.RegisterEditorInfo("OperatingFrequencyPDQEditor", "Custom", "Operating Frequency PDQ Editor");
            EditingFieldExtensions.Instance.RegisterEditorInfo("SeverityEditor", "Custom", "Severity Editor");
            EditingFieldExtensions.Instance.RegisterEditorInfo("ComponentTypeEditor", "Custom", "Component Type Editor");

            // Services come from the Catel service locator or the services factory. The view-model
            // creator comes from the factory service provider and builds the data selection view
            // model and the editing handler.
            _analyticsService = this.ServiceLocator.ResolveType<IMixPanelAnalytics>();
            _fcServicesFactory = this.ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = _fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _devExpressReportService = this.ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IDevExpressReportService>();
            IDevExpressReportsViewModelCreator viewModelCreator = DevExpress.Data.Utils.ServiceProviderExtensions.GetService<IDevExpressReportsViewModelCreator>(this.ServiceLocator.ResolveType<IViewModelCreatorFactory>());

            _reportDataSelectionViewModelInstance = viewModelCreator.CreateReportDataSelectionViewModel(devExReport);
            _reportDataSelectionViewModelInstance.ReportDataSelectionChangedEvent += new ReportDataSelectionChanged(OnReportDataSelectionChanged);

            // Only this wrapper can rebuild the report (RefreshReport) and carries the Id, Name
            // and report settings used by saving and analytics.
            _devExpressReport = devExReport;

            _report = devExReport.Report;
            
            _reportEditingHandler = viewModelCreator.CreateDevExpressReportEditingHandler(_report);
            _reportEditingHandler.EditingFieldChangedEvent += OnEditingFieldChanged;
            SaveReport = new RelayCommand(OnSaveReport);
            CloseReport = new RelayCommand(OnCloseReport);
            ShowOperatingConditions = new RelayCommand(OnShowOperatingConditions);
            ShowOrHideCoverPage = new RelayCommand(OnShowOrHideCoverPage);
            SaveAsReport = new RelayCommand(OnSaveAsReport);
            SaveAsTemplate = new RelayCommand(OnSaveAsTemplate);
            DocumentPreviewClicked = new RelayCommand(OnDocumentPreviewClicked);
            // A null or empty Id means the report was never saved, so it starts dirty and closing
            // asks whether to save.
            _hasPendingChanges = string.IsNullOrEmpty(devExReport.Id);

            _uiVisualizerService = this.ServiceLocator.ResolveType<IUIVisualizerService>();

            // These four subscriptions are on the initial report's printing system and are removed
            // in OnClosed.
            _report.PrintingSystem.BeforeBuildPages += PrintingSystem_BeforeBuildPages;
            _report.PrintingSystem.AfterBuildPages += PrintingSystem_AfterBuildPages;
            _report.PrintingSystem.StartPrint += PrintingSystem_StartPrint;
            _report.PrintingSystem.EndPrint += PrintingSystem_EndPrint;

            _tableOfContents = Report.FindControl("TABLE_OF_CONTENTS", true);

            if (_tableOfContents != null)
            {
                // Lets the view offer the table-of-contents toggle only when the report has that
                // control.
                IsTableContentsAvailable = true;
            }

            _messageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
            // Cleared by the AfterBuildPages or EndPrint handler once the preview has been built.
            _messageService.SetCursor(Cursors.Wait);
        }

        private void OnReportDataSelectionChanged()
        {

            RefreshReport();

        }

        /// <summary>
        /// Every editing change makes the report dirty, but the preview is rebuilt only when the
        /// handler says a refresh is required.
        /// </summary>
        private void OnEditingFieldChanged(bool isRefreshRequired)
        {
            _hasPendingChanges = true;
            if (isRefreshRequired)
            {
                RefreshReport();
            }
        }

        /// <summary>
        /// Does nothing once a close is under way. Otherwise it saves the current page, shows the
        /// wait cursor and marks the report dirty. It copies preview settings into the report so
        /// the rebuild keeps them, then rebuilds through the wrapper and assigns Report to notify
        /// the view. For example, a user on page 5 is put back on page 5 once the queued action
        /// runs.
        /// </summary>
        private void RefreshReport()
        {
            if (!_isClosing)
            {
                var currentPageNumber = this.CurrentPageNumber;
                _messageService.SetCursor(Cursors.Wait);
                _hasPendingChanges = true;
                UpdateReportSettings();
                Report = _devExpressReport.RefreshReport();
                // Queued on the UI thread instead of run inline, so the page is set back and the
                // cursor cleared after the Report change has been raised.
                _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
                {
                    this.CurrentPageNumber = currentPageNumber;
                    _messageService.SetCursor(null);
                });
            }
        }

        /// <summary>
        /// The argument is expected to be the window's CancelEventArgs; setting Cancel keeps the
        /// dialog open. A close is refused while pages build or print. With pending changes the
        /// user picks Yes, No or Cancel: Yes saves and closes only if the save cleared the dirty
        /// flag, No lets the close go ahead, and Cancel stays open.
        /// </summary>
        private void OnCloseReport(object obj)
        {
            CancelEventArgs e = obj as CancelEventArgs;
            if (!CanClose)
            {
                e.Cancel = true;
                return;
            }

            // Tells the view to close its editing fields before the dialog goes away or the save
            // prompt appears.
            CloseEditingFields = true;
            if (_hasPendingChanges)
            {
                // Result blocks here until the user answers the dialog.
                MessageResult result = _messageService.ShowCloseDialog(LanguageLookup.GetString("DO_YOU_WANT_TO_SAVE_CHANGES"), LanguageLookup.GetString("SAVE_CHANGES"), MessageButton.YesNoCancel, MessageImage.Warning).Result;
                if (result == MessageResult.Yes)
                {
                    OnSaveReport(null);
                    // For a never-saved report, dismissing the name dialog leaves
                    // _hasPendingChanges true, so the close is cancelled and the report stays
                    // open.
                    if (_hasPendingChanges)
                    {
                        e.Cancel = true;
                        return;
                    }

                    _hasPendingChanges = false;
                    _isClosing = true;
                }
                else if (result == MessageResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                _isClosing = true;
            }
        }

        /// <summary>
        /// Flips the wrapper's cover-page flag and rebuilds, so the preview shows or hides the
        /// cover page at once.
        /// </summary>
        private void OnShowOrHideCoverPage(object obj)
        {
            _devExpressReport.CoverPage = !_devExpressReport.CoverPage;
            RefreshReport();
        }

        /// <summary>
        /// The dialog works on a clone of the current unit system, so backing out leaves the
        /// report's settings untouched. Only when the user applies is the chosen unit system stored
        /// on the wrapper and the report rebuilt. The dialog view model is disposed after the
        /// dialog returns.
        /// </summary>
        private void OnShowOperatingConditions(object obj)
        {
            var leakqUnitSystem = _devExpressReport.LeakqUnitSystem;

            var cleanObjClone = leakqUnitSystem.Clone() as ModelEntities.DevExpressReports.LeakQ.UnitSystem;

            var vm = new LeakqOperatingConditionsViewModel(new ZenmeRex.Services.DevExpressReports.LeakQ.LeakqCalculationManger().GetAllUnitSystems(cleanObjClone), leakqUnitSystem.UnitSystemType); ;
            _uiVisualizerService.ShowDialog(vm);

            if (vm.IsApplied)
            {
                _devExpressReport.LeakqUnitSystem = vm.SelectedUnitSystem;
                RefreshReport();
            }

            vm.Dispose();
        }

        /// <summary>
        /// Clearing the Id makes InitiateReportSaveOrSaveAs treat the report as new, show the name
        /// dialog in Save As mode and write a new report. The Id stays cleared even if that dialog
        /// is dismissed, so a later Save will also ask for a name.
        /// </summary>
        private void OnSaveAsReport(object obj)
        {
            _devExpressReport.Id = null;
            ZenmeRexLogger.Logger.LogDebug($"DevExpressReport: OnSaveAsReport :: Report Type is {_devExpressReport.ReportType}");
            _devExpressReport.Name = string.Empty;
            InitiateReportSaveOrSaveAs(false);
        }

        /// <summary>
        /// Syncs preview settings, asks for a template name, and saves only when the dialog
        /// confirms. It does not change _hasPendingChanges, so the report itself still counts as
        /// unsaved.
        /// </summary>
        private void OnSaveAsTemplate(object obj)
        {
            UpdateReportSettings();
            var viewModel = new ThermalReportPreviewSaveViewModel(SaveReportTemplateOptions.SAVE_TEMPLATE);
            _uiVisualizerService.ShowDialog(viewModel);

            if (viewModel.SaveReport)
            {
                SaveTemplateWithProgress(viewModel.ReportName);
            }
        }

        /// <summary>
        /// Shows the wait indicator with saving text around the service's save call and hides it
        /// when the call returns.
        /// </summary>
        private void SaveReportWithProgress()
        {
            WaitIndicatorText = LanguageLookup.GetString("SAVING_REPORT");
            IsWaitIndicatorVisible = true;
            _devExpressReportService.SaveReport(_devExpressReport);
            IsWaitIndicatorVisible = false;
        }

        private void SaveTemplateWithProgress(string reportName)
        {
            WaitIndicatorText = LanguageLookup.GetString("SAVING_TEMPLATE");
            IsWaitIndicatorVisible = true;
            _devExpressReportService.SaveAsTemplate(_devExpressReport, reportName);
            IsWaitIndicatorVisible = false;
        }

        private void OnSaveReport(object obj)
        {
            ZenmeRexLogger.Logger.LogDebug($"DevExpressReport: OnSaveReport :: Report Type is {_devExpressReport.ReportType}");
            InitiateReportSaveOrSaveAs(true);
        }

        /// <summary>
        /// Both Save and Save As end here after preview settings are copied into the report. A
        /// report with no Id gets a name dialog prefilled with the current name, and is saved and
        /// marked clean only if the dialog confirms. A report with an Id is saved directly under
        /// its current name and marked clean.
        /// </summary>
        private void InitiateReportSaveOrSaveAs(bool isReportSave)
        {
            UpdateReportSettings();

            if (string.IsNullOrEmpty(_devExpressReport.Id))
            {
                SaveReportTemplateOptions saveReportTemplateOption;
                if (isReportSave)
                {
                    saveReportTemplateOption = SaveReportTemplateOptions.SAVE_REPORT;
                }
                else
                {
                    saveReportTemplateOption = SaveReportTemplateOptions.SAVE_AS_REPORT;
                }
                var viewModel = new ThermalReportPreviewSaveViewModel(saveReportTemplateOption);
                viewModel.ReportName = ReportName;
                _uiVisualizerService.ShowDialog(viewModel);
                // Runs before the confirmation check, so an analytics event is sent with the
                // dialog's name even when the user dismisses the dialog. The Id is still empty
                // here, so the event is "Save Report".
                SaveAction(viewModel.ReportName);

                if (viewModel.SaveReport)
                {
                    ReportName = viewModel.ReportName;
                    SaveReportWithProgress();
                    _hasPendingChanges = false;
                }
            }
            else
            {
                SaveReportWithProgress();
                _hasPendingChanges = false;
                // Logged after the save with the Id set, so GetLogTrack picks "Save Existing
                // Report" and adds the report's creation time.
                SaveAction(ReportName);
            }
        }

        private void SaveAction(string report)
        {
            LogTrack logtrack = GetLogTrack(_devExpressReport.ReportType, report);
            _analyticsService.LogAsync(LogTypes.Event, logtrack);
        }

        /// <summary>
        /// Maps the report type to a topic string; types not listed leave the topic empty. The
        /// event name and creation time depend on whether the wrapper has an Id. The properties are
        /// merged from the MixPanel service's superset, report and product information.
        /// </summary>
        private LogTrack GetLogTrack(ReportType reporttype, string reportName)
        {
            string topic = "";

            if (reporttype == ReportType.DevExpress_BASIC_INSULATION)
            {
                topic = "Basic Insulation Report";
            }
            else if (reporttype == ReportType.DevExpress_BASIC_NON_THERMAL)
            {
                topic = "Basic Non Thermal";
            }
            else if (reporttype == ReportType.DevExpress_BASIC_BUILDING_DIAGNOSTIC)
            {
                topic = "Basic Building Diagnostic";
            }
            else if (reporttype == ReportType.THERMAL_IMAGING)
            {
                topic = "Basic Thermal imaging";
            }
            else if (reporttype == ReportType.DevExpress_BASIC_ELECTROMECHANICAL)
            {
                topic = "Basic Electromechanical";
            }
            else if (reporttype == ReportType.DevExpress_BASIC_ACOUSTIC)
            {
                topic = "Basic Acoustic";
            }
            // This first instance is replaced in both branches below.
            LogTrack logTrackObject = new LogTrack();
            DateTime? creationTime = null;
            if (string.IsNullOrEmpty(_devExpressReport.Id))
            {
                logTrackObject = new LogTrack()
                {
                    Event = SAVE_REPORT
                };
            }
            else
            {
                logTrackObject = new LogTrack()
                {
                    Event = SAVE_EXISTING_REPORT
                };
                // Only an existing report has a creation time; for a new one it stays null.
                creationTime = _devExpressReport.CreationTime;
            }
            Dictionary<string, object> props = new Dictionary<string, object>();
            props.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            props.AddRange(_mixPanelService.GetReportInformation(topic, creationTime, reportName), true);
            props.AddRange(_mixPanelService.GetProductInformation(), true);
            logTrackObject.Properties = props;

            return logTrackObject;
        }

        /// <summary>
        /// The preview can change the watermark, margins and paper size on the printing system.
        /// Copying them back into the report definition keeps them through a rebuild and stores
        /// them with a save. It is called before every refresh, save and template save.
        /// </summary>
        private void UpdateReportSettings()
        {
            _report.Watermark.CopyFrom(_report.PrintingSystem.Watermark);
            _report.Margins = _report.PrintingSystem.PageSettings.Margins;
            _report.PaperKind = _report.PrintingSystem.PageSettings.PaperKind;
        }

        #region Report Progress API
        /// <summary>
        /// Each printing-system handler queues its UI changes on the UI thread. This one and
        /// EndPrint undo what BeforeBuildPages and StartPrint set: they hide the indicator, clear
        /// the cursor and allow closing again. Raising CurrentPageNumber makes the viewer re-read
        /// the page once pages exist.
        /// </summary>
        private void PrintingSystem_AfterBuildPages(object? sender, EventArgs e)
        {
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                IsWaitIndicatorVisible = false;
                _messageService.SetCursor(null);
                RaisePropertyChanged(nameof(CurrentPageNumber));
                CanClose = true;
            });
        }

        /// <summary>
        /// Blocks closing and shows the refresh text while the preview's pages are built.
        /// </summary>
        private void PrintingSystem_BeforeBuildPages(object? sender, EventArgs e)
        {
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                WaitIndicatorText = LanguageLookup.GetString("REFRESHING_REPORT_PREVIEW");
                IsWaitIndicatorVisible = true;
                CanClose = false;
            });
        }

        private void PrintingSystem_EndPrint(object? sender, EventArgs e)
        {
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                IsWaitIndicatorVisible = false;
                _messageService.SetCursor(null);
                RaisePropertyChanged(nameof(CurrentPageNumber));
                CanClose = true;
            });
        }

        /// <summary>
        /// Same as the build handler, but with text for preparing the document during printing.
        /// </summary>
        private void PrintingSystem_StartPrint(object? sender, DevExpress.XtraPrinting.PrintDocumentEventArgs e)
        {
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                WaitIndicatorText = LanguageLookup.GetString("PREPARING_REPORT_DOCUMENT");
                IsWaitIndicatorVisible = true;
                CanClose = false;
            });
        }
        #endregion

        /// <summary>
        /// The setter always raises the change, even for the same value, so the page restore after
        /// a refresh always reaches the view.
        /// </summary>
        public int CurrentPageNumber
        {
            get { return _currentPageNumber; }
            set
            {
                _currentPageNumber = value;
                RaisePropertyChanged(nameof(CurrentPageNumber));
            }
        }

        /// <summary>
        /// Returns null when the report has no table of contents. The setter ignores the incoming
        /// value and flips the control's visibility, so each write is one toggle. It then rebuilds
        /// the report and raises the change.
        /// </summary>
        public bool? IsTableOfContentsChecked
        {
            get
            {
                return _tableOfContents?.Visible;
            }
            set
            {
                if (_tableOfContents != null)
                {
                    _tableOfContents.Visible = !_tableOfContents.Visible;
                    RefreshReport();
                    RaisePropertyChanged(nameof(IsTableOfContentsChecked));
                }
            }
        }

        /// <summary>
        /// Set to true in the constructor when the TABLE_OF_CONTENTS control exists; nothing shown
        /// here sets it back to false.
        /// </summary>
        public bool IsTableContentsAvailable
        {
            get
            {
                return _isTableOfContentsAvailable;
            }
            set
            {
                _isTableOfContentsAvailable = value;
                RaisePropertyChanged(nameof(IsTableContentsAvailable));
            }
        }

        public bool IsWaitIndicatorVisible
        {
            get { return _isWaitIndicatorVisible; }
            set
            {
                _isWaitIndicatorVisible = value;
                RaisePropertyChanged(nameof(IsWaitIndicatorVisible));
            }
        }

        public string WaitIndicatorText
        {
            get { return _waitIndicatorText; }
            set
            {
                _waitIndicatorText = value;
                RaisePropertyChanged(nameof(WaitIndicatorText));
            }
        }

        public IReportDataSelectionViewModel ReportDataSelectionViewModelInstance
        {
            get
            {
                return _reportDataSelectionViewModelInstance;
            }
            set
            {
                _reportDataSelectionViewModelInstance = value;
                RaisePropertyChanged(nameof(ReportDataSelectionViewModelInstance));
            }
        }

        /// <summary>
        /// Bound state that blocks closing. The printing-system handlers set it, and OnCloseReport
        /// reads it.
        /// </summary>
        public bool CanClose
        {
            get { return _canClose; }
            set
            {
                _canClose = value;
                RaisePropertyChanged(nameof(CanClose));
            }
        }

        /// <summary>
        /// Assigned by RefreshReport with the rebuilt report; the change notification lets the view
        /// show the new one.
        /// </summary>
        public XtraReport Report
        {
            get { return _report; }
            set
            {
                _report = value;
                RaisePropertyChanged(nameof(Report));
            }
        }

        /// <summary>
        /// Reads and writes the wrapper's Name directly, so the name dialog's result goes straight
        /// onto the report being saved.
        /// </summary>
        public string ReportName
        {
            get
            {
                return _devExpressReport.Name;
            }
            set
            {
                _devExpressReport.Name = value;
                RaisePropertyChanged(nameof(ReportName));
            }
        }

        /// <summary>
        /// A click on the document goes back into editing: the close request is cleared, so the
        /// next one (on save or close) reaches the preview as a change again.
        /// </summary>
        private void OnDocumentPreviewClicked(object obj)
        {
            CloseEditingFields = false;
        }

        /// <summary>
        /// Set to true when a close is attempted and to false when the document is clicked. Only
        /// the raised change passes this state to the view.
        /// </summary>
        public bool CloseEditingFields
        {
            get { return _closeEditingFields; }
            set
            {
                _closeEditingFields = value;
                RaisePropertyChanged(nameof(CloseEditingFields));
            }
        }

        /// <summary>
        /// Read-only flags that let the view show controls meant for acoustic or insulation reports
        /// only.
        /// </summary>
        public bool IsAcousticReport => _devExpressReport.ReportType == ReportType.DevExpress_BASIC_ACOUSTIC;
        public bool IsInsulationReport => _devExpressReport.ReportType == ReportType.DevExpress_BASIC_INSULATION;

        #region Commands

        public ICommand ShowOperatingConditions { get; }
        public ICommand DocumentPreviewClicked { get; }
        public ICommand ShowOrHideCoverPage { get; }
        public ICommand SaveAsReport { get; }
        public ICommand SaveAsTemplate { get; }
        public ICommand SaveReport { get; }
        public ICommand CloseReport { get; }
        #endregion //Commands

        /// <summary>
        /// Unsubscribes from and disposes the helpers the constructor created, then disposes the
        /// report wrapper. It detaches the printing-system handlers before nulling _report, because
        /// they reference this view model. Finally it closes the view model and lets the base class
        /// finish.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            
            if (_reportEditingHandler != null)
            {
                _reportEditingHandler.EditingFieldChangedEvent -= OnEditingFieldChanged;
                _reportEditingHandler.Dispose();
                _reportEditingHandler = null;
            }


            _devExpressReport?.Dispose();

            if (_reportDataSelectionViewModelInstance != null)
            {
                _reportDataSelectionViewModelInstance.ReportDataSelectionChangedEvent -= OnReportDataSelectionChanged;
                _reportDataSelectionViewModelInstance.Dispose();
                _reportDataSelectionViewModelInstance = null;
            }

            if (_report != null)
            {
                _report.PrintingSystem.BeforeBuildPages -= PrintingSystem_BeforeBuildPages;
                _report.PrintingSystem.AfterBuildPages -= PrintingSystem_AfterBuildPages;
                _report.PrintingSystem.StartPrint -= PrintingSystem_StartPrint;
                _report.PrintingSystem.EndPrint -= PrintingSystem_EndPrint;
                _report = null;
            }

            CloseViewModel(true);
            base.OnClosed(result);
        }
    }
}
