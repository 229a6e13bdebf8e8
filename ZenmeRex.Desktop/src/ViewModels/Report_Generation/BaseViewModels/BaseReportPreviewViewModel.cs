/*
 * Coordinates a report preview screen made of a toolbar, a left settings menu, a middle preview
 * pane and a right info pane. Toolbar actions other than delete, and template loading, run on
 * BackgroundWorker threads. The IsLoading, IsDataLoaded and progress values on the toolbar and
 * preview pane are set before each job and reset in its completion handler. A left-pane selection
 * arrives as a page id string, which picks the matching right-pane view model and tells the middle
 * pane to switch. Template XML is deserialized into _advanceReportBasic, and the Generate helpers
 * copy each tag item's position, size, visibility and style onto text, image and divider view
 * models.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using Catel.IoC;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels
{
    public class BaseReportPreviewViewModel : ZenmeRexViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Resolved from the Catel service locator in the constructor and used for the delete
        /// confirmation and for error and result dialogs.
        /// </summary>
        private readonly IApplicationMessageService _messageService;
        /// <summary>
        /// editorSettingsViewModel.ViewModel must be non-null here or the subscription throws; both
        /// handlers are removed again in OnDispose. The info pane is not passed in and arrives
        /// through InfoViewModel.
        /// </summary>
        public BaseReportPreviewViewModel(ThermalReportToolBarViewModel toolBarViewModel, ReportSettingsMiddlePaneBaseViewModel previewViewModel, ReportSettingsLeftPaneBaseViewModel editorSettingsViewModel)
        {
            _toolBarViewModel = toolBarViewModel;
            _editorSettingsViewModel = editorSettingsViewModel;
            _previewViewModel = previewViewModel;

            _toolBarViewModel.ToolBarItemSelected += OnReportPreviewToolBarItemSelected;
            _editorSettingsViewModel.ViewModel.OnItemSelected += EditorSettingsViewModel_OnItemSelected;
            _messageService = CatelServiceLocator.ResolveType<IApplicationMessageService>();
            _reportAccessController = CatelServiceLocator.ResolveType<IReportAccessController<IReport>>();
        }
        #endregion

        #region Protected Fields
        /// <summary>
        /// Supplies the template bytes that ReadXmlData deserializes.
        /// </summary>
        protected IReportAccessController<IReport> _reportAccessController;
        protected ThermalReportSettingsRightPaneViewModel _infoViewModel;
        protected ReportSettingsLeftPaneBaseViewModel _editorSettingsViewModel;
        protected ReportSettingsMiddlePaneBaseViewModel _previewViewModel;
        protected ThermalReportToolBarViewModel _toolBarViewModel;

        /// <summary>
        /// Right-pane view models keyed by page id; UpdateMiddlePaneAndRightPaneOnSelectionChange
        /// compares these keys with the id carried by a left-pane selection.
        /// </summary>
        protected Dictionary<string, ZenmeRexViewModelBase> _rightPaneViewModels = new Dictionary<string, ZenmeRexViewModelBase>();
        /// <summary>
        /// Raised after a confirmed delete, with the boxed value true as sender and null args.
        /// </summary>
        public event EventHandler OnCloseViewModel;

        /// <summary>
        /// Preview content that AddPreviewViewModelData copies, in list order, into the middle
        /// pane's ViewModels.
        /// </summary>
        protected List<ThermalReportPreviewContentBaseViewModel> _previewViewModelData = new List<ThermalReportPreviewContentBaseViewModel>();

        public ThermalReportSettingsRightPaneViewModel InfoViewModel { get { return _infoViewModel; } set { _infoViewModel = value; } }
        public ThermalReportToolBarViewModel ToolBarViewModel { get { return _toolBarViewModel; } set { _toolBarViewModel = value; } }
        public ReportSettingsLeftPaneBaseViewModel SettingsViewModel { get { return _editorSettingsViewModel; } set { _editorSettingsViewModel = value; } }
        public ReportSettingsMiddlePaneBaseViewModel PreviewViewModel { get { return _previewViewModel; } set { _previewViewModel = value; } }

        /// <summary>
        /// Adds each entry without clearing the target first. Outside test runs the adds happen
        /// synchronously on the application dispatcher, so a worker thread can call this; with the
        /// test flag they run on the calling thread and Application.Current is not touched.
        /// </summary>
        protected void AddPreviewViewModelData()
        {
            if (_isForTestProcess)
            {
                foreach (ThermalReportPreviewContentBaseViewModel vm in _previewViewModelData)
                {
                    _previewViewModel.ViewModels.Add(vm);
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    foreach (ThermalReportPreviewContentBaseViewModel vm in _previewViewModelData)
                    {
                        _previewViewModel.ViewModels.Add(vm);
                    }
                });
            }
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// Volatile because the worker thread writes it while OnDispose reads it in a loop on
        /// another thread.
        /// </summary>
        private volatile bool _isCancelCompleted = false;
        /// <summary>
        /// Holds only the most recent toolbar job; each non-delete action replaces it with a new
        /// worker.
        /// </summary>
        private BackgroundWorker _bgworker;
        private bool _isInitializeCancelCompleted = false;
        /// <summary>
        /// Null until BGProcess first runs.
        /// </summary>
        private BackgroundWorker _initializeDataBgworker = null;
        #endregion

        #region Private Methods
        /// <summary>
        /// Delete asks for confirmation and then runs synchronously. Every other action runs
        /// ProcessUserRequestFromToolBar on a worker and keeps the returned string in filepath for
        /// the completion handler. For the progress text, "Save" shows the saving message;
        /// otherwise PDF shows the PDF message and any other export option shows the DOCX one.
        /// </summary>
        protected virtual void OnReportPreviewToolBarItemSelected(string action, string data, ReportExportOptions exportOption = ReportExportOptions.PDF)
        {
            if (action.Equals("Delete"))
            {
                //Handle Delete here 
                if (_messageService?.Show(LanguageLookup.GetString("ARE_YOU_SURE_YOU_WANT_TO_DELETE_AND_CLOSE"), LanguageLookup.GetString("DELETE_REPORT"), Catel.Services.MessageButton.YesNo, Catel.Services.MessageImage.Question)?.Result != Catel.Services.MessageResult.Yes)
                {
                    // Reached on No, on any other result, and when _messageService is null,
                    // because the null-conditional chain then yields null, which is not Yes.
                    return;
                }
                _previewViewModel.ProcessUserRequestFromToolBar(action, data, exportOption);
                OnCloseViewModel?.Invoke(true, null);
            }
            else
            {
                // Both flags are set before the worker starts and restored only when the run is
                // not cancelled.
                _previewViewModel.IsDataLoaded = false;
                _toolBarViewModel.IsLoading = true;
                //Bg process
                _isCancelCompleted = false;
                _bgworker = new BackgroundWorker();
                _bgworker.WorkerSupportsCancellation = true;
                // Written on the worker thread and read in RunWorkerCompleted; for Download it
                // holds the saved file path on success and the error text shown to the user
                // otherwise.
                var filepath = string.Empty;
                _bgworker.DoWork += (s, e) =>
                {
                    //save and conversion to happen here inside background thread
                    try
                    {
                        filepath = _previewViewModel.ProcessUserRequestFromToolBar(action, data, exportOption, e);
                    }
                    finally
                    {
                        // This flag releases the spin-wait in OnDispose. It is set however the
                        // work ends, so an exception inside the work also sets it.
                        _isCancelCompleted = true;
                    }
                };
                // Progress is hidden in every case, but a cancelled run leaves IsLoading true and
                // IsDataLoaded false. Errors are logged and shown; without an error only Download
                // shows a result dialog, so Save and other actions finish silently.
                _bgworker.RunWorkerCompleted += (s, e) =>
                {
                    _previewViewModel.ShowProgresss(false, "");
                    if (!e.Cancelled)
                    {
                        _toolBarViewModel.IsLoading = false;
                        _previewViewModel.IsDataLoaded = true;
                        if (e.Error != null)
                        {
                            ZenmeRexLogger.Logger.LogException("Exception in OnReportPreviewToolBarItemSelected", e.Error);
                            _messageService?.Show(e.Error.Message, LanguageLookup.GetString("DOWNLOAD_ERROR"), Catel.Services.MessageButton.OK, Catel.Services.MessageImage.Error);
                        }
                        else if (action.Equals("Download"))
                        {
                            StringBuilder message;
                            if (_previewViewModel.IsReportCreateSuccess)
                            {
                                message = new StringBuilder();
                                message.Append(LanguageLookup.GetString("YOUR_REPORT_DOWNLOADED_SUCCESSFULLY"));
                                _messageService.ShowOpenFolderOrOpenReportMessage(SaveCancelMessageButton.SaveCancel, filepath, message.ToString());
                            }
                            else
                            {
                                _messageService.Show(filepath, LanguageLookup.GetString("DOWNLOAD_ERROR"), Catel.Services.MessageButton.OK, Catel.Services.MessageImage.Error);
                            }
                        }
                    }
                };
                if (action == "Save")
                {
                    _previewViewModel.ShowProgresss(true, LanguageLookup.GetString("SAVING_REPORT"));
                }
                else
                {
                    if (exportOption == ReportExportOptions.PDF)
                        _previewViewModel.ShowProgresss(true, LanguageLookup.GetString("CONVERTING_TO_PDF"));
                    else _previewViewModel.ShowProgresss(true, LanguageLookup.GetString("CONVERTING_TO_DOCX"));
                }
                _bgworker.RunWorkerAsync(); //Run the background Process
            }
        }

        /// <summary>
        /// Cancels whichever worker is still busy and pumps the dispatcher until its DoWork signals
        /// completion. Only after that are the handlers removed and the toolbar and left pane
        /// disposed, so they are not torn down while DoWork is still running.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            //If still background process is in progress cancel and wait
            if (_bgworker != null)
            {
                if (_bgworker.IsBusy)
                {
                    _bgworker.CancelAsync();
                    // CancelAsync only sets CancellationPending on the worker, so the preview pane
                    // gets its own CancelPending flag as well.
                    _previewViewModel.CancelPending = true;
                }
                // Runs only after a cancel request and ends once DoWork's finally block sets the
                // flag.
                while (_bgworker.CancellationPending && !_isCancelCompleted)
                {
                    // Lets a synchronous UI call from the worker run while waiting, so the two
                    // threads do not wait on each other.
                    Application.Current?.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                }
            }
            // The same cancel-and-wait for the template-loading worker started by BGProcess.
            if (_initializeDataBgworker != null)
            {
                if (_initializeDataBgworker.IsBusy)
                {
                    _initializeDataBgworker.CancelAsync();
                    _previewViewModel.CancelPending = true;
                }
                while (_initializeDataBgworker.CancellationPending && !_isInitializeCancelCompleted)
                {
                    Application.Current?.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                }
            }
            // Handlers added in the constructor are removed before the panes are disposed.
            _toolBarViewModel.ToolBarItemSelected -= OnReportPreviewToolBarItemSelected;
            _editorSettingsViewModel.ViewModel.OnItemSelected -= EditorSettingsViewModel_OnItemSelected;


            //Dispose underly reference Models
            _toolBarViewModel.Dispose();
            _editorSettingsViewModel.Dispose();
        }

        /// <summary>
        /// Loads a template on a worker thread through the virtual IntializeData, which is called
        /// without its DoWorkEventArgs, so overrides receive null there. Unless the run is
        /// cancelled, completion logs and shows any error and then restores the toolbar and preview
        /// flags and hides progress, whether or not an error occurred.
        /// </summary>
        protected void BGProcess(string templateSelected, bool isActualTemplate)
        {
            _toolBarViewModel.IsLoading = true;
            _previewViewModel.IsDataLoaded = false;
            _previewViewModel.ShowProgresss(true, LanguageLookup.GetString("LOADING_DATA"));
            _initializeDataBgworker = new BackgroundWorker();
            _initializeDataBgworker.WorkerSupportsCancellation = true;
            _initializeDataBgworker.DoWork += (s, e) =>
            {
                try
                {
                    IntializeData(templateSelected, isActualTemplate);
                }
                finally
                {
                    // Tells OnDispose that loading has finished, also after an exception, so its
                    // wait can end.
                    _isInitializeCancelCompleted = true;
                }
            };
            _initializeDataBgworker.RunWorkerCompleted += (s, e) =>
            {
                if (!e.Cancelled)
                {
                    if (e.Error != null)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception in BGProcess", e.Error);
                        _messageService?.Show(e.Error.Message, LanguageLookup.GetString("STR_ERROR"), Catel.Services.MessageButton.OK, Catel.Services.MessageImage.Error);
                    }
                    _toolBarViewModel.IsLoading = false;
                    _previewViewModel.IsDataLoaded = true;
                    _previewViewModel.ShowProgresss(false, "");
                }
            };
            _initializeDataBgworker.RunWorkerAsync(); //Run the background Process
        }

        /// <summary>
        /// The base version only deserializes the template; overrides can extend it. When started
        /// by BGProcess it runs on the worker thread.
        /// </summary>
        protected virtual void IntializeData(string templateSelected, bool isActualTemplate, DoWorkEventArgs e = null)
        {
            ReadXmlData(templateSelected);
        }

        /// <summary>
        /// When true, collection adds skip Application.Current's dispatcher and happen on the
        /// calling thread.
        /// </summary>
        protected bool _isForTestProcess = false;
        /// <summary>
        /// Result of the last ReadXmlData call, replaced on each template load.
        /// </summary>
        protected AdvanceReportBasic _advanceReportBasic;
        /// <summary>
        /// Fetches the template bytes, decodes them as UTF-32 text and deserializes an
        /// AdvanceReportBasic. With XmlResolver null, external references in the XML are not
        /// fetched. Malformed XML throws, and under BGProcess that exception reaches the worker's
        /// error handling.
        /// </summary>
        private void ReadXmlData(string templateSelected)
        {
            var templateContent = _reportAccessController.RetrieveTemplateContent(templateSelected);
            var templateXmlContent = Encoding.UTF32.GetString(templateContent);
            using (var stringReader = new StringReader(templateXmlContent))
            {
                using (XmlTextReader reader = new XmlTextReader(stringReader) { Normalization = false, XmlResolver = null })
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(AdvanceReportBasic));
                    _advanceReportBasic = (AdvanceReportBasic)xmlSerializer.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// Copies text, size, position and visibility from the tag; Value becomes null when it is
        /// not a string. Without Styles the defaults are size 18, normal weight and style, and left
        /// alignment. With Styles, an empty weight, style or alignment falls back to Normal or
        /// Left, and non-empty strings are parsed, e.g. "Bold" gives FontWeights.Bold and "center"
        /// gives HorizontalAlignment.Center because Enum.Parse ignores case. An unknown value
        /// throws.
        /// </summary>
        protected void GenerateReportTextViewModel(AdvanceReportTagItem tagItem, ref ReportTextViewModel reportTextViewModel)
        {
            reportTextViewModel.DisplatText = tagItem.Value as string;
            reportTextViewModel.Width = tagItem.Width;
            reportTextViewModel.Height = tagItem.Height;
            reportTextViewModel.X = tagItem.RelativeX;
            reportTextViewModel.Y = tagItem.RelativeY;
            reportTextViewModel.IsVisible = tagItem.IsVisible;

            ColorConverter colorConverter = new ColorConverter();

            if (tagItem.Styles != null)
            {
                reportTextViewModel.TextFontSize = tagItem.Styles.TextFontSize;
                reportTextViewModel.TextFontWeight = !string.IsNullOrEmpty(tagItem.Styles.TextFontWeight) ? (System.Windows.FontWeight)new System.Windows.FontWeightConverter().ConvertFromString(tagItem.Styles.TextFontWeight) : System.Windows.FontWeights.Normal;
                reportTextViewModel.TextFontStyle = !string.IsNullOrEmpty(tagItem.Styles.TextFontStyle) ? (System.Windows.FontStyle)new System.Windows.FontStyleConverter().ConvertFromString(tagItem.Styles.TextFontStyle) : System.Windows.FontStyles.Normal;
                reportTextViewModel.TextAllignment = (System.Windows.HorizontalAlignment)(!string.IsNullOrEmpty(tagItem.Styles.Alignment) ? Enum.Parse(typeof(System.Windows.HorizontalAlignment), tagItem.Styles.Alignment, true) : System.Windows.HorizontalAlignment.Left);
            }
            else
            {
                reportTextViewModel.TextFontSize = 18;
                reportTextViewModel.TextFontWeight = System.Windows.FontWeights.Normal;
                reportTextViewModel.TextFontStyle = System.Windows.FontStyles.Normal;
                reportTextViewModel.TextAllignment = System.Windows.HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Loads only the first attachment path as a bitmap, relative or absolute. Any exception,
        /// such as an empty attachment array or a bad path, is logged and swallowed, and none of
        /// the size, position or visibility values are copied. A null Attachment also leaves the
        /// view model unchanged.
        /// </summary>
        protected void GenerateReportImageViewModel(AdvanceReportTagItem tagItem, ref ReportImageViewModel reportImageViewModel)
        {
            try
            {
                if (tagItem.Attachment != null)
                {
                    BitmapImage bitmapImage = new BitmapImage(new Uri(tagItem.Attachment[0], UriKind.RelativeOrAbsolute));
                    // A frozen bitmap can be read from threads other than the one that created it.
                    bitmapImage.Freeze();
                    reportImageViewModel.Source = bitmapImage;
                    reportImageViewModel.Width = tagItem.Width;
                    reportImageViewModel.Height = tagItem.Height;
                    reportImageViewModel.X = tagItem.RelativeX;
                    reportImageViewModel.Y = tagItem.RelativeY;
                    reportImageViewModel.IsVisible = tagItem.IsVisible;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in GenerateReportImageViewModel", ex);
            }
        }
        protected void GenerateRepoteDividerViewModel(AdvanceReportTagItem tagItem, ref ReportDividerViewModel reportDividerViewModel)
        {
            reportDividerViewModel.Width = tagItem.Width;
            // Fixed at 40 whatever the tag's height.
            reportDividerViewModel.Height = 40;
            reportDividerViewModel.X = tagItem.RelativeX;
            reportDividerViewModel.Y = tagItem.RelativeY;
            reportDividerViewModel.IsVisible = tagItem.IsVisible;
        }

        /// <summary>
        /// The sender is expected to be the page id string; a sender of any other type becomes null
        /// and matches no page.
        /// </summary>
        private void EditorSettingsViewModel_OnItemSelected(object sender, EventArgs e)
        {
            UpdateMiddlePaneAndRightPaneOnSelectionChange(sender as string);
        }

        /// <summary>
        /// A linear search over the keys that acts as a key lookup; keys are unique, so at most one
        /// pane is chosen. A page with no key changes nothing. A match sets the right pane and asks
        /// the middle pane to switch to that page.
        /// </summary>
        protected virtual void UpdateMiddlePaneAndRightPaneOnSelectionChange(string page)
        {
            foreach (var pageType in _rightPaneViewModels.Keys)
            {
                if (pageType.Equals(page))
                {
                    _infoViewModel.ViewModel = _rightPaneViewModels[pageType];
                    _previewViewModel.UpdateCurrentViewModel(page, true);
                    break;
                }
            }
        }

        #endregion
    }
}
