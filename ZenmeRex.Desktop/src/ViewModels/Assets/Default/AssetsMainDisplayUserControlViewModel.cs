/*
 * Coordinates the asset screen's container tree and asset list, relaying events between them and
 * up to the screen that hosts it. When a container is picked in the tree or from a search result,
 * it clears the list's search text, loads that container's assets, builds a '>' separated path of
 * the container's ancestors and splits it into breadcrumbs plus an overflow tail. Confirmation
 * requests from either child share one lazily created confirmation view model. Selection,
 * add-asset and close-window notifications from the list are re-raised as this class's own events.
 * Disposal unhooks the handlers and cleans up both children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations;


namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    /// <summary>
    /// This class will be used as ViewModel of AssetsMainDisplayUserControl in Asset Screen.
    /// </summary>
    public class AssetsMainDisplayUserControlViewModel : ZenmeRexViewModelBase, IAssetsMainDisplayUserControlViewModel
    {
        #region constants
        /// <summary>
        /// UNGROUPED_ASSETS constant
        /// </summary>
        public const string UNGROUPED_ASSETS = "Ungrouped Assets";

        #endregion

        #region fields

        /// <summary>
        /// _selectedPath field declaration and initialization
        /// </summary>
        private string _selectedPath = string.Empty;
        /// <summary>
        /// field for isEnabled
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// Container tree view model supplied by the constructor; it is the source of container
        /// selection, busy-state and confirmation events and receives the database-availability
        /// result of each list load.
        /// </summary>
        private readonly IAssetConatinerHeirarchyViewModel _assetConatinerHeirarchyViewModel;

        /// <summary>
        /// Asset list view model supplied by the constructor; this class writes its title, path,
        /// breadcrumbs and add-button state, and asks it to reload for a container id.
        /// </summary>
        private readonly IAssetListViewModel _assetListViewModel;

        /// <summary>
        /// field for CrudOperation Confirmation
        /// </summary>
        private IAssetCrudOperationConfirmationControlViewModel _assetCrudOperationConfirmationControlViewModel;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetsMainDisplayUserControlViewModel" /> class.
        /// </summary>
        /// <param name="assetContainerViewModel">assetContainerViewModel parameter</param>
        /// <param name="assetListViewModel">assetListViewModel parameter</param>
        public AssetsMainDisplayUserControlViewModel(IAssetConatinerHeirarchyViewModel assetContainerViewModel, IAssetListViewModel assetListViewModel)
        {
            // Both children are stored before any handler is attached, because the handlers and
            // the initial load below use these fields.
            _assetConatinerHeirarchyViewModel = assetContainerViewModel;
            _assetListViewModel = assetListViewModel;
            _assetListViewModel.AssetListSelectionChangedEvent += AssetListViewModel_AssetListSelectionChangedEvent;
            _assetConatinerHeirarchyViewModel.OnAssetContainerChanged += AssetConatinerHeirarchyViewModel_OnAssetContainerChanged;
            _assetConatinerHeirarchyViewModel.ConfirmationEvent += AssetConatinerHeirarchyViewModel_ConfirmationEvent;
            _assetListViewModel.CloseAssetAssignWindowEvent += AssetListViewModel_CloseAssetAssignWindowEvent;
            _assetConatinerHeirarchyViewModel.OnMainWindowEnablePropertyChanged += AssetConatinerHeirarchyViewModelOnMainWindowEnablePropertyChanged;
            _assetConatinerHeirarchyViewModel.OnAssetContainerAvailable += AssetConatinerHeirarchyViewModel_OnAssetContainerAvailable;
            _assetListViewModel.AddAssetNotificationEvent += AssetListViewModel_AddAssetNotificationEvent;
            _assetListViewModel.ConfirmationEvent += AssetListViewModel_ConfirmationEvent;
            _assetListViewModel.OnSearchResultContainerClick += AssetListViewModel_OnSearchResultContainerClick;


            // With no container already selected, nothing is loaded here and the list stays empty
            // until the tree raises a container change or a search result is clicked.
            if (assetContainerViewModel.SelectedContainer != null)
            {
                AssetContainerChange(assetContainerViewModel.SelectedContainer);
            }
            // This sets the initial add-button state; a later container-available notification
            // from the tree can only turn it on.
            _assetListViewModel.IsAddButtonEnabled = _assetConatinerHeirarchyViewModel.IsAddAllowed;
        }


        #endregion

        #region commands
        /// <summary>
        /// Both the list and the tree report confirmations here or in the matching tree handler, so
        /// they share one dialog view model: the first request creates it with the text and
        /// returns, and later requests reuse it by replacing the text and setting it visible again.
        /// </summary>
        private void AssetListViewModel_ConfirmationEvent(string confirmationText)
        {
            if (AssetCrudOperationConfirmationControlViewModel == null)
            {
                // Assigning through the property rather than the field raises PropertyChanged, so
                // a view bound to the dialog sees the new instance.
                AssetCrudOperationConfirmationControlViewModel = new AssetCrudOperationConfirmationControlViewModel(confirmationText);
                return;
            }

            AssetCrudOperationConfirmationControlViewModel.ConfirmationText = confirmationText;
            AssetCrudOperationConfirmationControlViewModel.WindowVisibility = true;
        }

        #endregion

        #region methods
        /// <summary>
        /// AssetListViewModel_AssetListSelectionChangedEvent method definition
        /// </summary>
        /// <param name="selectedAsset">selectedAsset parameter</param>
        private void AssetListViewModel_AssetListSelectionChangedEvent(AssetViewModel selectedAsset)
        {
            // The selected asset is passed on unchanged; with no subscriber the null-conditional
            // call does nothing.
            AssetListSelectionChangedEvent?.Invoke(selectedAsset);
        }

        private void AssetListViewModel_OnSearchResultContainerClick(object sender, string assetContainerId)
        {
            // A null or empty id is ignored, so the current container, list and breadcrumbs stay
            // as they are.
            if (!string.IsNullOrEmpty(assetContainerId))
            {
                // The tree selects the container first, and then its SelectedContainer is read
                // back and loaded into the list.
                _assetConatinerHeirarchyViewModel.SetSelectedContainerById(assetContainerId);
                AssetContainerChange(_assetConatinerHeirarchyViewModel.SelectedContainer);
            }
        }

        /// <summary>
        /// PerformCleanUp method definition
        /// </summary>
        private void PerformCleanUp()
        {
            // Called only from OnDispose; the tree cleanup receives false, and the list is
            // disposed before its handlers are detached.
            _assetConatinerHeirarchyViewModel.PerformCleanUp(false);
            _assetListViewModel?.Dispose();
            _assetConatinerHeirarchyViewModel.OnAssetContainerChanged -= AssetConatinerHeirarchyViewModel_OnAssetContainerChanged;
            _assetConatinerHeirarchyViewModel.OnMainWindowEnablePropertyChanged -=
                AssetConatinerHeirarchyViewModelOnMainWindowEnablePropertyChanged;
            _assetConatinerHeirarchyViewModel.ConfirmationEvent -= AssetConatinerHeirarchyViewModel_ConfirmationEvent;
            _assetConatinerHeirarchyViewModel.OnAssetContainerAvailable -= AssetConatinerHeirarchyViewModel_OnAssetContainerAvailable;
            _assetListViewModel.AssetListSelectionChangedEvent -= AssetListViewModel_AssetListSelectionChangedEvent;
            _assetListViewModel.AddAssetNotificationEvent -= AssetListViewModel_AddAssetNotificationEvent;
            _assetListViewModel.OnSearchResultContainerClick -= AssetListViewModel_OnSearchResultContainerClick;
        }

        /// <summary>
        /// AssetConatinerHeirarchyViewModel_ConfirmationEvent method definition
        /// </summary>
        /// <param name="confirmationText">confirmationText parameter</param>
        private void AssetConatinerHeirarchyViewModel_ConfirmationEvent(string confirmationText)
        {
            if (AssetCrudOperationConfirmationControlViewModel == null)
            {
                AssetCrudOperationConfirmationControlViewModel = new AssetCrudOperationConfirmationControlViewModel(confirmationText);
                return;
            }

            AssetCrudOperationConfirmationControlViewModel.ConfirmationText = confirmationText;
            AssetCrudOperationConfirmationControlViewModel.WindowVisibility = true;
        }

        /// <summary>
        /// OnDispose method definition
        /// </summary>
        /// <param name="disposing">disposing parameter</param>
        protected override void OnDispose(bool disposing)
        {
            // Child cleanup and unsubscription run before the base class finishes its own
            // disposal.
            PerformCleanUp();
            base.OnDispose(disposing);
        }

        /// <summary>
        /// AssetConatinerHeirarchyViewModelOnMainWindowEnablePropertyChanged method definition
        /// </summary>
        /// <param name="sender">sender parameter</param>
        /// <param name="e">e parameter</param>
        private void AssetConatinerHeirarchyViewModelOnMainWindowEnablePropertyChanged(object sender, bool e)
        {
            // One busy-state flag drives both this view model's IsEnabled and the list's progress
            // bar.
            HandleMainWindowEnableProperty(e);
            _assetListViewModel.HandlerProgressBar(e);
        }
        /// <summary>
        /// AssetConatinerHeirarchyViewModel_OnAssetContainerChanged method definition
        /// </summary>
        /// <param name="sender">sender parameter</param>
        /// <param name="assetContainer">assetContainer parameter</param>
        private void AssetConatinerHeirarchyViewModel_OnAssetContainerChanged(object sender, AssetContainerViewModel assetContainer)
        {
            AssetContainerChange(assetContainer);
        }

        private void AssetContainerChange(AssetContainerViewModel assetContainer)
        {
            // GeneratePath builds its result in _selectedPath, so the field must be emptied first
            // or the old container's path would prefix the new one.
            _selectedPath = string.Empty;
            _assetListViewModel.AssetTabSearchText = string.Empty;
            _assetListViewModel.AssetContainerTitle = assetContainer.Name;
            _assetListViewModel.AssetContainerPath = GeneratePath(assetContainer);
            // The list reports whether the container was found in the database, and that result is
            // copied into the tree.
            bool isAvailableInDb = _assetListViewModel.UpdateAssetListByContainer(assetContainer.ContainerId);
            _assetConatinerHeirarchyViewModel.IsAvailableInDb = isAvailableInDb;
            // Must run after AssetContainerPath is assigned above, because the breadcrumbs are
            // split from that property.
            GetBreadcrumbOverflowPath();
        }

        /// <summary>
        /// Generatepath method definition
        /// </summary>
        /// <param name="viewModel">viewModel parameter</param>
        /// <returns>returns SelectedPath</returns>
        private string GeneratePath(AssetContainerViewModel viewModel)
        {
            // Walks up the Parent chain, adding each container's name in front of the path. A
            // container with no parent adds nothing, so the root name never appears and a root
            // selection yields an empty path. Example: selecting C under B under root A gives "C",
            // then "B>C", then returns at A with "B>C".
            if (viewModel.Parent != null)
            {
                if (string.IsNullOrEmpty(_selectedPath))
                {
                    _selectedPath = viewModel.Name;
                }
                else if (viewModel.Name != UNGROUPED_ASSETS)
                {
                    _selectedPath = viewModel.Name + ">" + _selectedPath;
                }

                GeneratePath(viewModel.Parent);
            }

            // The recursive result is not used; each level returns the shared field, which by then
            // holds the full path.
            return _selectedPath;
        }

        /// <summary>
        /// AssetListViewModel_CloseAssetAssignWindowEvent method definition
        /// </summary>
        private void AssetListViewModel_CloseAssetAssignWindowEvent()
        {
            // The list's close request is re-raised without arguments to whoever hosts this view
            // model.
            CloseAssignAssetWindow?.Invoke();
        }

        private void AssetListViewModel_AddAssetNotificationEvent(string containerPath, string containerId)
        {
            // Path and id from the list are forwarded unchanged to this class's subscribers.
            AddAssetNotificationEvent?.Invoke(containerPath, containerId);
        }

        private void AssetConatinerHeirarchyViewModel_OnAssetContainerAvailable(object sender, EventArgs e)
        {
            // Enables adding once the tree reports a container is available, overriding the
            // IsAddAllowed value copied in the constructor.
            _assetListViewModel.IsAddButtonEnabled = true;
        }

        private void GetBreadcrumbOverflowPath()
        {
            // For an empty path (a root container) the breadcrumb and overflow values from the
            // previous selection are left untouched.
            if (!string.IsNullOrEmpty(_assetListViewModel.AssetContainerPath))
            {
                var selectedPaths = _assetListViewModel.AssetContainerPath.Split('>');

                if (selectedPaths != null && selectedPaths.Any())
                {
                    var selectedPathCollection = selectedPaths.ToList();
                    IEnumerable<string> overFlow = new List<string>();

                    // The last three path parts always go to the overflow text and anything before
                    // them becomes clickable breadcrumbs. Example: "A>B>C>D>E" gives
                    // BreadcrumbList [A, B] and overflow "C > D > E"; "B>C" gives an empty list
                    // and overflow "B > C".
                    if (selectedPathCollection.Count > 3)
                    {
                        _assetListViewModel.BreadcrumbList = selectedPathCollection.GetRange(0,
                            selectedPathCollection.Count - 3);
                        overFlow = selectedPathCollection.Skip(_assetListViewModel.BreadcrumbList.Count);
                    }
                    else
                    {
                        _assetListViewModel.BreadcrumbList = new List<string>();
                        overFlow = selectedPathCollection;
                    }
                    // The overflow parts are rejoined with spaced separators, unlike the unspaced
                    // '>' used in the stored path.
                    _assetListViewModel.BreadcrumbOverflowPath = string.Join(" > ", overFlow);
                }
            }
        }

        #endregion

        #region public properties
        /// <summary>
        /// Exposes the tree passed to the constructor, for binding.
        /// </summary>
        public IAssetConatinerHeirarchyViewModel AssetConatinerHeirarchyViewModel => _assetConatinerHeirarchyViewModel;

        /// <summary>
        /// Null until the first confirmation request; afterwards it holds the one dialog view model
        /// reused for all later requests.
        /// </summary>
        public IAssetCrudOperationConfirmationControlViewModel AssetCrudOperationConfirmationControlViewModel
        {
            get => _assetCrudOperationConfirmationControlViewModel;
            set
            {
                _assetCrudOperationConfirmationControlViewModel = value;
                RaisePropertyChanged(nameof(AssetCrudOperationConfirmationControlViewModel));
            }
        }


        /// <summary>
        /// Exposes the list passed to the constructor, for binding.
        /// </summary>
        public IAssetListViewModel AssetListViewModel => _assetListViewModel;


        /// <summary>
        /// gets or sets IsEnabled
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // PropertyChanged is raised on every assignment, even when the value is unchanged.
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        #endregion
        #region public void methods


        /// <summary>
        /// RefreshAssetList method definition
        /// </summary>
        public void RefreshAssetList()
        {
            // Reloads the list for the container id the list itself holds; unlike a container
            // change, it leaves the path, breadcrumbs, search text and the tree's database flag as
            // they are, and the returned availability result is discarded.
            _assetListViewModel.UpdateAssetListByContainer(_assetListViewModel.ContainerId);
        }

        /// <summary>
        /// RefreshSelectedAssetDetails method definition
        /// </summary>
        public void RefreshSelectedAssetDetails()
        {
            // Delegates entirely to the list, which refreshes its selected asset's details.
            _assetListViewModel.UpdateSelectedAssetDetails();
        }
        /// <summary>
        /// HandleMainWindowEnableProperty method definition
        /// </summary>
        /// <param name="isEnable">isEnable parameter</param>
        public void HandleMainWindowEnableProperty(bool isEnable)
        {
            // Goes through the property so the binding is notified.
            IsEnabled = isEnable;
        }

        /// <summary>
        /// NotifyRefresh method definition
        /// </summary>
        /// <param name="isRefreshRequired">isRefreshRequired parameter</param>
        public void NotifyRefresh(bool isRefreshRequired)
        {
            // The tree refresh is given an empty string and the caller's flag.
            _assetConatinerHeirarchyViewModel.Refresh(string.Empty, isRefreshRequired);
        }

        /// <summary>
        /// LoadAssetContainers method definition
        /// </summary>
        public void LoadAssetContainers()
        {
            // Only starts the tree's initial load; the list is filled later, when the tree raises
            // a container change.
            _assetConatinerHeirarchyViewModel.LoadInitialAssets();
        }
        #endregion


        #region public events
        /// <summary>
        /// This event is used to notify a change of the selected asset.
        /// </summary>
        public event AssetListSelectionChangedDelegate AssetListSelectionChangedEvent;

        /// <summary>
        /// This event is used to close AssetAssign Window.
        /// </summary>
        public event RaiseCloseAssignAssetWindowEvent CloseAssignAssetWindow;

        /// <summary>
        /// This event is used to Notify after add assets.
        /// </summary>
        public event AddAssetNotificationDelegate AddAssetNotificationEvent;
        #endregion
    }
}
