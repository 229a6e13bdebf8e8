/*
 * Loads an organization's asset containers page by page into a tree under a new "Root"
 * AssetContainerViewModel, and exposes the root's children in Items for binding. The constructor
 * resolves the services, reads the current user's organization id and loads the first page at
 * once. _previousPageSize is a running offset that grows by each page's count, so
 * FetchMoreDataCommand, through OnScrollDown, asks for the rows after the last load. Changes to
 * Items are run on the UI thread through the async utility.
 */
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils.Interface;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetContainerHeirarchyBaseViewModel : ZenmeRexCatelViewModelBase
    {

        protected readonly IAssetService _assetService;
        protected readonly IApplicationAuthenticationProvider _authProvider;
        protected readonly IUIVisualizerService _uiVisualizerService;

        /// <summary>
        /// Read from the current user in the constructor; every container query is filtered by this
        /// organization id.
        /// </summary>
        protected string _orgId;
        private IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Holds the latest page from the service. LoadAssetContainers reads it after
        /// GetAssetContainersFromDb has filled it, to advance the offset.
        /// </summary>
        protected IList<IAssetContainer> _containerList;
        private const string ROOT = "Root";

        /// <summary>
        /// Start position for the next query. Example: the first load starts at 0 and gets 150
        /// rows, so this becomes 150 and the next scroll asks for rows from 150 onward.
        /// </summary>
        protected int _previousPageSize;
        protected const int PAGE_SIZE = 20000;
        protected const int INT_ZERO = 0;
        protected AssetContainerViewModel assetContainer;
        protected bool _isAssignAsset;

        protected ObservableCollection<AssetContainerViewModel> _items = new ObservableCollection<AssetContainerViewModel>();
        /// <summary>
        /// The first page of up to PAGE_SIZE containers is loaded here, synchronously, so Items is
        /// filled before the constructor returns.
        /// </summary>
        public AssetContainerHeirarchyBaseViewModel(bool isAssignAsset, IAsyncUtilsSingleton asyncUtilsSingleton) : base(null)
        {
            this._isAssignAsset = isAssignAsset;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            FetchMoreDataCommand = new RelayCommand(OnFetchMoreExecute);
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _uiVisualizerService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
            _orgId = _authProvider.CurrentUser.OrganizationId;

            LoadAssetContainers(PAGE_SIZE, false);
        }

        /// <summary>
        /// The command parameter is unboxed as a short. Zero fetches nothing; any other value loads
        /// the next page and blocks until it has been added.
        /// </summary>
        private void OnFetchMoreExecute(object obj)
        {
            if ((short)obj != INT_ZERO)
            {
                OnScrollDown().Wait();
            }
        }

        /// <summary>
        /// Walks up the Parent links and adds each non-empty ContainerId to the passed list, which
        /// it also returns. The topmost node, the one with no parent, is never added. Example: C
        /// under B under Root gives [C, B].
        /// </summary>
        protected List<string> GeneratePath(AssetContainerViewModel viewModel, List<string> expandedNodes)
        {
            if (viewModel.Parent != null)
            {
                if (!string.IsNullOrEmpty(viewModel.ContainerId))
                {
                    var path = viewModel.ContainerId;
                    expandedNodes.Add(path);
                }

                GeneratePath(viewModel.Parent, expandedNodes);
            }

            return expandedNodes;
        }

        /// <summary>
        /// An empty or null page leaves Items as it is. Otherwise the page is handed to the root,
        /// and the root's children are then appended to Items on the UI thread.
        /// </summary>
        private void GetAssetContainersFromDb(int previousPage, int pageSize, bool isRefreshRequested)
        {
            _containerList = _assetService.GetAssetContainerOnOrgIdBasedOnObjectStatusId(_orgId, previousPage, pageSize);

            if (_containerList != null && _containerList.Count > 0)
            {
                assetContainer?.PopulateChildren(_containerList, isRefreshRequested);
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    foreach (var item in assetContainer?.Children)
                    {
                        Items.Add(item);
                    }
                });
            }
        }

        /// <summary>
        /// Each call builds a new root, so children from an earlier root are not reused.
        /// </summary>
        protected void LoadAssetContainers(int pageSize, bool isRefreshRequested)
        {
            assetContainer = new AssetContainerViewModel(ROOT, null, null, LocalDataStatus.Clean, null,null);
            if (_isAssignAsset)
                assetContainer.IsAssignAsset = true;

            // Only a load that is not a refresh clears the root's selected item and calls the
            // static expanded-node list setup. A refresh skips both.
            if (isRefreshRequested == false)
            {
                assetContainer.ClearSelectedItem();

                AssetContainerViewModel.CreateExapndedNodeList();
            }

            GetAssetContainersFromDb(_previousPageSize, pageSize, isRefreshRequested);

            if (_containerList != null)
                _previousPageSize = _previousPageSize + _containerList.Count;
        }

        /// <summary>
        /// Fetches the page that starts at the current offset. The root's Add is awaited before its
        /// children are read, so the new containers are already in the tree.
        /// </summary>
        private async Task OnScrollDown()
        {
            _containerList = _assetService.GetAssetContainerOnOrgIdBasedOnObjectStatusId(_orgId, _previousPageSize, PAGE_SIZE);

            if (_containerList == null || _containerList.Count == 0)
                return;

            await assetContainer.Add(_containerList);

            foreach (var item in assetContainer.Children)
            {
                // Each child is dispatched separately. Ones whose ContainerId is already in Items
                // are skipped, so rows added by earlier pages are not duplicated.
                _asyncUtilsSingleton.ExecuteOnUIThread(() =>
                {
                    if (!Items.Any(x => x.ContainerId == item.ContainerId))
                    {
                        Items.Add(item);
                    }
                });
            }

            _previousPageSize = _previousPageSize + _containerList.Count;


        }

        public ICommand FetchMoreDataCommand { get; set; }

        public ICommand SetSelectedItemCommand { get; set; }

        public ObservableCollection<AssetContainerViewModel> Items { get => _items; set { _items = value; RaisePropertyChanged(nameof(Items)); } }
    }
}
