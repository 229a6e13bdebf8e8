/*
 * Backs one entry in a report list. It holds an IReport, tracks whether the entry is selected, and
 * runs four per-report actions (edit, delete, download and email) through a single command whose
 * string parameter names the action. Selection changes and successful deletions are announced
 * through static events, so a subscriber hears about every instance at once. The report access
 * controller passed in does the data work: it filters measurement ids, updates the report status
 * and fetches the full report with its file content, which download and email then write to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.Messages;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;
using Action = ZenmeRex.UserControls.Helpers.Action;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Report View Model which is used to select report.
    /// </summary>
    public class ReportViewModel : ZenmeRexViewModelBase
    {
        /// <summary>
        /// Reports for single selection
        /// </summary>
        public static event EventHandler<ReportViewModel> OnReportSelectionChanged;

        /// <summary>
        /// Raised only after a confirmed delete whose status update reports more than zero affected
        /// records, with this instance as sender and the action as argument.
        /// </summary>
        public static event EventHandler<Action> OnStatusChanged;

        private bool _isSelected;

        private IReportAccessController<IReport> _reportController;

        public IApplicationAuthenticationProvider _authProvider = null;

        /// <summary>
        /// Download and email files are named prefix + local time as yyyyMMddHHmmssFFF + extension;
        /// FFF drops trailing zero digits, so 120 ms gives "12" and 0 ms gives nothing.
        /// </summary>
        private const string FilePrefix = "Document_";

        private const string FilePath = "\\Temp\\";

        private const string FileExtention = ".pdf";

        private const string FileFolder = "\\CONTOSO\\";

        private readonly IApplicationMessageService _messageService;

        private IUIVisualizerService _uiVisualizerService;

        /// <summary>
        /// ReportViewModel constructor
        /// </summary>
        /// <param name="report"></param>
        public ReportViewModel(IReport report, IReportAccessController<IReport> reportControl, bool isForTestProcess = false)
        {
            // Both are required because every action reads Model and most of them call the
            // controller.
            if (report == null || reportControl == null)
            {
                throw new ArgumentException("Reports cant be null");
            }

            _uiVisualizerService = CatelServiceLocator.ResolveType<IUIVisualizerService>();

            Model = report;
            _isForTestProcess = isForTestProcess;
            this._reportController = reportControl;
            // The command parameter is expected to be an action name as a string; OnActionExecute
            // parses it.
            this.ActionCommand = new RelayCommand(param => this.OnActionExecute(param));
            this._authProvider = (IApplicationAuthenticationProvider)base.CatelServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider), null);
            this._messageService = CatelServiceLocator.ResolveType<IApplicationMessageService>();
        }


        /// <summary>
        /// Gets or sets a value indicating whether flag to identify this is the selected report.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // Only a real change raises notifications, so setting the same value twice fires
                // the static event once.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged("IsSelected");
                    // The event's sender is the new selection value and its argument is this
                    // instance, so handlers read the report from the second parameter.
                    OnReportSelectionChanged?.Invoke(_isSelected, this);
                }
            }
        }

        /// <summary>
        /// Gets or sets the action command.
        /// </summary>
        public ICommand ActionCommand { get; set; }

        private bool _isForTestProcess;

        /// <summary>
        /// Runs as async void from the command; only the download and email branches catch
        /// exceptions and show them to the user.
        /// </summary>
        private async void OnActionExecute(object param)
        {
            var messageService = (IApplicationMessageService)Catel.IoC.ServiceLocator.Default.ResolveType(typeof(IApplicationMessageService), null);
            var parameter = (string)param;
            Action action;

            // Parsing ignores case, so "edit" and "EDIT" both pick the edit branch; a null or
            // unknown name throws, and the method returns without doing anything.
            try
            {
                action = (Action)Enum.Parse(typeof(Action), parameter, true);
            }
            catch
            {
                action = 0;
                return;
            }

            switch (action)
            {
                case Action.EDIT:
                    {                    
                        var measurementIds = new List<string>();

                        // The editor opens only when the report carries both serialized
                        // measurement ids and a template id; otherwise this action does nothing.
                        if (Model.MeasurementDetailIds != null && Model.TemplateId != null)
                        {
                            // The stored ids are deserialized and then passed through the
                            // controller's GetActiveMeasurementDetailIds, whose result replaces
                            // the list handed to the editor.
                            measurementIds = SerializationUtils.Deserialize<List<string>>(Model.MeasurementDetailIds);
                            measurementIds = _reportController.GetActiveMeasurementDetailIds(measurementIds);

                            using var thermalImageReportViewModel = new ThermalImageReportViewModel(measurementIds, new List<string>(), Model.TemplateId, _isForTestProcess, Model?.Title, Model?.Id);
                            _uiVisualizerService.ShowDialog(thermalImageReportViewModel);
                        }
                        break;
                    }

                case Action.DELETE:
                    // Nothing changes unless the user confirms; declining leaves the report and
                    // listeners untouched.
                    if (Dialog.PromptForConfirmation(LanguageLookup.GetString("DELETE_REPORT"), LanguageLookup.GetString("DELETE_CONFIRMATION")))
                    {
                        if (_reportController.UpdateObjectStatus(Model) > 0)
                        {
                            OnStatusChanged?.Invoke(this, action);
                        }
                    }

                    break;

                case Action.DOWNLOAD:

                    // The preview dialog collects the destination folder and the format; no file
                    // is written unless IsProcessDownload is set when it closes.
                    var thermalReportPreviewDownloadViewModel = new ThermalReportPreviewDownloadViewModel(null);
                    _uiVisualizerService.ShowDialog(thermalReportPreviewDownloadViewModel);

                    if (thermalReportPreviewDownloadViewModel.IsProcessDownload)
                    {
                        try
                        {
                            // Content and DocxContent are read from this freshly fetched report,
                            // not from Model.
                            IReport report = await _reportController.GetPerticular(Model?.Id);
                            var fileName = string.Empty;

                            if (thermalReportPreviewDownloadViewModel.SelectedFileFormat == ReportExportOptions.PDF)
                            {
                                // File.Create replaces any existing file of the same name. Its
                                // buffer size is the content length, so an empty content array
                                // gives a size of zero, which File.Create rejects; the general
                                // catch then shows that error.
                                fileName = Path.Combine(thermalReportPreviewDownloadViewModel.DestinationPath,
                                   String.Concat(FilePrefix, DateTime.Now.ToString("yyyyMMddHHmmssFFF"), FileExtention));
                                using (FileStream fs = File.Create(fileName, report.Content.Length))
                                {
                                    fs.Write(report.Content, 0, report.Content.Length);
                                }
                            }
                            else
                            {
                                 // Every format other than PDF is written as .docx, which needs
                                 // DocxContent; a report without it gets an informational message
                                 // instead.
                                 if (report.DocxContent == null)
                                {
                                    await messageService.Show(LanguageLookup.GetString("ERROR_DOWNLOAD_DOCX"),
                                       LanguageLookup.GetString("DOWNLOAD_REPORT"),
                                       MessageButton.OK, MessageImage.Information);
                                    // This break leaves the switch, so the success dialog is
                                    // skipped.
                                    break;
                                }
                                fileName = Path.Combine(thermalReportPreviewDownloadViewModel.DestinationPath,
                                  String.Concat(FilePrefix, DateTime.Now.ToString("yyyyMMddHHmmssFFF"), ".docx"));
                                using (FileStream f = File.Create(fileName, report.DocxContent.Length))
                                {
                                    f.Write(report.DocxContent, 0, report.DocxContent.Length);
                                }
                            }

                            // The success message shows the full path of the written file.
                            Dialog.ShowInformation(
                                LanguageLookup.GetString("DOWNLOAD_REPORT"),
                                 $"{LanguageLookup.GetString("REPORT_DOWNLOADED_AT")} {fileName}");
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // A permission failure gets its own message naming the chosen folder;
                            // any other failure falls to the next catch and shows the exception
                            // text.
                            ZenmeRexLogger.Logger.LogException("Access to report path denied", ex);

                            var message = LanguageLookup.GetString("ACCESS_ERROR_DOWNLOAD_REPORT", thermalReportPreviewDownloadViewModel.DestinationPath);

                            await _messageService.Show(message,
                                        LanguageLookup.GetString("DOWNLOAD_ERROR"),
                                        MessageButton.OK,
                                        MessageImage.Error);
                        }
                        catch (Exception ex)
                        {
                            ZenmeRexLogger.Logger.LogException("Exception in ReportiViewModel during download", ex);
                            await _messageService.Show(ex.Message, LanguageLookup.GetString("DOWNLOAD_ERROR"), MessageButton.OK, MessageImage.Error);
                        }
                    }

                    break;
                case Action.EMAIL:


                    try
                    {
                    // Email always attaches the PDF content, whatever format a download would have
                    // used.
                    var reportData = await _reportController.GetPerticular((Model as IDataSkeleton)?.Id);
                    // Export Report
                    List<string> exportFileName = new List<string>();
                    var path = FileUtils.GetAppTempPath();

                    // The PDF is staged in the app's temp folder; if that path is null or empty,
                    // no file is written and the user is shown the message instead.
                    if (!string.IsNullOrEmpty(path))
                    {
                        var file = Path.Combine(path,
                       String.Concat(FilePrefix, DateTime.Now.ToString("yyyyMMddHHmmssFFF"), FileExtention));
                        var fs = File.Create(file, reportData.Content.Length);
                        fs.Write(reportData.Content, 0, reportData.Content.Length);
                        fs.Close();
                        exportFileName.Add(file);
                        // The export service receives the one staged path and composes the email
                        // using the authentication provider.
                        LocalExportService exportService = new LocalExportService(exportFileName);
                        if (exportFileName.Count > 0)
                        {
                            exportService.ComposeEmail(this._authProvider);
                        }
                    }
                    else
                    {
                        string alertMessage = string.Format(LanguageLookup.GetString("MESSAGE_THE_FILE_PATH_PERCENT_1_DOES_NOT_EXIST"), path);
                        Dialog.ShowInformation(LanguageLookup.GetString("DOWNLOAD"), alertMessage);
                    }
                    }
                    catch (Exception ex)
                    {
                        // Email failures are shown under the same error title as download
                        // failures.
                        ZenmeRexLogger.Logger.LogException("Exception in ReportiViewModel during email", ex);
                        await _messageService.Show(ex.Message, LanguageLookup.GetString("DOWNLOAD_ERROR"), MessageButton.OK, MessageImage.Error);
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the report shown by this view model.
        /// </summary>
        public IReport Model { get; private set; }
    }
}
