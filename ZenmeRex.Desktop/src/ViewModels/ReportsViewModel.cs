/*
 * Loads reports through a report access controller, either the current user's records or the
 * scoped records, filters them by title and subtitle text, and shows them as rows through a
 * CollectionViewSource view. Row selection is collected in _selectedIems from static
 * ReportViewModel events. UpdateAllReportCheckBox keeps the select-all checkbox in step with that
 * selection, and _fromExtCode stops internal checkbox changes from re-selecting every row.
 * Commands delete, download or email the selected reports, open the template creator, or run a
 * chain of dialogs to create a new report. Loading starts when the hub item is first selected,
 * which is also when the controller's add, delete and update events are subscribed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Catel.Collections;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.DataAccess;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.UserControls.Helpers;
using ZenmeRex.Utils;
using Action = ZenmeRex.UserControls.Helpers.Action;
using CatelViewModelBase = Catel.MVVM.ViewModelBase;
using Catel.IoC;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ReportsViewModel : DataHubViewModelBase<ReportViewModel>
    {
        #region Constants
        /// <summary>
        /// Each download or email file is named this prefix, then a yyyyMMddHHmmssFFF timestamp,
        /// then the extension.
        /// </summary>
        private const string FilePrefix = "Document_";
        private const string FileExtention = ".pdf";
        #endregion
        #region
        private readonly IFeatureToggleService _featureToggleService;
        private readonly IApplicationMessageService _messageService;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private IMixPanelAnalytics _analyticsService;
        private readonly IMixPanelAnalyticsService _mixPanelService;
        #endregion
        #region Private Fields
        /// <summary>
        /// When true, setting CheckAllReports comes from the UI and is pushed to every row;
        /// internal code sets it false around its own CheckAllReports writes so that only the
        /// checkbox changes.
        /// </summary>
        bool _fromExtCode = true;
        bool _shouldShowOnlyMyRecords;
        bool _isMultipleItemSelected;
        bool _checkAllReports;
        /// <summary>
        /// While false, selection-on reports from rows are not added to _selectedIems;
        /// SetDataContext clears it while it rebuilds rows whose IsSelected is restored from the
        /// existing selection.
        /// </summary>
        bool _isSelected = true;
        /// <summary>
        /// True after a non-blank search was applied; it chooses which rule UpdateAllReportCheckBox
        /// uses.
        /// </summary>
        bool _filtered = false;
        private ObservableCollection<ReportViewModel> _reportViewModels;
        /// <summary>
        /// Selected rows, kept across reloads and searches; SetDataContext matches new rows to them
        /// by model Id.
        /// </summary>
        private List<ReportViewModel> _selectedIems;
        private IReportAccessController<IReport> _dataController;
        private IDataFilter<IReport> _reportFilter;
        private string _selectedReportOption;
        private string _searchText;
        /// <summary>
        /// Full unfiltered result of the last load; the add and delete handlers cast it to
        /// List&lt;IReport&gt;, so they need the loaded value to be a List&lt;IReport&gt;.
        /// </summary>
        private IEnumerable<IReport> _reportsList;
        /// <summary>
        /// Subset of _reportsList that matches the search; SetDataContext builds the rows from it.
        /// </summary>
        private IEnumerable<IReport> _filteredList;
        private CollectionViewSource _reportsCollectionList;
        private readonly ReportTemplatesViewModel _reportTemplatesViewmodel;
        /// <summary>
        /// True when the DevExpressReports feature is not toggled; OnCreateRecord removes a set of
        /// templates from the selection dialog while this is true.
        /// </summary>
        private bool _isDevExpressReportsAccessible;

        #endregion

        /// <summary>
        /// First selection wires the controller events and starts the first load without awaiting
        /// it.
        /// </summary>
        protected override void OnItemFirstSelected()
        {
            FetchAndManageData();
        }


        public ReportsViewModel()
        {
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _reportFilter = ServiceLocator.ResolveType<IDataFilter<IReport>>();
            _selectedIems = new List<ReportViewModel>();
            // These events are subscribed through the type, so status and selection changes from
            // any ReportViewModel reach this handler.
            ReportViewModel.OnStatusChanged += ReportViewModel_OnStatusChanged;
            ReportViewModel.OnReportSelectionChanged += ReportViewModel_OnReportSelectionChanged;

            CreateRecord = new RelayCommand(OnCreateRecord);
            CreateTemplate =new RelayCommand(OnCreateTemplate);
            // The email, download and delete commands ignore their command parameter and act on
            // _selectedIems.
            EmailReports = new RelayCommand(param => { OnEmailReportsClick(); });
            DownloadReports = new RelayCommand(param => { OnDownloadReportsClick(); });
            DeleteReports = new RelayCommand((param) => onDeleteReports());
            _reportTemplatesViewmodel = new ReportTemplatesViewModel();
            _reportsCollectionList = new CollectionViewSource();
            _dataController = ServiceLocator.ResolveType<IReportAccessController<IReport>>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();

            _featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();
            // The toggle is read inverted: a toggled DevExpressReports feature makes the reports
            // inaccessible.
            _isDevExpressReportsAccessible = (_featureToggleService.IsFeatureToBeToggled("DevExpressReports")) ? false : true;
            _featureToggleService.OnFeatureToggleChanged += FeatureService_OnFeatureToggleChanged;
            AddNetworkHandler();
            _analyticsService = ServiceLocator.ResolveType(typeof(IMixPanelAnalytics)) as IMixPanelAnalytics;
            _mixPanelService = ServiceLocator.ResolveType<IFcServicesFactory>().GetFcService<IMixPanelAnalyticsService>();            
        }

        private void FeatureService_OnFeatureToggleChanged(object sender, EventArgs e)
        {
            // The toggle service passes the feature name as sender, and only a change to
            // DevExpressReports recomputes the flag.
            if ((sender as string).Equals("DevExpressReports"))
            {
                _isDevExpressReportsAccessible = (!_featureToggleService.IsFeatureToBeToggled("DevExpressReports")) ? true : false;
            }
        }

        #region PROPERTIES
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
                    RaisePropertyChanged("SearchText");
                }
            }
        }

        /// <summary>
        /// Raises the change notification on every set, even when the value is unchanged.
        /// </summary>
        public string SelectedReportOption
        {
            get
            {
                return _selectedReportOption;
            }
            set
            {
                if (_selectedReportOption != value)
                {
                    _selectedReportOption = value;
                }
                RaisePropertyChanged("SelectedReportOption");
            }
        }

        public ObservableCollection<ReportViewModel> ReportList
        {
            get
            {
                return _reportViewModels;
            }
            // Replacing the collection also swaps the view source, so ReportsCollectionList gives
            // a new view and both properties are announced.
            private set
            {
                if (_reportViewModels != value)
                {
                    _reportViewModels = value;
                    _reportsCollectionList.Source = _reportViewModels;
                    RaisePropertyChanged("ReportsCollectionList");
                    RaisePropertyChanged("ReportList");
                }

            }

        }
        public ICollectionView ReportsCollectionList
        {
            get
            {
                return _reportsCollectionList.View;
            }
            // The assigned value is ignored; a set only re-raises the notification so bindings
            // read the current view again.
            set
            {
                RaisePropertyChanged("ReportsCollectionList");
            }
        }

        public bool ShouldShowOnlyMyRecords
        {
            get
            {
                return _shouldShowOnlyMyRecords;
            }
            set
            {
                if (_shouldShowOnlyMyRecords != value)
                {
                    _shouldShowOnlyMyRecords = value;
                    // Starts reloading the list from the user or scoped records, and the search
                    // text is applied again.
                    var reloadTask = ShowRelaventReportsAsync();
                }
            }
        }
        /// <summary>
        /// True only when more than one row is selected.
        /// </summary>
        public bool IsMultipleItemSelected
        {
            get { return _isMultipleItemSelected; }
            private set { _isMultipleItemSelected = value; RaisePropertyChanged("IsMultipleItemSelected"); }
        }

        public ZenmeRexCatelViewModelBase TemplateViewModel
        {
            get { return _reportTemplatesViewmodel; }
        }

        public bool CheckAllReports
        {
            get
            {
                return _checkAllReports;
            }

            // The value is always stored and announced, but it reaches the rows only when
            // _fromExtCode is true.
            set
            {
                _checkAllReports = value;
                if (_fromExtCode)
                {
                    SelectAllReports(_checkAllReports);
                }
                RaisePropertyChanged("CheckAllReports");
            }
        }
        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Deletes the selected reports after the user confirms. Each model goes to the
        /// controller's UpdateObjectStatus and its row leaves both ReportList and _selectedIems.
        /// The selection flags are then reset and a success message shown. Exceptions are logged
        /// and no message follows.
        /// </summary>
        private void onDeleteReports()
        {
            bool isConfirmed = Dialog.PromptForConfirmation(LanguageLookup.GetString("DELETE_REPORT"), LanguageLookup.GetString("ARE_YOU_SURE_YOU_WANT_TO_DELETE_SELECTED_REPORTS"));
            if (!isConfirmed)
                return;
            try
            {
                // Walks backwards so removing the current entry never shifts an entry not yet
                // visited: with 3 selected, i runs 2, 1, 0.
                for (int i = _selectedIems.Count - 1; i >= 0; i--)
                {
                    var item = _selectedIems[i];
                    if (_dataController != null && item != null)
                        _dataController.UpdateObjectStatus(item.Model);
                    ReportList?.Remove(item);
                    _selectedIems.Remove(item);
                }

                IsMultipleItemSelected = false;
                // The flag is cleared so unticking select-all does not push false to the remaining
                // rows, then restored for later UI clicks.
                _fromExtCode = false;
                CheckAllReports = false;
                _fromExtCode = true;

                _messageService.Show(LanguageLookup.GetString("SELECTED_REPORTS_ARE_DELETED"), LanguageLookup.GetString("DELETE_REPORT"));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException(nameof(onDeleteReports), ex);
            }
        }

        #region FetchAndManageData
        /// <summary>
        /// Subscribes to the controller's add, delete and update events, then loads the relevant
        /// reports. Each call adds a further set of handlers.
        /// </summary>
        private async void FetchAndManageData()
        {
            // This event will be invoked when a new report is added
            _dataController.OnReportAddedEvent += (sender, report) =>
            {
                // An add can arrive before any load, so the row collection and the raw list are
                // created on demand.
                if (ReportList == null)
                    ReportList = new ObservableCollection<ReportViewModel>();
                if (_reportsList == null)
                    _reportsList = new List<IReport>();
                ((List<IReport>)_reportsList).Insert(0, report);
                // A new report always joins the raw list at the top, but it gets a row only if it
                // matches the current SearchText. The row takes the select-all state, so a new
                // report is ticked when all others are.
                if (TitleAndSubtitleFilter(report, SearchText))
                {
                    ReportViewModel model = new ReportViewModel(report, _dataController);
                    model.IsSelected = this.CheckAllReports;
                    ReportList.Insert(0, model);
                    UpdateAllReportCheckBox();
                }
            };

            // Only the raw list is updated here; visible rows are removed through
            // ReportViewModel_OnStatusChanged.
            _dataController.OnReportDeledEvent += (sender, report) =>
            {
                if (_reportsList !=null)
                    ((List<IReport>)_reportsList).Remove(report);
            };

            // This event will be invoked when a report is modified
            _dataController.OnReportUpdatedEvent += (sender, report) =>
            {
                // Finds the visible row with the same Id and copies the changed fields into its
                // existing model instead of replacing the row. The model must be a Report; a
                // report with no visible row is skipped.
                var record = ReportList
                    .Where(item => item.Model.Id.Equals(report.Id)).FirstOrDefault();
                if (record != null)
                {
                    Report reportModel = record.Model as Report;
                    reportModel.Title = report.Title;
                    reportModel.SubTitle = report.SubTitle;
                    reportModel.LastModified = report.LastModified;
                    reportModel.LastModifiedBy = report.LastModifiedBy;
                    reportModel.MeasurementDetailIds = report.MeasurementDetailIds;
                }
            };
            // Display Reports which is related to current logged in user
            await ShowRelaventReportsAsync();
        }

        /// <summary>
        /// Picks the data source from ShouldShowOnlyMyRecords, filters it with SearchText and
        /// rebuilds the rows. The result is always true.
        /// </summary>
        private async Task<bool> ShowRelaventReportsAsync()
        {
            if (ShouldShowOnlyMyRecords)
                _reportsList = await _dataController.GetUserRecords();
            else
                _reportsList = await _dataController.GetRecordsWithObjScope();
            _filteredList = _reportFilter.FilterByText(_reportsList, SearchText, TitleAndSubtitleFilter);
            SetDataContext();
            return true;
        }


        /// <summary>
        /// Rebuilds every row from _filteredList and ticks the rows whose Id is in the current
        /// selection; a null filtered list leaves the rows as they are. Multiple selection is reset
        /// to false until new selection events arrive.
        /// </summary>
        private void SetDataContext()
        {
            if (_filteredList != null)
            {
                IsMultipleItemSelected = false;
                _isSelected = false;
                // Selection is compared by model Id, because the rebuilt rows are new
                // ReportViewModel instances.
                List<string> selectedItems = _selectedIems?.Select(item => item.Model.Id).ToList();
                if (selectedItems == null)
                    ReportList = new ObservableCollection<ReportViewModel>(_filteredList.Select(item => new ReportViewModel(item, _dataController)));
                else
                    ReportList = new ObservableCollection<ReportViewModel>(_filteredList.Select(item => new ReportViewModel(item, _dataController) { IsSelected = selectedItems.Contains(item.Id) }));
                _isSelected = true;
            }
        }

        private void AddNetworkHandler()
        {
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }
        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs networkAvailabilityEventArgs) { var isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable(); }
        #endregion


        /// <summary>
        /// Runs the report creation flow: template selection, then measurement selection, then the
        /// report editor dialog. It stops if no template is chosen or the user does not ask to
        /// create.
        /// </summary>
        private void OnCreateRecord(object param)
        {
            // Show Template Selection before moving to Measurement Selection
            var templateSelectionVM = new ThermalReportTemplateSelectionViewModel();
            // When DevExpress reports are accessible, this removes the custom, ePower, fault
            // statistics and needs-attention templates, and three basic building templates matched
            // by title, before the dialog opens.
            if(_isDevExpressReportsAccessible)
            templateSelectionVM.ThermalReportTemplates.RemoveAll(x => x.Type == TemplateType.CUSTOM_REPORT || x.Type == TemplateType.EPOWER ||
            x.Type == TemplateType.NewFaultStatistics || x.Type == TemplateType.NeedsAttentionSummary || (x.Type == TemplateType.BASIC_BUILDING &&( x.TemplateTitle == "Basic Thermal imaging" || x.TemplateTitle == "Basic Building Diagnostic" || x.TemplateTitle == "Basic Electromechanical")));
            
            _uiVisualizerService.ShowDialog(templateSelectionVM);

            // User must have selected the template before proceeding
            if (!templateSelectionVM.CanContinue)
                return;

            

            // If the template is Basic Thermal, log it for analytics
            if (templateSelectionVM.TemplateSelected.Type == TemplateType.BASIC_THERMAL)
            {
                // Only BASIC_THERMAL templates send an analytics event, and LogAsync is not
                // awaited.
                LogTrack track = GetLogTrack(templateSelectionVM.TemplateSelected.TemplateTitle);
                _analyticsService.LogAsync(LogTypes.Track, track);
            }
            using (var thermalImageVM = new ThermalImageSelectionViewModel(null, templateSelectionVM.TemplateSelected.Type))
            {
                _uiVisualizerService.ShowDialog(thermalImageVM);
                // dispose thermalImageVM object after the pop closing. 
                // Caution: Do not perform debuggong here as memory will be cleared during break points
                thermalImageVM.Dispose();

                // If user hits create, then open the report
                if (thermalImageVM.ShouldCreateReport)
                {
                    // Take at most 100 of the selected measurements
                    var allOrSelectedMeasurements = thermalImageVM.SelectedMeasurements.Take(100).ToList();
                    // The editor gets a new, empty list for saved images.
                    IList<string> savedImages = new List<string>();
                    ThermalImageReportViewModel reportVm = new ThermalImageReportViewModel(allOrSelectedMeasurements, savedImages, templateSelectionVM.TemplateSelected.SelectedTemplateId);

                    // The finally block disposes the editor view model and forces a garbage
                    // collection even if the dialog throws.
                    try
                    {
                        _uiVisualizerService.ShowDialog(reportVm);
                    }
                    finally
                    {
                        reportVm.Dispose();
                        GC.Collect();
                    }
                }
            }
        }
        /// <summary>
        /// Opens the template creator as a dialog; the result is not read.
        /// </summary>
        private void OnCreateTemplate(object param)
        {
          var  thermalImageVM = new ReportTemplateCreatorViewModel();
            _uiVisualizerService.ShowDialog(thermalImageVM);

        }


        /// <summary>
        /// Clears Measurement Previews
        /// </summary>
        /// <param name="measurementDetails">List of <see cref="IMeasurementDetail"/></param>
        private void DisposMeasurementPreviews(IEnumerable<IMeasurementDetail> measurementDetails)
        {
            // Disposes the stream behind each preview that is a BitmapImage; other preview types
            // and a null list are skipped.
            if (measurementDetails != null)
            {
                foreach (var detail in measurementDetails)
                {
                    var image = detail.Preview as System.Windows.Media.Imaging.BitmapImage;
                    if (image != null)
                    {
                        var dummy = image.StreamSource.Length;
                        image.StreamSource.Dispose();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Searches the filter text from the available reports list
        /// </summary>
        /// <param name="data"></param>
        protected override void OnSearchRequested(object data)
        {
            // Data that is not a string becomes null, which ApplySearchFilter ignores.
            string searchText = data as string;
            ApplySearchFilter(searchText);
        }

        /// <summary>
        /// Applies the filter based on the searched text
        /// </summary>
        /// <param name="searchText"></param>
        protected override void ApplySearchFilter(string searchText)
        {
            // A null search does nothing. A blank search clears the filter: the empty filter text
            // matches every report in TitleAndSubtitleFilter.
            if (searchText != null)
            {
                string filterText = string.Empty;
                if (string.IsNullOrWhiteSpace(searchText))
                {
                    _filtered = false;
                }
                else
                {
                    filterText = searchText.ToLower();
                    _filtered = true;
                }
                // Filters the full loaded list, not the rows shown, so clearing a search brings
                // back reports hidden by an earlier one.
                _filteredList = _reportFilter.FilterByText(_reportsList, filterText, TitleAndSubtitleFilter);
                SetDataContext();
                // The select-all state is recomputed because the visible rows changed.
                UpdateAllReportCheckBox();
            }
        }

        /// <summary>
        /// Matches when the lower-cased search text is a substring of the lower-cased title or
        /// subtitle. For example, "pump" matches the title "Main Pump Room". An empty or null
        /// search matches every report.
        /// </summary>
        private bool TitleAndSubtitleFilter(IReport report, string searchText)
        {
            if (!string.IsNullOrEmpty(searchText))
            {
                string filterText = searchText.ToLower();
                if ((!string.IsNullOrEmpty(report.Title) && report.Title?.ToLower().IndexOf(filterText) != -1) || (!string.IsNullOrEmpty(report.SubTitle) && report.SubTitle?.ToLower().IndexOf(filterText) != -1))
                    return true;
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Public settable commands, assigned once in the constructor.
        /// </summary>
        public ICommand CreateRecord { get; set; }

        public ICommand CreateTemplate { get; set; }
        public ICommand EmailReports { get; set; }

        public ICommand DownloadReports { get; set; }

        public ICommand DeleteReports { get; set; }


        /// <summary>
        /// Saves the reports into the system's 'Downloads' folder
        /// </summary>
        private async void OnDownloadReportsClick()
        {
            // For each selected row, fetches the full report by Id and writes its Content bytes to
            // a new file in the document save path. A missing path shows an error for that report.
            // Only UnauthorizedAccessException is caught, and it is logged and reported to the
            // user.
            try
            {
                foreach (var reportVM in _selectedIems)
                {
                    var model = await _dataController.GetPerticular(reportVM?.Model.Id);
                    string downloadFilePath = FileUtils.GetDocumentSavePath(string.Empty);
                    if (!string.IsNullOrEmpty(downloadFilePath))
                    {
                        // The file is created with a buffer the size of the content and closed by
                        // the using block.
                        using (var file = File.Create(Path.Combine(downloadFilePath, (FilePrefix + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + FileExtention)), model.Content.Length))
                        {
                            file.Write(model.Content, 0, model.Content.Length);
                        }
                    }
                    else
                    {
                        string errorMessage = string.Format(LanguageLookup.GetString("MESSAGE_THE_FILE_PATH_PERCENT_1_DOES_NOT_EXIST"), downloadFilePath);
                        await _messageService.Show(LanguageLookup.GetString("DOWNLOAD"), errorMessage);
                    }
                }

                await _messageService.Show(LanguageLookup.GetString("REPORTS_DOWNLOADED_TO_DOCUMENTS_FOLDER"), LanguageLookup.GetString("DOWNLOAD"));
            }
            catch (UnauthorizedAccessException ex)
            {
                ZenmeRexLogger.Logger.LogException("Access to report path denied", ex);
                string errorMessage = LanguageLookup.GetString("ACCESS_ERROR_DOWNLOAD_REPORT", FileUtils.GetDocumentSavePath(string.Empty));
                await _messageService.Show(errorMessage, LanguageLookup.GetString("DOWNLOAD_ERROR"), MessageButton.OK, MessageImage.Error);
            }
        }

        /// <summary>
        /// Reacts only to DELETE: removes the sender's row and selection entry, recomputes multiple
        /// selection and, once one or no rows remain selected, unticks select-all without touching
        /// the rows.
        /// </summary>
        private void ReportViewModel_OnStatusChanged(object sender, Action e)
        {
            try
            {
                ReportViewModel viewModel = sender as ReportViewModel;
                if (viewModel != null)
                {
                    // Remove item from list and respective grid view
                    if (e == Action.DELETE)
                    {
                        ReportList.Remove(viewModel);
                        _selectedIems.Remove(viewModel);
                        IsMultipleItemSelected = _selectedIems.Count > 1;
                        if (!IsMultipleItemSelected)
                        {
                            _fromExtCode = false;
                            CheckAllReports = false;
                            _fromExtCode = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception occured in ReportViewModel_OnStatusChanged", ex);
            }
        }

        /// <summary>
        /// The sender carries the new selection state as a boxed bool. A deselection removes the
        /// entry by Id, so it also drops an entry kept from before a rebuild; a missing entry makes
        /// Remove a no-op.
        /// </summary>
        private void ReportViewModel_OnReportSelectionChanged(object sender, ReportViewModel viewModel)
        {
            if ((bool)sender)
            {
                if (_isSelected)
                    _selectedIems?.Add(viewModel);
            }
            else
            {
                _selectedIems?.Remove(_selectedIems.Where(x => x.Model.Id == viewModel.Model.Id).FirstOrDefault());
            }
            // A null selection list compares as false, so multiple selection is off.
            IsMultipleItemSelected = _selectedIems?.Count > 1;
            UpdateAllReportCheckBox();
        }

        /// <summary>
        /// With a search applied, the box is ticked when the visible rows are non-empty and all
        /// selected. Without a search, the selection count must equal the full list count: 5
        /// reports with 5 selected ticks it, and 0 reports with 0 selected also ticks it.
        /// </summary>
        private void UpdateAllReportCheckBox()
        {
            _fromExtCode = false;
            if (_filtered)
            {
                if (ReportList != null && ReportList.Any() && ReportList.All(x => x.IsSelected))
                    CheckAllReports = true;
                else
                    CheckAllReports = false;
            }
            else
            {
                if ((_selectedIems?.Count() == _reportsList?.Count()))
                    CheckAllReports = true;
                else
                    CheckAllReports = false;
            }
            _fromExtCode = true;
        }

        /// <summary>
        /// Sets every visible row; each row's own selection event then updates _selectedIems.
        /// </summary>
        private void SelectAllReports(bool value)
        {
            if (ReportList != null)
            {
                foreach (ReportViewModel item in ReportList)
                {
                    item.IsSelected = value;
                }
            }
        }      

        /// <summary>
        /// Downloads Reports and emails it as a attachment
        /// </summary>
        private async void OnEmailReportsClick()
        {
            // Writes each selected report to the app temp folder, collects the paths and composes
            // one email with them attached. The email opens only if at least one file was written.
            var authProvider = (IApplicationAuthenticationProvider)ServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider));
        
            List<string> filePath = new List<string>();
            foreach (var reportVM in _selectedIems)
            {
                var model = await _dataController.GetPerticular(reportVM?.Model.Id);
                string downloadFilePath = FileUtils.GetAppTempPath();
                if (!string.IsNullOrEmpty(downloadFilePath))
                {
                    string path = System.IO.Path.Combine(downloadFilePath, (FilePrefix + DateTime.Now.ToString("yyyyMMddHHmmssFFF") + FileExtention));
                    // The stream is closed explicitly after the write; the file stays in the temp
                    // folder for the email.
                    var file = File.Create(path, model.Content.Length);
                    file.Write(model.Content, 0, model.Content.Length);
                    file.Close();
                    filePath.Add(path);
                }
                else
                {
                    string errorMessage = string.Format(LanguageLookup.GetString("MESSAGE_THE_FILE_PATH_PERCENT_1_DOES_NOT_EXIST"), downloadFilePath);
                    await _messageService.Show(LanguageLookup.GetString("DOWNLOAD"), errorMessage);
                }
            }
            LocalExportService exportService = new LocalExportService(filePath);
            if (filePath.Count > 0)
                exportService.ComposeEmail(authProvider);
        }

        /// <summary>
        /// Builds a "Create Custom Report" track event whose properties merge the shared, product
        /// and report information from the Mixpanel service, with the template title passed into
        /// the report information.
        /// </summary>
        private LogTrack GetLogTrack(string TemplateTitle)
        {
            LogTrack logTrack = new LogTrack { Event = "Create Custom Report" };
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            properties.AddRange(_mixPanelService.GetProductInformation(), true);
            properties.AddRange(_mixPanelService.GetReportInformation("Custom", null, TemplateTitle), true);
            logTrack.Properties = properties;
            return logTrack;

        }

    }
}
