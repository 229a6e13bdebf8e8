using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using static ZenmeRex.Language.LanguageLookup;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class BaseAssetListViewModel : ZenmeRex.Base.Default.ZenmeRexViewModelBase, IAssetListViewModel, IDisposable
    {
        private const string DOWN = "DOWN";
        private const string UP = "UP";
        private ObservableCollection<AssetViewModel> _assetList = new ObservableCollection<AssetViewModel>();
        private string _selectedContainerID = string.Empty;
        private readonly IFrameworkViewModel<IAsset, AssetViewModel> _frameworkViewModel;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IAssetFilterControlViewModel _assetFilterControlViewModel;
        private readonly IEnumMappingService _enumMappingService;
        protected readonly IAssetService _assetService;
        protected readonly IUIVisualizerService _uiService;
        protected readonly IFeatureToggleService _featureToggleService;
        private const string MODIFIED_BY = "ModifiedBy";
        private const string ASSET_NAME = "AssetName";
        private string _assetContainerTitle;
        protected AssetViewModel _selectedAsset;
        private bool _isFirstPage;
        private bool _isLastPage;
        private bool _shouldShowLoading;
        private string _progressStatus;
        private List<string> _breadcrumbList = new List<string>();
        private string _breadcrumbOverflowPath = string.Empty;
        private bool _isLoadedEnough;
        private bool _noAssetVisibility;
        protected List<FrameworkVmAssetFilterProperties> _framewrokFilterPropertiesList;
        private bool _isFilterDialgoueOpen;
        private bool _filterPopupState;
        private ObservableCollection<AssetSelectedFilterViewModel> _selectedAssetFilters;
        private string _assetTabSearchText = string.Empty;
        private MouseStateForIcons _mouseStateForAssetIcons;
        private readonly AssetHelper _assetHelper;
        protected bool _isAssetListEditSelected;
        private bool _isFeatureToggleEnabled;
        private SortType _sortType;
        protected IApplicationMessageService _messageService;
        private bool _isAssetTabSearchTextEmpty;
        private SearchByType _assetTabSearchByType;
        private string _organizationId;
        protected bool _isAssetTabSearchResultAssetClicked;
        private bool _isAssetTabSearchResultCountZero;
        private bool _isSearchResultGroups;
        private string _listTitle;
        private bool _isAddButtonEnabled;

        /// <summary>
        /// For showing details of search result shown in Asset page as a tabbed page
        /// When clicked on a result it self will cut it self off.
        /// </summary>
        public ICommand AssetTabSearchResultClickCommand { get; }

        /// <summary>
        /// Search action triggered by pressing enter after text input in asset tab search box
        /// A separated class of command object required for passing argument, so that we can 
        /// trigger the search by pressing enter and button both.
        /// </summary>
        public ICommand OnAssetTabSearchCommand { get; }

        /// <summary>
        /// Triggered when scrolled to end, need to fetch the next page.
        /// </summary>
        public ICommand FetchMoreAssetDataCommand { get; }

        /// <summary>
        /// Occurs when filter popup was Closing.
        /// </summary>
        public ICommand FilterPopUpClosingCommand { get; }

        /// <summary>
        /// Occurs when filter popup was opening.
        /// </summary>
        public ICommand FilterPopUpOpenedCommand { get; }

        /// <summary>
        /// Occurs when filter icon was clicked.
        /// </summary>
        public ICommand AssetFilterCommand { get; }

        /// <summary>
        /// Occurs when a selected filter was closed.
        /// </summary>
        public ICommand SelectedFilterClosed { get; }

        /// <summary>
        /// Command to load Asset Details from database
        /// </summary>
        public ICommand AssetClickCommand { get; }

        /// <summary>
        /// Command to sort Asset.
        /// </summary>
        public ICommand AssetListSortCommand { get; }

        /// <summary>
        /// Event is raised when a search is triggered in asset page
        /// </summary>
        public event EventHandler<string> OnSearchResultContainerClick;
        /// <summary>
        /// Occurs when asset list selection is change.
        /// </summary>
        public event AssetListSelectionChangedDelegate AssetListSelectionChangedEvent;

        /// <summary>
        /// Occurs when close asset assign window.
        /// </summary>
        public event CloseAssetAssignWindowDelegate CloseAssetAssignWindowEvent;

        /// <summary>
        /// This event is raised when add asset button clicked
        /// </summary>
        public event AddAssetNotificationDelegate AddAssetNotificationEvent;

        /// <summary>
        ///Confirmation event with false option for services like 
        ///MoveAsset which does not break asset pull trigger.
        /// </summary>
        public event RaiseConfirmationEvent ConfirmationEvent;

        /// <summary>
        /// Determins search result display is groups or assets
        /// </summary>
        public bool IsSearchResultGroups
        {
            get { return _isSearchResultGroups; }
            set
            {
                _isSearchResultGroups = value;
                RaisePropertyChanged(nameof(IsSearchResultGroups));
            }
        }

        /// <summary>
        /// String wrapper for asste container 
        /// or text for asset tab search results
        /// </summary>
        public string ListTitle
        {
            get { return _listTitle; }
            set
            {
                _listTitle = value;
                RaisePropertyChanged(nameof(ListTitle));
            }
        }

        /// <summary>
        /// Determins no search result text visibility.
        /// </summary>
        public bool IsAssetTabSearchResultCountZero
        {
            get { return _isAssetTabSearchResultCountZero; }
            set
            {
                _isAssetTabSearchResultCountZero = value;
                RaisePropertyChanged(nameof(IsAssetTabSearchResultCountZero));
            }
        }

        /// <summary>
        /// Flag determining if search text is empty.
        /// </summary>
        public bool IsAssetTabSearchTextEmpty
        {
            get { return _isAssetTabSearchTextEmpty; }
            set
            {
                _isAssetTabSearchTextEmpty = value;
                RaisePropertyChanged(nameof(IsAssetTabSearchTextEmpty));
            }
        }

        /// <summary>
        /// Current(Source) Container Id.
        /// </summary>
        public string ContainerId
        {
            get { return _selectedContainerID; }
        }

        /// <summary>
        /// Gets or sets the selected filters.
        /// </summary>
        public ObservableCollection<AssetSelectedFilterViewModel> SelectedFilters
        {
            get { return _selectedAssetFilters; }
            set
            {
                _selectedAssetFilters = value;
                RaisePropertyChanged(nameof(SelectedFilters));
            }
        }

        public string SelectedTestPointPath { get; set; }

        /// <summary>
        /// Currently Selected Container path.
        /// </summary>
        public string AssetContainerPath { get; set; }

        /// <summary>
        /// Gets or sets the flag to show if there are any assets available.
        /// </summary>
        public bool IsLoadedEnough
        {
            get
            {
                return _isLoadedEnough;
            }
            set
            {
                _isLoadedEnough = value;
                RaisePropertyChanged(nameof(IsLoadedEnough));
            }
        }

        /// <summary>
        /// Gets or sets the title of the asset container.
        /// </summary>
        public string AssetContainerTitle
        {
            get
            {
                return _assetContainerTitle;
            }
            set
            {
                _assetContainerTitle = value;
                // Setting the container title also replaces ListTitle, which overwrites any search
                // result title currently shown.
                ListTitle = _assetContainerTitle;
                RaisePropertyChanged(nameof(AssetContainerTitle));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether there are any assets.
        /// </summary>
        public bool NoAssetVisibility
        {
            get
            {
                return _noAssetVisibility;
            }
            set
            {
                _noAssetVisibility = value;
                RaisePropertyChanged(nameof(NoAssetVisibility));
            }
        }

        /// <summary>
        /// Gets or sets the list of assets in the selected container.
        /// </summary>
        public ObservableCollection<AssetViewModel> AssetList
        {
            get
            {
                return _assetList;
            }
            set
            {
                _assetList = value;
                RaisePropertyChanged(nameof(AssetList));
            }
        }

        /// <summary>
        /// Gets or sets the search text only for asset tab.
        /// </summary>
        public string AssetTabSearchText
        {
            get
            {
                return _assetTabSearchText;
            }
            set
            {
                _assetTabSearchText = value;
                RaisePropertyChanged(nameof(AssetTabSearchText));
            }
        }

        /// <summary>
        /// Gets or sets the asset tab search by types.
        /// </summary>
        public SearchByType AssetTabSearchByType
        {
            get
            {
                return _assetTabSearchByType;
            }
            set
            {
                _assetTabSearchByType = value;
                RaisePropertyChanged(nameof(AssetTabSearchByType));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it's the first page of data or not
        /// </summary>
        public bool IsFirstPage
        {
            get
            {
                return _isFirstPage;
            }
            set
            {
                _isFirstPage = value;
                RaisePropertyChanged(nameof(IsFirstPage));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it's the last page of data or not
        /// </summary>
        public bool IsLastPage
        {
            get
            {
                return _isLastPage;
            }
            set
            {
                _isLastPage = value;
                RaisePropertyChanged(nameof(IsLastPage));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether should show loading progressbar or not
        /// </summary>
        public bool ShouldShowLoading
        {
            get
            {
                return _shouldShowLoading;
            }
            set
            {
                _shouldShowLoading = value;
                RaisePropertyChanged(nameof(ShouldShowLoading));
            }
        }

        /// <summary>
        /// Gets or sets the progress status message string.
        /// </summary>
        public string ProgressStatus
        {
            get
            {
                return _progressStatus;
            }
            set
            {
                _progressStatus = value;
                RaisePropertyChanged(nameof(ProgressStatus));
            }
        }

        /// <summary>
        /// gets or sets a value indicating the mouse state for the filter icon button
        /// </summary>
        public MouseStateForIcons MouseStateForAssetIcons
        {
            get
            {
                return _mouseStateForAssetIcons;
            }
            set
            {
                _mouseStateForAssetIcons = value;
                RaisePropertyChanged(nameof(MouseStateForAssetIcons));
            }
        }

        /// <summary>
        /// Gets the asset filter dialog box view model.
        /// </summary>
        public IAssetFilterControlViewModel AssetFilterControlViewModel
        {
            get { return _assetFilterControlViewModel; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether filter popup is open or not.
        /// </summary>
        public bool IsFilterDialogueOpen
        {
            get
            {
                return _isFilterDialgoueOpen;
            }
            set
            {
                _isFilterDialgoueOpen = value;
                RaisePropertyChanged(nameof(IsFilterDialogueOpen));
            }
        }

        /// <summary>
        /// Gets or sets the selected test point path if TestPoints specified
        /// </summary>
        public IAssetTestPointViewModel SelectedTestPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether asset list Edit is selected
        /// </summary>
        public virtual bool IsAssetListEditSelected
        {
            get
            {
                return _isAssetListEditSelected;
            }
            set
            {
                _isAssetListEditSelected = value;
                RaisePropertyChanged(nameof(IsAssetListEditSelected));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Asset Tagging is turned on or off.
        /// </summary>
        public bool IsFeatureToggleEnabled
        {
            get
            {
                return _isFeatureToggleEnabled;
            }
            set
            {
                _isFeatureToggleEnabled = value;
                RaisePropertyChanged(nameof(IsFeatureToggleEnabled));
            }
        }

        /// <summary>
        /// Gets or sets breadcrumb container heirarchies
        /// </summary>
        public List<string> BreadcrumbList
        {
            get
            {
                return _breadcrumbList;
            }
            set
            {
                _breadcrumbList = value;
                RaisePropertyChanged(nameof(BreadcrumbList));
            }
        }

        /// <summary>
        /// Gets or sets breadcrumb container overflow string
        /// </summary>
        public string BreadcrumbOverflowPath
        {
            get
            {
                return _breadcrumbOverflowPath;
            }
            set
            {
                _breadcrumbOverflowPath = value;
                RaisePropertyChanged(nameof(BreadcrumbOverflowPath));
                RaisePropertyChanged(nameof(BreadcrumbVisibility));
            }
        }

        /// <summary>
        /// Gets a value indicating whether breadcrumb container should be visible.
        /// </summary>
        public bool BreadcrumbVisibility
        {
            // This visibility depends on BreadcrumbList. It is raised only from the
            // BreadcrumbOverflowPath setter, so BreadcrumbList should be set before the overflow
            // path.
            get { return BreadcrumbList.Any(); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether add button should be enabled.
        /// </summary>
        public bool IsAddButtonEnabled
        {
            get
            {
                return _isAddButtonEnabled;
            }
            set
            {
                _isAddButtonEnabled = value;
                RaisePropertyChanged(nameof(IsAddButtonEnabled));
            }
        }

        protected void RaiseAddAssetNotificationEvent()
        {
            // Passes the container path and id so the add-asset handler knows where a new asset
            // should go.
            AddAssetNotificationEvent?.Invoke(AssetContainerPath, ContainerId);
        }

        /// <summary>
        /// Filter pop up open command
        /// </summary>
        /// <param name="obj"></param>
        private void OnFilterPopUpOpening(object obj)
        {
            MouseStateForAssetIcons = MouseStateForIcons.selected;
            _assetFilterControlViewModel.ClearSearchText();
        }

        /// <summary>
        /// Asset filter command
        /// </summary>
        /// <param name="obj"></param>
        private void OnAssetFilterCommand(object obj)
        {
            // _filterPopupState tracks the popup separately from IsFilterDialogueOpen, so that a
            // close from the popup itself (see OnFilterPopUpClosing) keeps the toggle in sync.
            if (_filterPopupState != true)
            {
                IsFilterDialogueOpen = true;
                _filterPopupState = true;
            }
            else
            {
                IsFilterDialogueOpen = false;
                _filterPopupState = false;
            }
        }

        /// <summary>
        /// This method sets the clicked asset as the selected asset.
        /// </summary>
        protected virtual void OnAssetClickCommandExecute(object obj)
        {
            // A null parameter keeps the current selection. A non-asset parameter clears it to
            // null through the as cast.
            if (obj == null)
            {
                return;
            }

            _selectedAsset = obj as AssetViewModel;
        }

        /// <summary>
        /// Only records the clicked search result. Derived classes add navigation or selection
        /// events.
        /// </summary>
        protected virtual void OnAssetTabSearchResultClick(object obj)
        {
            if (obj == null)
            {
                return;
            }

            _selectedAsset = obj as AssetViewModel;
        }


        /// <summary>
        /// This is a private method to get the list of assets
        /// </summary>
        private void GetAssetsListFromDb(DateTime modifiedSince)
        {
            // Filters are reset on every container load, so a new container never opens with the
            // previous container's filter ids applied.
            _framewrokFilterPropertiesList?.Clear();

            // SelectedFilters and the filter popup are bound to the view, so they are cleared on
            // the UI thread. The data list is cleared directly, since it is not bound.
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                SelectedFilters?.Clear();
                _assetFilterControlViewModel.UncheckFilterSetOnRefresh();
                _assetFilterControlViewModel.ClearSearchText();
            });

            MouseStateForAssetIcons = MouseStateForIcons.Unselected;
            // This load uses an empty search text, name search and a null organisation id, so it
            // never carries over an asset tab search. The current sort order is kept.
            _frameworkViewModel.RetrieveData(
                                _selectedContainerID,
                                DataSelection.NoDataMovement,
                                _sortType,
                                string.Empty,
                                _framewrokFilterPropertiesList,
                                SearchByType.Name,
                                null);
            // A fresh load always lands on the first page, so upward paging is blocked and
            // downward paging is allowed until the framework reports the last page.
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                IsFirstPage = true;
                IsLastPage = false;
                IsLoadedEnough = false;
            });

            // After data retrieve from DB we need to update if this changed from server.
            if ((modifiedSince == DateTime.MinValue) && _assetList != null && _assetList.Count > 0)
            {
                _assetService.UpdateAssetIfModifiedSince(_selectedContainerID, _assetList[0].AssetModifiedDate);
            }
        }

        protected void RaiseSearchResultContainerClick(string containerId)
        {
            OnSearchResultContainerClick?.Invoke(this, containerId);
        }

        protected void RaiseAssetListSelectionChangedEvent()
        {
            AssetListSelectionChangedEvent?.Invoke(_selectedAsset);
        }

        protected void RaiseCloseAssetAssignWindowEvent()
        {
            CloseAssetAssignWindowEvent?.Invoke();
        }

        protected virtual void AddAssetsInBackground()
        {
            try
            {
                _frameworkViewModel.RetrieveData(
                            _selectedContainerID,
                            DataSelection.NoDataMovement,
                            _sortType,
                            AssetTabSearchText,
                            _framewrokFilterPropertiesList,
                            AssetTabSearchByType, _organizationId);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in AddAssetsInBackground", ex);
            }
        }

        /// <summary>
        /// Handles scroll-to-edge paging. The parameter must be exactly "DOWN" or "UP". Any other
        /// value, including null, fetches nothing. Paging down is skipped once IsLastPage is set,
        /// and paging up is skipped while IsFirstPage is set.
        /// </summary>
        protected virtual void OnFetchMoreExecute(object obj)
        {
            string data = obj as string;
            // The default result is NONE. When neither branch runs (for example "DOWN" on the
            // last page, "UP" on the first page, or an unknown argument), no flag changes below.
            Page page = Page.NONE;

            // The wait cursor covers only the synchronous RetrieveData call. It is restored before
            // the page flags are updated.
            _messageService.SetCursor(Cursors.Wait);
            if ((data == DOWN) && (IsLastPage == false))
            {
                page = _frameworkViewModel.RetrieveData(
                            _selectedContainerID,
                            DataSelection.DataDown,
                            _sortType,
                            AssetTabSearchText,
                            _framewrokFilterPropertiesList,
                            AssetTabSearchByType,
                            _organizationId);
            }

            if ((data == UP) && (IsFirstPage == false))
            {
                page = _frameworkViewModel.RetrieveData(
                            _selectedContainerID,
                            DataSelection.DataUp,
                            _sortType,
                            AssetTabSearchText,
                            _framewrokFilterPropertiesList,
                            AssetTabSearchByType,
                            _organizationId);
            }
            _messageService.SetCursor(Cursors.Arrow);
            // The flags only move in one direction per result. NoDataMovement clears both,
            // FirstPage sets only IsFirstPage, and LastPage sets only IsLastPage. For example,
            // paging down from a middle page to the last page leaves IsFirstPage as it was and
            // sets IsLastPage.
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                if (page == Page.NoDataMovement)
                {
                    IsFirstPage = false;
                    IsLastPage = false;
                }
                else if (page == Page.First)
                {
                    IsFirstPage = true;
                }
                else if (page == Page.Last)
                {
                    IsLastPage = true;
                }
            });
        }

        /// <summary>
        /// This method removes a closed filter and sets the mouse state for the filter icon.
        /// </summary>
        /// <param name="obj">object type parameter</param>
        private void OnSelectedFilterClosed(object obj)
        {
            AssetSelectedFilterViewModel model = obj as AssetSelectedFilterViewModel;
            if (model == null) return;

            // The filter id must be removed from the framework filter list before the reload
            // below. Otherwise the closed filter would still be applied to the query.
            RemoveSelectedFilterFromDict(model);
            /* remove all the selected filter */
            _ = SelectedFilters.RemoveAll(x => x.SelectedFilterName == model.SelectedFilterName && x.SelectedFilterType == model.SelectedFilterType);
            // This reloads from the first page with the reduced filter set, keeping the current
            // search text, search type and sort order.
            _frameworkViewModel.RetrieveData(
                                _selectedContainerID,
                                DataSelection.NoDataMovement,
                                _sortType,
                                AssetTabSearchText,
                                _framewrokFilterPropertiesList,
                                AssetTabSearchByType,
                                _organizationId);

            AsyncUtils.ExecuteOnUIThread(() =>
            {
                IsFirstPage = true;
                IsLastPage = false;
            });

            // The filter icon returns to its normal look only when no filter chips remain. With
            // filters still active, it keeps its pressed state.
            if (SelectedFilters.Count == 0)
            {
                MouseStateForAssetIcons = MouseStateForIcons.Unselected;
            }

            // updating the filter list to existing state..
            _assetFilterControlViewModel.UpdateFilterList(model);
        }

        /// <summary>
        /// This method removes the filter ID from the corresponding filter property.
        /// </summary>
        /// <param name="model">A selected filter</param>
        private void RemoveSelectedFilterFromDict(AssetSelectedFilterViewModel model)
        {
            // Filter ids are stored as strings, so the enum on the chip is mapped back to its id
            // before removal. RemoveAll drops every copy of that id, not just the first one.
            if (model.SelectedFilterType == AssetFilterTypes.AssetSeverityStatus)
            {
                List<string> assetSeverityId = _framewrokFilterPropertiesList.FirstOrDefault(x => x.FilterType == AssetFilterTypes.AssetSeverityStatus).FilterIds;
                AssetStatusSelectedFilter assetStatusSelectedFilter = model as AssetStatusSelectedFilter;
                AssetSeverityStatus assetSeverityStatus = assetStatusSelectedFilter.AssetStatus;
                assetSeverityId.RemoveAll(x => x == _enumMappingService.GetAssetSeverityIdFromAssetSeverityStatus(assetSeverityStatus));
            }
            else if (model.SelectedFilterType == AssetFilterTypes.AssetType)
            {
                List<string> assetTypeId = _framewrokFilterPropertiesList.FirstOrDefault(x => x.FilterType == AssetFilterTypes.AssetType).FilterIds;
                AssetTypeSelectedFilter assetTypeSelectedFilter = model as AssetTypeSelectedFilter;
                AssetType assetType = assetTypeSelectedFilter.AssetTypes;
                assetTypeId.RemoveAll(x => x == _enumMappingService.GetAssetTypeIdFromAssetTypeStatus(assetType));
            }
        }

        /// <summary>
        /// Dispose all resources.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            // Nulling AssetList raises a property change, so bindings release the virtualization
            // collection. The filter event is unsubscribed to match the subscription made in the
            // constructor.
            AssetTabSearchText = null;
            AssetList?.Clear();
            AssetList = null;
            _assetFilterControlViewModel.AssetFilterSelectionChangeEvent -= AssetFilterControlViewModel_AssetFilterSelectionChangeEvent;

            base.OnDispose(disposing);
        }

        /// <summary>
        /// Filter pop up closing command
        /// </summary>
        /// <param name="obj"></param>
        private void OnFilterPopUpClosing(object obj)
        {
            // Closing the popup resets _filterPopupState. This keeps the next click on the filter
            // icon opening the popup rather than closing it.
            if (SelectedFilters.Count == 0)
            {
                MouseStateForAssetIcons = MouseStateForIcons.Unselected;
            }
            _filterPopupState = false;
        }

        /// <summary>
        /// Rebuilds all filter chips from the full filter set the filter control sends, then
        /// reloads from the first page. The list from args replaces the stored filter list by
        /// reference rather than being copied.
        /// </summary>
        protected virtual void AssetFilterControlViewModel_AssetFilterSelectionChangeEvent(List<FrameworkVmAssetFilterProperties> args)
        {
            // The chips are cleared first because args holds the complete selection, not a change.
            // Adding to the old chips would duplicate them.
            SelectedFilters.Clear();
            _framewrokFilterPropertiesList = args;
            foreach (var item in args)
            {
                if (item.FilterType == AssetFilterTypes.AssetSeverityStatus)
                {
                    foreach (var val in item.FilterIds)
                    {
                        AssetSeverityStatus assetSeverityStatus = _enumMappingService.GetAssetSeverityStatusFromId(val);
                        SelectedFilters.Add(new AssetStatusSelectedFilter(_assetHelper.GetResourceStringForAssetStatus(assetSeverityStatus), item.FilterType, assetSeverityStatus));
                    }
                }
                else if (item.FilterType == AssetFilterTypes.AssetType)
                {
                    foreach (var val in item.FilterIds)
                    {
                        AssetType assetTypeId = _enumMappingService.GetAssetTypeFromId(val);
                        SelectedFilters.Add(new AssetTypeSelectedFilter(_assetHelper.GetResourceStringForAssetType(assetTypeId), item.FilterType, assetTypeId));
                    }
                }
            }
            _frameworkViewModel.RetrieveData(
                _selectedContainerID,
                DataSelection.NoDataMovement,
                _sortType,
                AssetTabSearchText,
                _framewrokFilterPropertiesList,
                AssetTabSearchByType,
                _organizationId);

            AsyncUtils.ExecuteOnUIThread(() =>
            {
                IsFirstPage = true;
                IsLastPage = false;
            });

            // With search text present, the title shows the search result count taken from the
            // first loaded asset. It shows 0 when the list is empty. For example, a SEARCH_RESULTS
            // format of "{0} results" with a first item count of 12 gives "12 results".
            ListTitle = IsAssetTabSearchTextEmpty ? AssetContainerTitle :
                        string.Format(GetString("SEARCH_RESULTS"),
                        (AssetList?.FirstOrDefault() != null) ? AssetList?.FirstOrDefault()?.SearchResultCount : 0);
        }

        /// <summary>
        /// Runs an asset tab search across the organisation. The container id is null and the sort
        /// is always name ascending, regardless of _sortType. Nothing runs when there is no
        /// signed-in user with an organisation id.
        /// </summary>
        protected void GetAssetTabSearchResults()
        {
            if (_authProvider?.CurrentUser?.OrganizationId == null) return;
            _frameworkViewModel.RetrieveData(null,
                DataSelection.NoDataMovement,
                SortType.NameAtoZ,
                AssetTabSearchText,
                _framewrokFilterPropertiesList,
                AssetTabSearchByType,
                _organizationId);

            // A new search always starts on its first page.
            AsyncUtils.ExecuteOnUIThread(() =>
            {
                IsFirstPage = true;
                IsLastPage = false;
            });

            if (AssetList != null)
            {
                // The no-results notice depends on the count of loaded items after the search. An
                // empty first page shows the notice.
                IsAssetTabSearchResultCountZero = AssetList.Count > 0 ? false : true;
                ListTitle = IsAssetTabSearchTextEmpty ? AssetContainerTitle : 
                            string.Format(GetString("SEARCH_RESULTS"),
                            (AssetList?.FirstOrDefault() != null) ? AssetList?.FirstOrDefault()?.SearchResultCount : 0);
            }
        }
        /// <summary>
        /// Triggered when select the sort icon.
        /// </summary>
        /// <param name="obj">object type parameter</param>
        private void OnAssetListSortCommandExecute(object obj)
        {
            // The sort type must be updated before the reload, because RetrieveData reads
            // _sortType.
            PrepareSortCriteria(obj);

            // A sort reload keeps the filters, but uses an empty search text, name search and a
            // null organisation id.
            _frameworkViewModel.RetrieveData(
                                _selectedContainerID,
                                DataSelection.NoDataMovement,
                                _sortType,
                                string.Empty,
                                _framewrokFilterPropertiesList,
                                SearchByType.Name,
                                null);
            // These flags are set directly rather than through AsyncUtils.ExecuteOnUIThread, so
            // this assumes the command runs on the UI thread.
            IsFirstPage = true;
            IsLastPage = false;
        }

        /// <summary>
        /// A method to prepare required sort type object
        /// </summary>
        /// <param name="obj"></param>
        private void PrepareSortCriteria(object obj)
        {
            string sortColumnName = obj?.ToString();
            if (sortColumnName == MODIFIED_BY)
            {
                if (_sortType == SortType.ModifiedByAlphaDesc)
                {
                    _sortType = SortType.ModifiedByAlphaAsc;
                }
                else if (_sortType == SortType.ModifiedByAlphaAsc)
                {
                    _sortType = SortType.ModifiedByAlphaDesc;
                }
                else
                {
                    _sortType = SortType.ModifiedByAlphaAsc;
                }
            }
            else if (sortColumnName == ASSET_NAME)
            {
                if (_sortType == SortType.NameZtoA)
                {
                    _sortType = SortType.NameAtoZ;
                }
                else if (_sortType == SortType.NameAtoZ)
                {
                    _sortType = SortType.NameZtoA;
                }
                else
                {
                    _sortType = SortType.NameAtoZ;
                }
            }
        }

        /// <summary>
        /// The framework view model may be null. A default asset framework view model is then
        /// created. AssetList is bound to its VirtualizationCollection, so every RetrieveData call
        /// fills AssetList in place.
        /// </summary>
        public BaseAssetListViewModel(IFrameworkViewModel<IAsset, AssetViewModel> frameworkViewModel)
        {
            AssetTabSearchByType = SearchByType.Name;
            _assetService = this.CatelServiceLocator.ResolveType<IAssetService>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            FetchMoreAssetDataCommand = new RelayCommand(OnFetchMoreExecute);
            if (frameworkViewModel == null)
            {
                _frameworkViewModel = new FrameworkViewModel<IAsset, AssetViewModel>(null, DALEnum.Asset, AsyncUtilsSingleton.Instance, 6);
            }
            else
            {
                _frameworkViewModel = frameworkViewModel;
            }

            AssetList = _frameworkViewModel.VirtualizationCollection;
            AssetClickCommand = new RelayCommand(OnAssetClickCommandExecute);
            AssetTabSearchResultClickCommand = new RelayCommand(OnAssetTabSearchResultClick);
            _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            // This reads CurrentUser without a null check, so a signed-in user must exist when
            // this view model is created.
            _organizationId = _authProvider.CurrentUser.OrganizationId;
            _uiService = CatelServiceLocator.ResolveType<IUIVisualizerService>();
            IAssetHelper helperObject = new AssetHelper();
            _assetFilterControlViewModel = new AssetFilterControlViewModel(helperObject);

            FilterPopUpClosingCommand = new RelayCommand(OnFilterPopUpClosing);
            AssetFilterCommand = new RelayCommand(OnAssetFilterCommand);
            FilterPopUpOpenedCommand = new RelayCommand(OnFilterPopUpOpening);
            SelectedFilterClosed = new RelayCommand(OnSelectedFilterClosed);
            _selectedAssetFilters = new ObservableCollection<AssetSelectedFilterViewModel>();

            _framewrokFilterPropertiesList = new List<FrameworkVmAssetFilterProperties>();
            _enumMappingService = CatelServiceLocator.ResolveType<IEnumMappingService>();
            _assetHelper = new AssetHelper();

            // This subscription is removed in OnDispose. Both must stay paired, or the filter
            // control keeps this view model alive.
            _assetFilterControlViewModel.AssetFilterSelectionChangeEvent += AssetFilterControlViewModel_AssetFilterSelectionChangeEvent;
            _featureToggleService = CatelServiceLocator.ResolveType<IFeatureToggleService>();
            // The service reports whether a feature is to be toggled off, so the result is
            // negated. true here means Asset Tagging is shown.
            IsFeatureToggleEnabled = !_featureToggleService.IsFeatureToBeToggled("Asset Tagging");
            AssetListSortCommand = new RelayCommand(OnAssetListSortCommandExecute);

            OnAssetTabSearchCommand = new RelayCommand(p => OnAssetTabSearchCommandExecute());
        }

        /// <summary>
        /// This method updates the asset list by the container id
        /// </summary>
        /// <param name="assetContainerId">The container identifier.</param>
        /// <returns>True if the container holds any assets</returns>
        public virtual bool UpdateAssetListByContainer(string assetContainerId)
        {
            _selectedContainerID = assetContainerId;
            // The server timestamp is read before loading, because GetAssetsListFromDb uses it to
            // decide whether to request an update afterwards.
            DateTime serverTimeStamp = _assetService.GetAssetIfModifiedSince(_selectedContainerID);
            GetAssetsListFromDb(serverTimeStamp);

            if (_assetService.GetTotalAssetCountOfGivenContainer(_selectedContainerID) > 0)
            {
                NoAssetVisibility = false;
                return true;
            }
            else
            {
                NoAssetVisibility = true;
                return false;
            }
        }

        /// <summary>
        /// The parameter is inverted relative to its name. false starts the cloud fetch progress
        /// and hides the empty notice. true stops the progress and re-evaluates the empty notice
        /// from the container's total count.
        /// </summary>
        public void HandlerProgressBar(bool isEnable)
        {
            if (isEnable == false)
            {
                NoAssetVisibility = false;
                ShowProgresss(true, GetString("FETCHING_ASSETS_FROM_CLOUD"));
            }
            else
            {
                if (_assetService.GetTotalAssetCountOfGivenContainer(_selectedContainerID) > 0)
                {
                    NoAssetVisibility = false;
                }
                else
                {
                    NoAssetVisibility = true;
                }

                ShowProgresss(false, "");
            }
        }

        /// <summary>
        /// Asset list page load time section update 
        /// </summary>
        public virtual void UpdateSelectedAssetDetails()
        {
            // This method is deliberately left blank,
            // this is just a place holder.
        }

        protected void RaiseConfirmationEventMethod(string confirmationText)
        {
            ConfirmationEvent?.Invoke(confirmationText);
        }

        /// <summary>
        /// Both values are bound, so the progress bar and its text change together.
        /// </summary>
        public void ShowProgresss(bool inProgress, string staus)
        {
            ShouldShowLoading = inProgress;
            ProgressStatus = staus;
        }

        /// <summary>
        /// Runs the asset tab search from the Enter key or the search button. Nothing happens
        /// without an organisation id. Empty search text only updates IsAssetTabSearchTextEmpty and
        /// does not run a search.
        /// </summary>
        public virtual void OnAssetTabSearchCommandExecute()
        {
            if (_authProvider?.CurrentUser?.OrganizationId == null) return;

            // A group search clears all severity and asset type filters before searching. The
            // clearing runs only when filters exist.
            if (AssetTabSearchByType == SearchByType.Groups)
            {
                if (_framewrokFilterPropertiesList?.Count > 0)
                {
                    _framewrokFilterPropertiesList?.Clear();

                    AsyncUtils.ExecuteOnUIThread(() =>
                    {
                        SelectedFilters?.Clear();
                        _assetFilterControlViewModel.UncheckFilterSetOnRefresh();
                        _assetFilterControlViewModel.ClearSearchText();
                    });
                }
            }
            // This flag is set before the search because GetAssetTabSearchResults uses it to
            // choose the list title.
            IsAssetTabSearchTextEmpty = string.IsNullOrEmpty(_assetTabSearchText);
            if (!string.IsNullOrEmpty(AssetTabSearchText))
            {
                GetAssetTabSearchResults();
                // This is set after the results load, so the view switches to the group or asset
                // layout only once data is present.
                IsSearchResultGroups = AssetTabSearchByType == SearchByType.Groups;
            }
        }
    }
}
