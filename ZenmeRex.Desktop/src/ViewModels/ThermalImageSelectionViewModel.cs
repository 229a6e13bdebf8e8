/*
 * Backs a WPF screen where the user picks measurements for a thermal or trend report from a paged
 * list grouped by date. The constructors set a template type, either directly or derived from a
 * report type, and that type decides which measurement types are fetched. Services are then
 * resolved, commands wired, and the first page loaded into Measurements, whose default collection
 * view is grouped by GroupingDate and wrapped into ThermalReportMeasurementGroup entries. Selected
 * ids live in the framework view model's SelectedItems, fed by a static per-item selection event
 * and by whole-date group checks. Scrolling loads the next or previous page, merges the new date
 * groups and trims the far end, and NextCommand sets ShouldCreateReport for the caller to read.
 */
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection;
using ZenmeRex.Language;
using ZenmeRex.Utils;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Settings;
using Newtonsoft.Json;
using System.Collections.Generic;
using VirtualizationFramework.Interface;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Dispose must be called when the screen closes, because InitializeConfiguration subscribes
    /// this instance to the static ReportSelectionBaseViewModel.OnSelectionChanged event, and a
    /// static event keeps every subscriber reachable.
    /// </summary>
    public class ThermalImageSelectionViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {
        #region Private Variables
        /// <summary>
        /// Holds the item view models bound in the list; RetrieveIntialData replaces it with the
        /// framework view model's VirtualizationCollection.
        /// </summary>
        private ObservableCollection<ReportSelectionBaseViewModel> _measurements;
        private bool _isLoading;
        /// <summary>
        /// Owns paging, sorting and the SelectedItems id list; every selection change in this class
        /// goes through it.
        /// </summary>
        private IFrameworkViewModel<IReportMeasurementsBaseData, ReportSelectionBaseViewModel> _frameworkViewModel;
        private IMeasurementService _measurementService;
        private IApplicationAuthenticationProvider _authProvider;
        /// <summary>
        /// Paging flags: OnLoadMore skips a DOWN request while IsLastPage is set and an UP request
        /// while IsFirstPage is set.
        /// </summary>
        private bool _isLastPage;
        private bool _isLoadedEnough;
        /// <summary>
        /// Set only by the second constructor for ThermalImageMultipleReportPDF;
        /// GetMeasurementTypeIdsForSelectedFilter then leaves out the ThermalImage category for
        /// IRWord.
        /// </summary>
        private bool _isDevExpressReport;
        private BackgroundWorker bgworker = new BackgroundWorker();
        /// <summary>
        /// Starts true, so an UP scroll before any DOWN scroll fetches nothing.
        /// </summary>
        private bool _isFirstPage = true;
        /// <summary>
        /// Date groups shown in the view, rebuilt from _collectionView.Groups and merged and
        /// trimmed on each scroll.
        /// </summary>
        private ObservableCollection<ThermalReportMeasurementGroup> _thermalReportMeasurementGroup = new ObservableCollection<ThermalReportMeasurementGroup>();
        /// <summary>
        /// Measurement type ids derived from the template type; passed to every RetrieveData call
        /// and to the by-date id lookup.
        /// </summary>
        private List<string> _measurementTypeIdsForSelectedFilterType;
        #endregion

        #region Public Variables
        public ICommand LoadMore { get; set; }
        public ICommand GroupDateChecked { get; set; }
        public ICommand NextCommand { get; set; }
        /// <summary>
        /// The four sort choices offered through SortTypes; the first matches the initial
        /// _selectedSortItem.
        /// </summary>
        private List<SortType> _sortTypes = new List<SortType>() { SortType.AscLastName, SortType.DescLastName, SortType.AscFirstName, SortType.DescFirstName };
        /// <summary>
        /// Default view of Measurements, grouped by GroupingDate in BGworkLoad; its Groups feed the
        /// ThermalReportMeasurementGroup wrappers.
        /// </summary>
        ICollectionView _collectionView;
        SortType _selectedSortItem = SortType.AscLastName;
        /// <summary>
        /// Readonly and set only in a constructor, before GetMeasurementTypeIdsForSelectedFilter
        /// and CanGoOnNext read it.
        /// </summary>
        private readonly TemplateType _templateType;
        private string _connectToolText;
        private string _actionButtonLabel;
        private ISettingsManager _settingsManager;
        private IApplicationMessageService _messageService;
        #endregion

        #region ViewModel Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalImageSelectionViewModel"/> class.
        /// </summary>
        public ThermalImageSelectionViewModel(IFrameworkViewModel<IReportMeasurementsBaseData, ReportSelectionBaseViewModel> frameworkViewModel, TemplateType templateType) : base()
        {
            ActionButtonLabel = LanguageLookup.GetString("ADD_MEASUREMENTS");
            _templateType = templateType;
            // The chosen text depends only on the template type: BASIC_THERMAL gets one string and
            // every other type gets the other.
            if (_templateType == TemplateType.BASIC_THERMAL)
                ConnectToolText = LanguageLookup.GetString("CONNECT_EVEETOOL");
            else if(_templateType == TemplateType.IRWord)
                ConnectToolText = LanguageLookup.GetString("CONNECT_IMAGER");
            else
                ConnectToolText = LanguageLookup.GetString("CONNECT_IMAGER");
            // InitializeConfiguration must run before BGworkLoad, since loading uses the services
            // and framework view model it sets up.
            InitializeConfiguration(frameworkViewModel);
             BGworkLoad();
        }

        /// <summary>
        /// Builds the screen for existing selections: both id lists start as selected, and the
        /// report type picks the template type.
        /// </summary>
        public ThermalImageSelectionViewModel(IList<string> thermalMeasurementDetailIds, IList<string> nonThermalMeasurementDetailIds, ReportType reportType, IFrameworkViewModel<IReportMeasurementsBaseData, ReportSelectionBaseViewModel> frameworkViewModel = null) : base()
        {
            // Only the thermal id list decides the label; a non-empty list means measurements are
            // being updated, not added.
            ActionButtonLabel = (thermalMeasurementDetailIds != null && thermalMeasurementDetailIds.Count > 0 )? LanguageLookup.GetString("UPDATE_MEASUREMENTS"): LanguageLookup.GetString("ADD_MEASUREMENTS");
            // ThermalImageReportPDF and ThermalImageReportWord get DEFAULT_THERMAL here and match
            // nothing in the chain below. A report type not listed anywhere leaves the readonly
            // field at its default enum value.
            if(reportType == ReportType.ThermalImageReportPDF || reportType == ReportType.ThermalImageReportWord)
            {
                _templateType = TemplateType.DEFAULT_THERMAL;
            }
            if (reportType == ReportType.IRThermalReport || reportType == ReportType.IRThermalReportPDF)
                _templateType = TemplateType.BASIC_THERMAL;
            else if (reportType == ReportType.MultipleThermalImageReportPDF)
                _templateType = TemplateType.IRWord;
            else if(reportType== ReportType.ThermalImageMultipleReportPDF)
            {
                _isDevExpressReport = true;
                _templateType = TemplateType.IRWord;
            }
            else if(reportType == ReportType.TrendAnalysisPdfReport)
            {
                _templateType = TemplateType.TrendAnalysisPdf;
            }
            InitializeConfiguration(frameworkViewModel);
            // Union drops duplicate ids and null lists count as empty; ToList gives a list that
            // later Add and Remove calls can change. This needs _frameworkViewModel, so it must
            // follow InitializeConfiguration.
            _frameworkViewModel.SelectedItems = _frameworkViewModel.SelectedItems.Union(thermalMeasurementDetailIds ?? Enumerable.Empty<string>()).ToList();
            _frameworkViewModel.SelectedItems = _frameworkViewModel.SelectedItems.Union(nonThermalMeasurementDetailIds ?? Enumerable.Empty<string>()).ToList();
            BGworkLoad();
            // Runs after BGworkLoad has built the groups, so date groups whose items were
            // preselected can show as checked.
            NotifyGroupCheckForNewlyAddedGroups();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Unsubscribes first so a disposed item raising the static event no longer reaches this
        /// instance, then disposes and clears every loaded item.
        /// </summary>
        public void Dispose()
        {
            ReportSelectionBaseViewModel.OnSelectionChanged -= SelectionViewModel_OnSelectionChanged;

            if (_measurements != null && _measurements.Any())
            {
                foreach (ReportSelectionBaseViewModel measurement in _measurements)
                {
                    measurement.Dispose();
                }
                _measurements.Clear();
            }
        }
        /// <summary>
        /// Event that gets fired when a measurement changes between selected/not-selected state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="viewModel"></param>
        private void SelectionViewModel_OnSelectionChanged(object sender, ReportSelectionBaseViewModel viewModel)
        {
            // The sender carries the item's new selected state as a boxed bool: true adds the id
            // unless present, false removes it.
            if ((bool)sender)
            {
                if (!_frameworkViewModel.SelectedItems.Contains(viewModel.MeasurementDetailId))
                {
                    _frameworkViewModel.SelectedItems.Add(viewModel.MeasurementDetailId);
                }
            }
            else
            {
                _frameworkViewModel.SelectedItems.Remove(viewModel.MeasurementDetailId);
            }

            // SelectedMeasurementCount is computed from SelectedItems, so its change is raised by
            // hand after each edit.
            RaisePropertyChanged("SelectedMeasurementCount");
        }

        /// <summary>
        /// Get Selected Measurements Details Id
        /// </summary>
        public IList<string> SelectedMeasurements
        {
            get
            {
                // Returns the framework view model's SelectedItems, the list that the selection
                // event and GroupDateCheck edit.
                return _frameworkViewModel.SelectedItems;
            }
        }
        /// <summary>
        /// Get Selected Item Count
        /// </summary>
        public int SelectedMeasurementCount { get { return _frameworkViewModel.SelectedItems.Count; } }
        /// <summary>
        /// Changing the sort reloads the current page in the new order and rebuilds every date
        /// group from the regrouped view. IsFirstPage and IsLastPage are left as they are.
        /// </summary>
        public SortType SelectedSortItem
        {
            get
            {
                return _selectedSortItem;
            }
            set
            {
                _selectedSortItem = value;
                _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.Current, _selectedSortItem, "", _measurementTypeIdsForSelectedFilterType);
                // Cleared first because FillCollectionViewCustomGroup only appends, and groups in
                // the old order would otherwise remain.
                ThermalReportMeasurementGroup.Clear();
                FillCollectionViewCustomGroup();
                NotifyGroupCheckForNewlyAddedGroups();
            }
        }

        /// <summary>
        /// INitialize Configuration
        /// </summary>
        /// <param name="frameworkViewModel"></param>
        private void InitializeConfiguration(IFrameworkViewModel<IReportMeasurementsBaseData, ReportSelectionBaseViewModel> frameworkViewModel)
        {
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
            _messageService= ServiceLocator.ResolveType<IApplicationMessageService>();
            _measurements = new ObservableCollection<ReportSelectionBaseViewModel>();
            // Stays true until BGworkLoad has finished loading and grouping the first page.
            IsLoading = true;
            NextCommand = new RelayCommand(GoNext, CanGoOnNext);
            GroupDateChecked = new RelayCommand(GroupDateCheck);
            LoadMore = new RelayCommand(OnLoadMore);
            // Static event: one subscription receives selection changes from every
            // ReportSelectionBaseViewModel.
            ReportSelectionBaseViewModel.OnSelectionChanged += SelectionViewModel_OnSelectionChanged;
            if (frameworkViewModel == null)
            {
                // Without an injected framework view model, a new one is built with a null first
                // argument and the shared AsyncUtilsSingleton.
                _frameworkViewModel = new FrameworkViewModel<IReportMeasurementsBaseData, ReportSelectionBaseViewModel>(null, AsyncUtilsSingleton.Instance);
            }
            else
            {
                _frameworkViewModel = frameworkViewModel;
            }
        }


        /// <summary>
        /// Fill custom view models
        /// </summary>
        private void FillCollectionViewCustomGroup()
        {
            // Appends a wrapper for every group in the view, including groups already listed, so
            // after a scroll the caller must remove the duplicates.
            foreach (var item in _collectionView.Groups)
            {
                ThermalReportMeasurementGroup group = new ThermalReportMeasurementGroup((item as CollectionViewGroup));
                ThermalReportMeasurementGroup.Add(group);
            }
        }

        /// <summary>
        /// Method to check whether the viewmodel data is valid. E.g. validate the values of your properties
        /// </summary>
        /// <param name="validationContext">Validation context used to create the validation result</param>
        protected override void OnValidated(IValidationContext validationContext)
        {

        }

        /// <summary>
        /// Load the viewmodel data
        /// </summary>
        private void BGworkLoad()
        {
            // Steps are ordered: the type filter must exist before the first fetch, and
            // Measurements must be set before its default view is taken and grouped.
            GetMeasurementTypeIdsForSelectedFilter();
            RetrieveIntialData();
            _collectionView = CollectionViewSource.GetDefaultView(Measurements);
            _collectionView.GroupDescriptions.Clear();
            _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupingDate"));
            FillCollectionViewCustomGroup();
            IsLoading = false;
        }

        private void GetMeasurementTypeIdsForSelectedFilter()
        {
            _measurementTypeIdsForSelectedFilterType = new List<string>();
            var measurementCategories = new List<MeasurementCategory>();
            // BASIC_THERMAL and DEFAULT_THERMAL fetch ThermalImage, IRWord fetches Thermography
            // plus ThermalImage unless the DevExpress flag is set, and every other type, such as
            // TrendAnalysisPdf, fetches All.
            if (_templateType == TemplateType.BASIC_THERMAL)
            {
                measurementCategories.Add(MeasurementCategory.ThermalImage);
            }
            else if(_templateType == TemplateType.DEFAULT_THERMAL)
            {
                measurementCategories.Add(MeasurementCategory.ThermalImage);
            }
            else if(_templateType == TemplateType.IRWord)
            {
                measurementCategories.Add(MeasurementCategory.Thermography);
                if (!_isDevExpressReport)
                {
                    measurementCategories.Add(MeasurementCategory.ThermalImage);
                }
            }
            else
            {
                measurementCategories.Add(MeasurementCategory.All);
            }
        
            _measurementTypeIdsForSelectedFilterType = _measurementService.GetMeasurementTypeByCategory(measurementCategories).ToList();
        }
        /// <summary>
        /// Scroll load more event fired when scrolling page
        /// </summary>
        /// <param name="scrollDirection"></param>
        private void OnLoadMore(object scrollDirection)
        {
            // The view passes the direction as the string "DOWN" or "UP"; any other value or a
            // non-string does nothing.
            string scrollDirectionValue = scrollDirection as string;
            if (scrollDirectionValue == "DOWN")
            {
                if (!IsLastPage)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // A DOWN fetch returning Middle clears IsFirstPage and one returning Last sets
                    // IsLastPage. The new groups are appended, duplicates keep the newer copy, and
                    // items are trimmed from the top.
                    var pageStatus = _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.Next, _selectedSortItem, "", _measurementTypeIdsForSelectedFilterType);
                    if (pageStatus == Page.Middle)
                    {
                        IsFirstPage = false;
                    }
                    else if (pageStatus == Page.Last)
                    {
                        IsLastPage = true;
                    }

                    FillCollectionViewCustomGroup();
                    RemoveDuplicateGroupsOnScrollDown();
                    RemoveDataAtTheTop();
                    NotifyGroupCheckForNewlyAddedGroups();
                    Mouse.OverrideCursor = null;
                }
            }
            else if (scrollDirectionValue == "UP")
            {
                //On Scroll Up
                if (!IsFirstPage)
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // Mirror of the DOWN path: the previous page is fetched, its groups go to the
                    // front, duplicates keep the newer front copy, and items are trimmed from the
                    // bottom.
                    Page pageStatus = _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.Previous, _selectedSortItem, "", _measurementTypeIdsForSelectedFilterType);
                    if (pageStatus == Page.Middle)
                    {
                        IsLastPage = false;
                    }
                    else if (pageStatus == Page.First)
                    {
                        IsFirstPage = true;
                    }

                    FillCollectionViewCustomGroupOnScrollUp();
                    RemoveDuplicateGroupsOnScrollUp();
                    RemoveDataAtTheBottom();
                    NotifyGroupCheckForNewlyAddedGroups();
                    Mouse.OverrideCursor = null;
                }
            }
        }

        private void FillCollectionViewCustomGroupOnScrollUp()
        {
            // Walks the view's groups backwards and inserts each at index 0, so they keep view
            // order ahead of the existing groups: view groups A, B give A, B, then the old list.
            for (int i = _collectionView.Groups.Count - 1; i >= 0; i--)
            {
                ThermalReportMeasurementGroup group = new ThermalReportMeasurementGroup((_collectionView.Groups[i] as CollectionViewGroup));
                ThermalReportMeasurementGroup.Insert(0, group);
            }
        }
        /// <summary>
        /// Remove duplicate groups normal mode
        /// </summary>
        private void RemoveDuplicateGroupsOnScrollUp()
        {
            // After an UP scroll the newer copy of a date group is first and the older is last. A
            // checked older copy passes its check to the newer one, then one older copy is removed
            // per duplicated key.
            var duplicateKeys = ThermalReportMeasurementGroup.GroupBy(x => x.GroupBy).Where(g => g.Count() > 1).Select(y => y.Key).ToList();
            for (int i = 0; i < duplicateKeys.Count; i++)
            {
                if (ThermalReportMeasurementGroup.LastOrDefault(g => g.GroupBy.Equals(duplicateKeys[i])).IsGroupChecked)
                {
                    ThermalReportMeasurementGroup.FirstOrDefault(g => g.GroupBy.Equals(duplicateKeys[i])).IsGroupChecked = true;
                }

                ThermalReportMeasurementGroup.Remove(ThermalReportMeasurementGroup.LastOrDefault(g => g.GroupBy.Equals(duplicateKeys[i])));
            }
        }

        /// <summary>
        /// Remove Scrolling up set of items from the bottom of list
        /// </summary>
        private void RemoveDataAtTheBottom()
        {
            // Keeps at most two pages of items. With PageSize 50 and 130 items, totalDataCount is
            // 130 - 100 = 30, so the 30 last items are removed, walking groups from last to first.
            int countToRemove = _frameworkViewModel.PageSize * 2;
            int totalDataCount = ThermalReportMeasurementGroup.SelectMany(g => g.Groups).Count() - countToRemove;
            var groupsCount = ThermalReportMeasurementGroup.Count;

            if (totalDataCount > 0)
            {
                //remove items from end i.e. from last group to first group
                for (int i = groupsCount - 1; i >= 0; i--)
                {
                    for (int j = ThermalReportMeasurementGroup[i].Groups.Count - 1; j >= 0; j--)
                    {
                        ThermalReportMeasurementGroup[i].Groups.RemoveAt(j);
                        totalDataCount--;

                        if (totalDataCount == 0)
                        {
                            break;
                        }
                    }

                    if (totalDataCount == 0)
                    {
                        break;
                    }
                }

                //Remove all empty groups
                ThermalReportMeasurementGroup.RemoveAll(g => g.Groups.Count == 0);
            }
        }

        /// <summary>
        /// Remove duplicate groups normal mode
        /// </summary>
        private void RemoveDuplicateGroupsOnScrollDown()
        {
            // After a DOWN scroll the older copy of a date group is first and the newer is last. A
            // checked older copy passes its check to the newer one, then one older copy is removed
            // per duplicated key.
            var duplicateKeys = ThermalReportMeasurementGroup.GroupBy(x => x.GroupBy).Where(g => g.Count() > 1).Select(y => y.Key).ToList();
            for (int i = 0; i < duplicateKeys.Count; i++)
            {
                if (ThermalReportMeasurementGroup.FirstOrDefault(g => g.GroupBy.Equals(duplicateKeys[i])).IsGroupChecked)
                {
                    ThermalReportMeasurementGroup.LastOrDefault(g => g.GroupBy.Equals(duplicateKeys[i])).IsGroupChecked = true;
                }
                ThermalReportMeasurementGroup.Remove(ThermalReportMeasurementGroup.FirstOrDefault(g => g.GroupBy.Equals(duplicateKeys[i])));
            }
        }

        /// <summary>
        /// Remove scrolling down set of items from the top of list
        /// </summary>
        private void RemoveDataAtTheTop()
        {
            // Same limit as RemoveDataAtTheBottom but trims from the front: with PageSize 50 and
            // 130 items, the first 30 items are removed, group by group.
            int countToRemove = _frameworkViewModel.PageSize * 2;
            int totalDataCount = ThermalReportMeasurementGroup.SelectMany(g => g.Groups).Count() - countToRemove;

            if (totalDataCount > 0)
            {
                foreach (var group in ThermalReportMeasurementGroup)
                {
                    // The count is read before the loop because each RemoveAt(0) shrinks Groups,
                    // which would otherwise cut the loop short.
                    int currentGroupCount = group.Groups.Count;
                    for (int j = 0; j < currentGroupCount; j++)
                    {
                        group.Groups.RemoveAt(0);
                        totalDataCount--;

                        if (totalDataCount == 0)
                        {
                            break;
                        }
                    }

                    if (totalDataCount == 0)
                    {
                        break;
                    }
                }

                //Remove all empty groups
                ThermalReportMeasurementGroup.RemoveAll(g => g.Groups.Count == 0);
            }
        }

        /// <summary>
        /// Notify group check
        /// IsGroupChecked property used to reselect the groups those
        /// were pre selected.
        /// </summary>
        private void NotifyGroupCheckForNewlyAddedGroups()
        {
            foreach (var group in ThermalReportMeasurementGroup)
            {
                group.NotifyGroupCheck(group);
            }
        }

        /// <summary>
        /// Retrieve initial list
        /// </summary>
        private void RetrieveIntialData()
        {
            // Always loads the current page; the flags are then reset so DOWN may fetch and UP may
            // not.
            _frameworkViewModel.RetrieveData(_authProvider.CurrentUser.UserId, DataSelection.Current, _selectedSortItem, "", _measurementTypeIdsForSelectedFilterType);
            Measurements = _frameworkViewModel.VirtualizationCollection;
            IsFirstPage = true;
            IsLastPage = false;
            IsLoadedEnough = false;
        }

        /// <summary>
        /// Lets the two-measurement notice show once; it is cleared whenever the selection is empty
        /// or enough is selected, so it can show again later.
        /// </summary>
        bool isMessageDisplayed = false;
        /// <summary>
        /// Check if user can perform next click
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanGoOnNext(object obj)
        {
            // An empty selection always blocks Next. TrendAnalysisPdf needs at least two ids, so
            // one selected id blocks Next and shows the notice; any other template type needs only
            // one.
            if (_frameworkViewModel.SelectedItems.Count > 0)
            {
                if (_templateType == TemplateType.TrendAnalysisPdf)
                {
                    if (_frameworkViewModel.SelectedItems.Count <= 1)
                    {
                        if(!isMessageDisplayed)
                        {
                            isMessageDisplayed = true;
                            _messageService.ShowInformation(LanguageLookup.GetString("ATLEAST_TWO_MEASUREMENTS"), LanguageLookup.GetString("SELECT_MEASUREMENTS_INCLUDE"));                            
                        }
                        return false;
                    }
                    else
                    {
                        isMessageDisplayed = false;
                        return true;
                    }
                }
                else
                {
                    isMessageDisplayed = false;
                    return true;
                }
            }
            else
            {
                if (isMessageDisplayed)
                {
                    isMessageDisplayed = false;
                }
                return false;
            }
        }


        private void GoNext(object obj)
        {
            // The command only records the choice; the code that opened this view reads
            // ShouldCreateReport afterwards.
            ShouldCreateReport = true;
        }

        private void GroupDateCheck(object parameter)    
        {
            // The parameter is an object array: index 0 is the boxed checked state and index 1 the
            // group's date text; an empty date does nothing.
            object[] parameters = (object[])parameter;
            bool isChecked = (bool)parameters[0];
            string date = parameters[1].ToString();
            IList<string> measurementDetailIds = null;
            if (!string.IsNullOrEmpty(date))
            {
                // The date text must match "MMMM dd, yyyy" in the current culture, or ParseExact
                // throws a FormatException. It is rewritten as yyyy-MM-dd for the service query.
                DateTime dateValue = DateTime.ParseExact(date, "MMMM dd, yyyy", CultureInfo.CurrentCulture);
                string modifiedDate = dateValue.ToString("yyyy-MM-dd");
                /*measurementdetailids only from loaded date group in the list*/
                measurementDetailIds = _measurementService.RetrieveMeasurementDetailIdsByModifiedDate(_authProvider.CurrentUser.UserId, modifiedDate, "", _measurementTypeIdsForSelectedFilterType, MeasurementCategory.All);

                // The ids come from the service for the whole date and type filter, not only from
                // loaded items. Checking adds each missing id and unchecking removes each one.
                if (isChecked)
                {
                    foreach (var measurementDetailId in measurementDetailIds)
                    {
                        if (!_frameworkViewModel.SelectedItems.Contains(measurementDetailId))
                        {
                            _frameworkViewModel.SelectedItems.Add(measurementDetailId);
                        }
                    }
                }
                else
                {
                    foreach (var measurementDetailId in measurementDetailIds)
                    {
                        _frameworkViewModel.SelectedItems.Remove(measurementDetailId);
                    }
                }

                /*particular GROUP*/
                var measurements = Measurements.Where(x => x.ModifiedDate.Date == dateValue.Date).ToList();
                foreach (var item in measurements)
                {
                    item.IsSelected = isChecked;
                }
                RaisePropertyChanged("SelectedMeasurementCount");
            }
        }
        #endregion


        #region public properties

        public string ActionButtonLabel {
            get
            {
                return _actionButtonLabel;
            }
            set
            {
                _actionButtonLabel = value;
                RaisePropertyChanged("ActionButtonLabel");
            }
        }
        /// <summary>
        /// Measurements
        /// </summary>
        public ObservableCollection<ReportSelectionBaseViewModel> Measurements
        {
            get { return _measurements; }
            // Private set: only RetrieveIntialData replaces the list, and it raises a change so
            // the view rebinds.
            private set
            {
                _measurements = value;
                RaisePropertyChanged(nameof(Measurements));
            }
        }

        /// <summary>
        /// Is Loading
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        /// <summary>
        /// Is lastpage
        /// </summary>
        public bool IsLastPage
        {
            get { return _isLastPage; }
            set
            {
                _isLastPage = value;
                RaisePropertyChanged(nameof(IsLastPage));
            }
        }
        /// <summary>
        /// Is firstpage
        /// </summary>
        public bool IsFirstPage
        {
            get { return _isFirstPage; }
            set
            {
                _isFirstPage = value;
                RaisePropertyChanged(nameof(IsFirstPage));
            }
        }

        /// <summary>
        /// Is loaded enough item..used to toggle normal and virtualized mode
        /// </summary>
        public bool IsLoadedEnough
        {
            get { return _isLoadedEnough; }
            set
            {
                _isLoadedEnough = value;
                RaisePropertyChanged(nameof(IsLoadedEnough));
            }
        }

        /// <summary>
        /// Get or set if the report should be created or not
        /// </summary>
        public bool ShouldCreateReport { get; private set; }

        /// <summary>
        /// Thermal Report Measurement group
        /// </summary>
        public ObservableCollection<ThermalReportMeasurementGroup> ThermalReportMeasurementGroup
        {
            get
            {
                return _thermalReportMeasurementGroup;
            }
            // Unlike the other properties, the setter raises no change notification.
            set
            {
                _thermalReportMeasurementGroup = value;
            }
        }

        public string ConnectToolText
        {
            get { return _connectToolText; }
            set
            {
                _connectToolText = value;
                RaisePropertyChanged(nameof(ConnectToolText));
            }
        }

        /// <summary>
        /// Sort Types
        /// </summary>
        public List<SortType> SortTypes
        {
            // Fixed list of four sort choices; choosing one sets SelectedSortItem, which reloads
            // and regroups the data.
            get { return _sortTypes; }
        }

        #endregion

    }
}
