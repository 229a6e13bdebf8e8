/*
 * Presents the user's archived reports as a bindable collection and lets the view search, delete,
 * download or email them. The constructor creates four commands, resolves the message,
 * report-access and dialog services from the service locator, and then starts an asynchronous
 * load. When that load finishes, it replaces ReportsCollection and recomputes IsAnyReports.
 * Download and email fetch the full report by Id before writing its stored bytes to disk; the
 * listed item supplies only its Title and Id. Search only builds a filter string in
 * SearchExpression, and delete asks for confirmation before changing the report's status and
 * dropping it from the local collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    public class ArchivedReportsSubTabViewModel : ZenmeRexCatelViewModelBase, IArchivedReportsSubTabViewModel, IDisposable
    {
        #region fields

        /// <summary>
        /// Format template for SearchExpression. The search text fills {0} with single quotes
        /// doubled, so "O'Brien" becomes Contains([Title], 'O''Brien').
        /// </summary>
        private const string SearchRegex = "Contains([Title], '{0}')";

        /// <summary>
        /// Backing field for IsAnyReports. It is recomputed after every load and every deletion.
        /// </summary>
        private bool _isAnyReports;

        private IReportAccessController<IReport> _dataController;

        private Catel.Services.IUIVisualizerService _uiVisualizationService;

        /// <summary>
        /// LoadReports replaces this whole collection through the ReportsCollection setter, while
        /// OnDeleteReport removes items from it in place. Dispose sets it to null.
        /// </summary>
        private ObservableCollection<IReport> _reportsCollection;

        private IApplicationMessageService _messageService;

        private string _searchExpression;

        private string _searchText;

        #endregion fields

        #region methods

        /// <summary>
        /// Awaits the archived reports from the data controller. A null result is turned into an
        /// empty list, so the collection is never null after loading and IsAnyReports becomes
        /// false. The constructor returns before the fetch completes, so ReportsCollection stays
        /// null until then.
        /// </summary>
        private async void LoadReports()
        {
            IEnumerable<IReport> reports = await _dataController.GetArchivedUserReports();
            if (reports == null)
            {
                reports = new List<IReport>();
            }

            ReportsCollection = new ObservableCollection<IReport>(reports);
            // Reads the field that the ReportsCollection setter has just assigned.
            IsAnyReports = _reportsCollection.Any();
        }

        /// <summary>
        /// Writes the report's PDF bytes to a temporary file and passes that path to
        /// LocalExportService, which composes an email. Arguments that are not an IReport are
        /// ignored. Any exception during the fetch, the write or the compose step is caught and
        /// shown as a localized failure message.
        /// </summary>
        private async void OnEmailReport(object obj)
        {
            IApplicationAuthenticationProvider authProvider = this.ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            if (obj is IReport report)
            {
                FileUtilInstance fileUtils = FileUtilInstance.Instance;
                // A new GUID folder is used on each call, so two reports with the same title do
                // not overwrite each other. For example, the title "Plant A" gives
                // <temp>/<guid>/Plant A.pdf.
                string filePath = fileUtils.Combine(FileUtils.GetAppTempPath(), Guid.NewGuid().ToString(), report.Title + ".pdf");
                try
                {
                    // The full report is fetched by Id to get its Content bytes.
                    IReport fetchedReport = await _dataController.GetPerticular(report.Id);
                    // Creates the GUID folder first, because File.Create throws
                    // DirectoryNotFoundException when the folder does not exist.
                    fileUtils.CreateDirectory(fileUtils.GetDirectoryName(filePath));
                    FileStream fs = File.Create(filePath, fetchedReport.Content.Length);
                    fs.Write(fetchedReport.Content, 0, fetchedReport.Content.Length);
                    fs.Close();
                    LocalExportService exportService = new LocalExportService(new List<string> { filePath });
                    exportService.ComposeEmail(authProvider);
                }
                catch (Exception)
                {
                    await _messageService.Show(LanguageLookup.GetString("EMAIL_REPORT_FAILED"), LanguageLookup.GetString("EMAIL_REPORT"));
                }
            }
        }

        /// <summary>
        /// Shows a please-wait indicator, then a modal dialog where the user picks a destination
        /// and a format. If the user confirms (IsProcessDownload), the full report is fetched and
        /// either its PDF Content or its DocxContent is written to the chosen path. A message with
        /// that path follows. An access denial is logged and reported with the destination path,
        /// and any other exception shows a generic failure message.
        /// </summary>
        private async void OnDownloadReport(object obj)
        {
            _messageService.ShowPleaseWaitHelper(LanguageLookup.GetString("DOWNLOADING_REPORT"));
            IReport report = obj as IReport;
            ThermalReportPreviewDownloadViewModel reportDownloadViewModel = new ThermalReportPreviewDownloadViewModel(report.Title);
            // ShowDialog returns only after the dialog closes, so the properties read below hold
            // the user's choice.
            _uiVisualizationService.ShowDialog(reportDownloadViewModel);

            if (reportDownloadViewModel.IsProcessDownload)
            {
                string filePath = reportDownloadViewModel.FilePath;

                try
                {
                    IReport fetchedReport = await _dataController.GetPerticular(report.Id);
                    // Only PDF uses Content; every other selected format writes DocxContent.
                    if (reportDownloadViewModel.SelectedFileFormat == ReportExportOptions.PDF)
                    {
                        // File.Create overwrites an existing file at this path; the buffer size
                        // equals the content length.
                        using (FileStream fs = File.Create(filePath, fetchedReport.Content.Length))
                        {
                            fs.Write(fetchedReport.Content, 0, fetchedReport.Content.Length);
                        }
                    }
                    else
                    {
                        // A report stored without Word content cannot be written as DOCX. The user
                        // is told, and no file is created.
                        if (fetchedReport.DocxContent == null)
                        {
                            await _messageService.Show(LanguageLookup.GetString("ERROR_DOWNLOAD_DOCX"), LanguageLookup.GetString("DOWNLOAD_REPORT"), MessageButton.OK, MessageImage.None);
                            // This early return skips the end of the method, so the wait
                            // indicator is hidden here first.
                            _messageService.HidePleaseWaitHelper();
                            return;
                        }

                        using (FileStream fs = File.Create(filePath, fetchedReport.DocxContent.Length))
                        {
                            fs.Write(fetchedReport.DocxContent, 0, fetchedReport.DocxContent.Length);
                        }
                    }

                    string message = string.Format("{0} {1}", LanguageLookup.GetString("REPORT_DOWNLOADED_AT"), filePath);
                    await _messageService.ShowInformation(message, LanguageLookup.GetString("DOWNLOAD_REPORT"));
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    // The exception is logged first. The warning text is then formatted with the
                    // destination path the user chose.
                    ZenmeRexLogger.Logger.LogException("Access to report path denied", unauthorizedAccessException);
                    string failedMessage = LanguageLookup.GetString("ACCESS_ERROR_DOWNLOAD_REPORT", reportDownloadViewModel.DestinationPath);
                    await _messageService.Show(failedMessage, LanguageLookup.GetString("DOWNLOAD_ERROR"), MessageButton.OK, MessageImage.Warning);
                }
                catch (Exception)
                {
                    await _messageService.Show(LanguageLookup.GetString("DOWNLOAD_FAILED"), LanguageLookup.GetString("DOWNLOAD_REPORT"), MessageButton.OK, MessageImage.None);
                }
            }

            // This line is reached after a cancelled dialog as well as after a success or a caught
            // failure.
            _messageService.HidePleaseWaitHelper();
        }

        /// <summary>
        /// Asks a Yes/No question that includes the report title, and reads the answer
        /// synchronously through Result. On Yes, the data controller updates the report's status,
        /// the item is removed from the visible collection, and IsAnyReports is recomputed. When
        /// the last report is removed, IsAnyReports becomes false.
        /// </summary>
        private void OnDeleteReport(object obj)
        {
            IReport report = obj as IReport;
            MessageResult deleteApproval = _messageService.Show(string.Format(LanguageLookup.GetString("REPORT_DELETE_CONFIRMATION_MESSAGE", report.Title)),
                LanguageLookup.GetString("DELETE_REPORT"), MessageButton.YesNo, MessageImage.None).Result;
            if (deleteApproval == MessageResult.Yes)
            {
                // Only the report object is passed; the data controller decides which status it
                // receives.
                _dataController.UpdateObjectStatus(report);
                _reportsCollection.Remove(report);
                IsAnyReports = _reportsCollection.Any();
            }
        }

        /// <summary>
        /// Turns SearchText into a criteria string. Null or empty text clears SearchExpression.
        /// Single quotes are doubled so that a quote in the text stays inside the string literal.
        /// </summary>
        private void OnSearchRequested()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                SearchExpression = string.Format(SearchRegex, SearchText.Replace("'", "''"));
            }
            else
            {
                SearchExpression = string.Empty;
            }
        }

        #endregion methods

        /// <summary>
        /// The commands are created before the services are resolved. LoadReports runs last because
        /// it uses _dataController.
        /// </summary>
        public ArchivedReportsSubTabViewModel()
        {
            // The search command ignores its parameter.
            OnSearchCommand = new RelayCommand(x =>
            {
                OnSearchRequested();
            });
            DeleteReport = new RelayCommand(OnDeleteReport);
            DownloadReport = new RelayCommand(OnDownloadReport);
            EmailReport = new RelayCommand(OnEmailReport);
            _messageService = this.ServiceLocator.ResolveType<IApplicationMessageService>();
            _dataController = this.ServiceLocator.ResolveType<IReportAccessController<IReport>>();
            _uiVisualizationService = this.ServiceLocator.ResolveType<Catel.Services.IUIVisualizerService>();
            LoadReports();
        }

        public ICommand OnSearchCommand { get; }

        public ICommand DeleteReport { get; }

        public ICommand EmailReport { get; }

        public ICommand DownloadReport { get; }

        /// <summary>
        /// The setter raises change notification on every assignment, even when the value is the
        /// same.
        /// </summary>
        public bool IsAnyReports
        {
            get
            {
                return _isAnyReports;
            }

            set
            {
                _isAnyReports = value;
                RaisePropertyChanged(nameof(IsAnyReports));
            }
        }

        public string SearchExpression
        {
            get
            {
                return _searchExpression;
            }

            set
            {
                _searchExpression = value;
                RaisePropertyChanged(nameof(SearchExpression));
            }
        }

        /// <summary>
        /// This setter raises notification only when the value actually changes. Changing the text
        /// does not update SearchExpression; OnSearchCommand has to run for that.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }

            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                }
            }
        }

        public ObservableCollection<IReport> ReportsCollection
        {
            get
            {
                return _reportsCollection;
            }

            set
            {
                _reportsCollection = value;
                RaisePropertyChanged(nameof(ReportsCollection));
            }
        }

        /// <summary>
        /// Only the collection reference is released; the services and commands stay assigned.
        /// </summary>
        public void Dispose()
        {
            _reportsCollection = null;
        }
    }
}
