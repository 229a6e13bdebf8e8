/*
 * Base view model for the middle pane of report settings; it turns the report preview grid into
 * files and carries out toolbar requests. The view hands over its grid through InitializeGrid, and
 * until then the export steps return without writing a document. ProcessUserRequestFromToolBar
 * dispatches Save, Download, Print, Email and Delete after resetting the success flag. Failures
 * clear that flag, either in its own catch blocks or in ProcessDownloadRequest, and produced files
 * are deleted when a cancel is pending or creation failed. The save-preparation, measurement-data
 * and page-update hooks are empty virtual methods here.
 */
using Catel.Collections;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting.Native;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Services.Reports;
using ZenmeRex.Services.SoftwareUpdate;
using ZenmeRex.Utils;
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels
{
   public class ReportSettingsMiddlePaneBaseViewModel : ZenmeRexViewModelBase, IReportSettingsMiddlePaneBaseViewModel
    {
        #region Fields
        protected readonly IApplicationAuthenticationProvider _authenticationProvider;
        protected readonly IEnumMappingService _enumMappingService;
        protected readonly IMixPanelAnalytics _analyticsService;
        /// <summary>
        /// Event name written into both analytics log tracks built below.
        /// </summary>
        private const string SAVE_REPORT = "Save Report";
        protected readonly ISoftwareUpdateManager _softwareUpdateManager;
        protected readonly IMembershipService _membershipService;
        protected readonly IApplicationMessageService _appMessageService;
        protected readonly IReportService _reportService;
        private bool _needApplyChanges;
        /// <summary>
        /// Starts true and is set back to true at the start of every toolbar request. Any caught
        /// failure during export or download sets it false, which skips storing the report and
        /// leads to deletion of the produced file.
        /// </summary>
        protected bool _isReportCreateSuccess = true;
        protected IReportAccessController<IReport> _reportAccessController;
        protected string _reportId;
        protected string _templateId;
        /// <summary>
        /// Decides in ProcessReportSave whether the report is updated under _reportId or inserted
        /// under a fresh GUID.
        /// </summary>
        protected bool isExistingRecord = true;
        protected IList<string> _measurementDetailIds;
        protected readonly IMixPanelAnalyticsService _mixPanelService;
        /// <summary>
        /// Set only through InitializeGrid; while it is null, every export method in this class
        /// returns without producing a file.
        /// </summary>
        protected GridControl _grid;
        protected ObservableCollection<ThermalReportPreviewContentBaseViewModel> _viewModels = new ObservableCollection<ThermalReportPreviewContentBaseViewModel>();
        protected int _measurementsPerPage;
        protected bool _isMeasurementPageVisible;
        protected bool _isFirstPageAvailable = true;
        /// <summary>
        /// True only while ProcessUserRequestFromToolBar runs; its finally block clears the flag
        /// even when an exception escapes.
        /// </summary>
        protected bool _isPdfCreateInProcess;
        protected bool _isLastPageLoaded;
        protected int _noOfPagesToLoad = 3;
        protected ThermalReportPreviewContentBaseViewModel _focusedRow;
        protected Dictionary<string, ThermalReportPreviewContentBaseViewModel> _standardPreviewViewModel = new Dictionary<string, ThermalReportPreviewContentBaseViewModel>();
        protected int _nextIndex;
        protected int _prevIndex = -1;
        protected bool _isDataLoaded;
        protected List<AdvanceReportTagItem> _tagItems;
        protected bool _shouldShowLoading;
        protected string _progressStatus;
        protected bool _isForTestProcess;
        protected ReportType _reportType;
        #endregion
        #region constructor

        /// <summary>
        /// Every service is resolved from the default Catel service locator at construction, so the
        /// services have to be registered before this view model is created. The MixPanel analytics
        /// service is the exception: it comes from the services factory.
        /// </summary>
        public ReportSettingsMiddlePaneBaseViewModel()
        { 
            _authenticationProvider = (IApplicationAuthenticationProvider)ServiceLocator.Default.ResolveType(typeof(IApplicationAuthenticationProvider));
            _reportAccessController = (IReportAccessController<IReport>)ServiceLocator.Default.ResolveType(typeof(IReportAccessController<IReport>));
            _enumMappingService = (IEnumMappingService)ServiceLocator.Default.ResolveType(typeof(IEnumMappingService));
            _analyticsService = (IMixPanelAnalytics)ServiceLocator.Default.ResolveType(typeof(IMixPanelAnalytics));
            _softwareUpdateManager = (ISoftwareUpdateManager)ServiceLocator.Default.ResolveType(typeof(ISoftwareUpdateManager));
            _membershipService = (IMembershipService)ServiceLocator.Default.ResolveType(typeof(IMembershipService));
            _appMessageService = (IApplicationMessageService)ServiceLocator.Default.ResolveType(typeof(IApplicationMessageService));
            _reportService = (IReportService)ServiceLocator.Default.ResolveType(typeof(IReportService));
            IFcServicesFactory _fcServicesFactory = (IFcServicesFactory)Catel.IoC.ServiceLocator.Default.ResolveType(typeof(IFcServicesFactory));
            _mixPanelService = _fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
            // The view passes its grid control as the command parameter; because of the as-cast,
            // any other object leaves _grid null.
            InitializeGrid = new RelayCommand(OnInitializeGrid);
        }
        #endregion

        #region Properties
        public bool NeedApplyChanges
        {
            get { return _needApplyChanges; }
            set
            {
                _needApplyChanges = value;
                RaisePropertyChanged("NeedApplyChanges");
            }
        }
        public ICommand LoadMore { get; set; }
        public ICommand UpdatePageCommand { get; set; }
        public ICommand InitializeGrid { get; set; }

        public bool CancelPending { get; set; }

        /// <summary>
        /// Read by callers after a request to tell success from failure; setting it raises no
        /// change notification.
        /// </summary>
        public bool IsReportCreateSuccess
        {
            get { return _isReportCreateSuccess; }
            set { _isReportCreateSuccess = value; }
        }

        public string ReportSubTitle { get; set; }

        public bool ShouldShowLoading
        {
            get { return _shouldShowLoading; }
            set
            {
                _shouldShowLoading = value;
                RaisePropertyChanged("ShouldShowLoading");
            }
        }
        public string ProgressStatus
        {
            get { return _progressStatus; }
            set
            {
                _progressStatus = value;
                RaisePropertyChanged("ProgressStatus");
            }
        }

        /// <summary>
        /// Plain flag whose setter raises no change notification.
        /// </summary>
        public bool IsMeasurementPageVisible
        {
            get
            {
                return _isMeasurementPageVisible;
            }
            set
            {
                _isMeasurementPageVisible = value;
            }
        }
        /// <summary>
        /// Middle pane view model used for the Advance report generation
        /// </summary>
        public ObservableCollection<ThermalReportPreviewContentBaseViewModel> ViewModels
        {
            get { return _viewModels; }
            set
            {
                _viewModels = value;
                RaisePropertyChanged("ViewModels");

            }
        }
        public ThermalReportPreviewContentBaseViewModel AddNewPageViewModel { get; set; }

        public bool IsFirstPageAvailable
        {
            get { return _isFirstPageAvailable; }
            set
            {
                _isFirstPageAvailable = value;
                RaisePropertyChanged("IsFirstPageAvailable");
            }
        }

        public bool IsLastPageLoaded
        {
            get { return _isLastPageLoaded; }
            set
            {
                _isLastPageLoaded = value;
                RaisePropertyChanged("IsLastPageLoaded");
            }
        }
        /// <summary>
        /// Text View Model will display the selected view model content in the right side pane for Text View Model
        /// </summary>
        public ThermalReportPreviewContentBaseViewModel FocusedRow
        {
            get { return _focusedRow; }
            set
            {
                _focusedRow = value;

                RaisePropertyChanged("FocusedRow");
            }
        }

        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                _isDataLoaded = value;
                RaisePropertyChanged("IsDataLoaded");
            }
        }
        /// <summary>
        /// Advance report tags
        /// </summary>
        public virtual List<AdvanceReportTagItem> TagItems { get; set; }


        #endregion

        #region Methods

        private void OnInitializeGrid(object grid)
        {
            _grid = grid as GridControl;
        }

        private void ProcessSaveRequest(DoWorkEventArgs e, out string pdfFilePath, out string docxFilePath)
        {
            // The folder is derived from the current user's email, and FileUtils generates the PDF
            // and DOCX names in that same folder.
            string localPath = FileUtils.GetReportLocation(_authenticationProvider.CurrentUser.Email);
          
            pdfFilePath = FileUtils.GetDocumentSaveFilePath(localPath, ".pdf");
            docxFilePath = FileUtils.GetDocumentSaveFilePath(localPath, ".docx");
            // Writing the two documents is left to the virtual hook, whose body is empty in this
            // class.
            PrepareDocumentForSaveMeasurementData(pdfFilePath, e, docxFilePath);
        }

        protected void ProcessReportSave(string reportName, DoWorkEventArgs e)
        {

            //create report file path
            string pdfFilePath;
            string docxFilePath;
            ProcessSaveRequest(e, out pdfFilePath, out docxFilePath);
            //save the report
            if (!CancelPending && _isReportCreateSuccess)
            {
                // Reached only when no cancel is pending and creation succeeded; both files are
                // read back so their bytes can be stored in the record.
                byte[] pdfContent = FileUtils.ReadAllBytes(pdfFilePath);
                byte[] docxContent = FileUtils.ReadAllBytes(docxFilePath);
                // An existing record keeps _reportId and is updated; otherwise a new GUID becomes
                // the id and the report is inserted. LastModified is built from
                // DateTime.Now.Ticks, so its DateTimeKind is Unspecified. The as-cast hands null
                // to the serializer when _measurementDetailIds holds an IList that is not a
                // List<string>.
                Report newReport = new Report
                {
                    Id = isExistingRecord ? _reportId : Guid.NewGuid().ToString(),
                    FilePath = pdfFilePath,
                    Title = reportName,
                    SubTitle = ReportSubTitle,
                    LastModified = new DateTime(DateTime.Now.Ticks),
                    LastModifiedBy = _authenticationProvider.CurrentUser.Email,
                    Type = _reportType,
                    LastModifierId = _authenticationProvider.CurrentUser.UserId,
                    Content = pdfContent,
                    Details = "",
                    SyncStatus = (int)SyncDataStatus.None,
                    ObjectStatus = ObjectStatus.Active,
                    ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
                    TemplateId = _templateId,
                    MeasurementDetailIds = SerializationUtils.Serialize(_measurementDetailIds as List<string>),
                    DocxFilePath = docxFilePath,
                    DocxContent = docxContent
                };
                if (isExistingRecord)
                {
                    _reportAccessController.UpdateReport(newReport);
                }
                else
                {
                    _reportAccessController.Insert(newReport);
                }
            }

            //cleanup generated temporary file
            FileUtils.DeleteFile(pdfFilePath);
            // Both temporary files are deleted whether the save ran or was skipped, since a stored
            // report keeps their bytes in its record.
            FileUtils.DeleteFile(docxFilePath);
        }

        private void LogReportActions()
        {
            // Uses the generic log track without report details; only the Save path adds those.
            LogTrack logTrack = GetLogTrack();
            _analyticsService.LogAsync(LogTypes.REPORT, logTrack);
        }

        /// <summary>
        /// Adds the report type and name to the common properties; the Save action passes "Custom"
        /// as the type.
        /// </summary>
        private LogTrack GetReportLogTrack(string reportType, string reportName)
        {
            LogTrack trackItem = new LogTrack
            {
                Event = SAVE_REPORT
            };
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false));
            properties.AddRange(_mixPanelService.GetProductInformation());
            properties.AddRange(_mixPanelService.GetReportInformation(reportType, null, reportName));
            trackItem.Properties = properties;

            return trackItem;
        }

        private string ProcessRequest(string filePath, DoWorkEventArgs e, ReportExportOptions exportOption = ReportExportOptions.PDF)
        {

            // An empty path means a generated file in the user's report folder; otherwise the path
            // is treated as a folder and receives a timestamped file name.
            if (string.IsNullOrEmpty(filePath))
            {
                string localPath = FileUtils.GetReportLocation(_authenticationProvider.CurrentUser.Email);
              
                if (exportOption == ReportExportOptions.PDF)
                {
                    filePath = FileUtils.GetDocumentSaveFilePath(localPath, ".pdf");
                }
                else
                {
                    filePath = FileUtils.GetDocumentSaveFilePath(localPath, ".docx");
                }
            }
            else
            {
                if (exportOption == ReportExportOptions.PDF)
                {
                    // The FFF specifier drops trailing zeros, so 120 ms becomes "12" and 0 ms adds
                    // nothing after the seconds.
                    filePath = Path.Combine(filePath, "Document_" + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + ".pdf");
                }
                else
                {
                    filePath = Path.Combine(filePath, "Document_" + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + ".docx");
                }
            }

            // The returned path is where the document was requested; when no grid is set, no file
            // is created there.
            PrepareDocumentForMeasurementData(filePath, e, exportOption);
            return filePath;
        }

        private LogTrack GetLogTrack()
        {
            LogTrack trackItem = new LogTrack
            {
                Event = SAVE_REPORT
            };
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false));
            properties.AddRange(_mixPanelService.GetProductInformation());
            trackItem.Properties = properties;
            return trackItem;
        }


        /// <summary>
        /// Prepare document
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void PrepareDocumentForMeasurementData(string filePath, DoWorkEventArgs e, ReportExportOptions exportOption)
        {
            // PDF output goes through the PDF processor and any other option through the document
            // server, both working from the initialized grid.
            if (exportOption == ReportExportOptions.PDF)
            {
                if (_grid == null)
                    return;
                BulkExportService.CreatePdfProcessor(_grid, filePath);
            }
            else
            {
                if (_grid == null)
                    return;
                BulkExportService.CreateDocumentServer(_grid, filePath);
            }
        }
        /// <summary>
        /// Passes one batch of preview view models to the partial document builders. When both
        /// formats are requested, the same batch feeds the PDF and the DOCX builder, but only the
        /// DOCX builder receives isLastPage. Errors are logged, shown to the user and clear the
        /// success flag instead of propagating, so the caller has to check IsReportCreateSuccess.
        /// </summary>
        protected void ProcessDownloadRequest(List<ThermalReportPreviewContentBaseViewModel> tempviewModels, ReportExportOptions exportOption, bool downloadBoth, bool isLastPage)
        {

            try
            {
                if (downloadBoth)
                {
                    if (_grid == null)
                        return;
                    BulkExportService.CreatePartialDocument(_grid, tempviewModels);

                    if (_grid == null)
                        return;
                    BulkExportService.CreatePartialDocumentDocx(_grid, tempviewModels, isLastPage);
                }
                else if (exportOption == ReportExportOptions.PDF)
                {
                    if (_grid == null)
                        return;
                    BulkExportService.CreatePartialDocument(
                        _grid,
                        tempviewModels);
                }
                else
                {
                    if (_grid == null)
                        return;
                    BulkExportService.CreatePartialDocumentDocx(
                          _grid,
                         tempviewModels, isLastPage);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access errors get their own log text; otherwise both catch blocks behave the
                // same way.
                ZenmeRexLogger.Logger.LogException("Access to report path denied", ex);
                _appMessageService.Show(ex.Message, LanguageLookup.GetString("DOWNLOAD_ERROR"), MessageButton.OKCancel, MessageImage.Warning);
                _isReportCreateSuccess = false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Error downloading report", ex);
                _isReportCreateSuccess = false;
                _appMessageService.Show(ex.Message, LanguageLookup.GetString("DOWNLOAD_ERROR"), MessageButton.OKCancel, MessageImage.Warning);
            }
        }

        /// <summary>
        /// Unsubscribe the element from events
        /// </summary>
        protected virtual void CleaupData()
        {
            // Each preview view model is disposed before the collection is emptied, and Clear
            // raises a reset notification to bound views.
            foreach (ThermalReportPreviewContentBaseViewModel item in _viewModels)
            {
                item.Dispose();
            }
            _viewModels.Clear();
        }

        /// <summary>
        /// Disposes and empties the batch, then marks the background work as cancelled through
        /// e.Cancel, so e must not be null here.
        /// </summary>
        protected void ClearDataOnCloseAction(List<ThermalReportPreviewContentBaseViewModel> tempviewModels, DoWorkEventArgs e)
        {
            tempviewModels.ForEach(item =>
            {
                item.Dispose();
            });
            tempviewModels.Clear();
            e.Cancel = true;
        }


        /// <summary>
        /// Prepare document for saving measurement data
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void PrepareDocumentForSaveMeasurementData(string pdffilePath, DoWorkEventArgs e, string docxFilePath)
        {

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Runs one toolbar action and returns one of three things: the produced file path; an
        /// empty string for Save, Delete and unknown actions; or the exception message when an
        /// exception escapes. A path and a message share the return value, so callers tell them
        /// apart through IsReportCreateSuccess, which is false after any caught exception.
        /// </summary>
        public string ProcessUserRequestFromToolBar(string action, string data, ReportExportOptions exportOption,
            DoWorkEventArgs e = null)
        {
            string resultFilePath = string.Empty;
            try
            {
                // Reset for each request, so a failure from an earlier request does not block this
                // one.
                _isReportCreateSuccess = true;
                _isPdfCreateInProcess = true;
                switch (action)
                {
                    case "Save":
                        ProcessReportSave(data, e);
                        // The save is logged after the attempt even when it was cancelled or
                        // failed.
                        var logTrack = GetReportLogTrack("Custom", data);
                        _analyticsService.LogAsync(LogTypes.REPORT, logTrack);
                        break;
                    case "Download":
                        // Here data is the target folder, or empty to use the user's report
                        // folder.
                        resultFilePath = ProcessRequest(data, e, exportOption);

                        // A cancelled or failed download deletes the file at the returned path,
                        // but the action is still logged.
                        if (CancelPending || !_isReportCreateSuccess)
                        {
                            FileUtils.DeleteFile(resultFilePath);
                        }

                        LogReportActions();
                        break;
                    case "Print":
                        // Print always produces a PDF in the user's report folder and opens it
                        // only when creation succeeded.
                        resultFilePath = ProcessRequest("", e);

                        if (!CancelPending && _isReportCreateSuccess)
                        {
                            ProcessLaunchHelper.StartConfirmed(resultFilePath);
                        }
                        else
                        {
                            FileUtils.DeleteFile(resultFilePath);
                        }
                        LogReportActions();
                        break;
                    case "Email":
                        // Email writes its file in the chosen format to the app temp folder and
                        // deletes it once the mail composer has been called, or at once if
                        // composing was skipped.
                        resultFilePath = FileUtils.GetAppTempPath();

                        resultFilePath = Path.Combine(resultFilePath, "Document_" + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + (exportOption == ReportExportOptions.PDF ? ".pdf" : ".docx"));

                        PrepareDocumentForMeasurementData(resultFilePath, e, exportOption);
                        if (!CancelPending && _isReportCreateSuccess)
                        {
                            LocalExportService.ComposeEmail(_authenticationProvider, resultFilePath);
                        }
                        FileUtils.DeleteFile(resultFilePath);

                        LogReportActions();

                        break;
                    case "Delete":
                        // Delete only disposes and clears the preview view models; nothing is
                        // removed from storage here.
                        CleaupData();
                        break;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                ZenmeRexLogger.Logger.LogException("Access to report path denied", ex);
                _isReportCreateSuccess = false;
                return ex.Message;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(ex.Message, ex);
                _isReportCreateSuccess = false;
                return ex.Message;
            }
            finally
            {
                _isPdfCreateInProcess = false;
            }
            return resultFilePath;
        }
        /// <summary>
        /// Load more pages
        /// </summary>
        public virtual void UpdateCurrentViewModel(string page, bool isCheck = true)
        {

        }
        /// <summary>
        /// Set measurement data if reference number changed
        /// </summary>
        public virtual void PrepareMeasurementData(DoWorkEventArgs e = null)
        {

        }

        /// <summary>
        /// Sets both bindable progress values at once; each setter raises its own change
        /// notification.
        /// </summary>
        public void ShowProgresss(bool inProgress, string staus)
        {
            ShouldShowLoading = inProgress;
            ProgressStatus = staus;
        }

        #endregion
    }
}
