/*
 * Shows an asset's test points as a tree that loads more entries while the user scrolls. The
 * constructor resolves its services through the service locator and fetches the first batch with
 * offset zero and a size of 100. It turns that batch into child view models through a helper
 * AssetTestPointViewModel and copies them into Items. FetchMoreDataCommand fetches the next batch
 * from the current offset, adds children whose AssetId is not yet in Items, and advances the
 * offset. _previousPageSize is the paging cursor that the constructor and each scroll share.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using ZenmeRex.Logger;


namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetTestPointsTreeBaseViewModel : ZenmeRexCatelViewModelBase, IDisposable
    {           
        #region Fields
        protected readonly IUIVisualizerService _uiService;
        private bool _isAddTestPointsButtonVisible;
        protected readonly string _organizationId = string.Empty;
        private bool _contextMenuDotVisibility = true;
        private string _styleString = string.Empty;
        protected int _previousPageSize;
        private AssetTreeViewType _treeViewType;        
        protected readonly IAssetService _assetService;  
        private const int INT_ZERO = 0;
        private const int INT_SIZE = 100;
        #endregion

        #region Constructor 
        /// <summary>
        /// Helper that builds child view models for each fetched batch; the constructor and
        /// OnScrollDown both use it, and Items is filled from its Children.
        /// </summary>
        private readonly AssetTestPointViewModel vm;
        protected readonly string _assetId;
        public AssetTestPointsTreeBaseViewModel(String assetId) : base(null)
        {
            _assetId = assetId;
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            _uiService = this.GetServiceLocator().ResolveType<IUIVisualizerService>();
            IApplicationAuthenticationProvider provider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _organizationId = provider.CurrentUser.OrganizationId;

            //Commands
            FetchMoreDataCommand = new RelayCommand(new Action<object>(OnFetchMoreExecute));

            //Get list of test points
            IList<IAsset> assetListBasedOnAssetId = _assetService.GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(assetId, _previousPageSize, INT_SIZE);
            // The add button is shown only when exactly one item comes back; any other count,
            // including zero, hides it.
            if (assetListBasedOnAssetId.Count() == 1)
            {
                this.IsAddTestPointsButtonVisible = true;
            }
            else
            {
                this.IsAddTestPointsButtonVisible = false;
            }
            //1. Setting _previousPageSize 
            if (assetListBasedOnAssetId != null)
            {
                // The cursor starts at 0, so a first batch of 100 items sets it to 100, the offset
                // for the next fetch.
                _previousPageSize += assetListBasedOnAssetId.Count;
            }

            //2. Populating first page of items
            vm = new AssetTestPointViewModel();
            vm.PopulateChildren(assetListBasedOnAssetId, string.Empty);
            foreach (var item in vm.Children)
            {
                Items.Add(item);
            }  
            StyleString = "AssetOverviewTreeStyle";
        }
        #endregion

        #region Public Properties
        public ICommand FetchMoreDataCommand { get; set; }

        public bool IsAddTestPointsButtonVisible
        {
            get
            {
                return _isAddTestPointsButtonVisible;
            }
            set
            {
                _isAddTestPointsButtonVisible = value;
                RaisePropertyChanged("IsAddTestPointsButtonVisible");
            }
        }

        public bool ContextMenuDotVisibility
        {
            get 
            { 
                return _contextMenuDotVisibility; 
            }
            set
            {
                _contextMenuDotVisibility = value;
                RaisePropertyChanged("ContextMenuDotVisibility");
            }
        }

        public ObservableCollection<AssetTestPointViewModel> Items
        {
            get { return _items; }
        }

        public string StyleString
        {
            get { return _styleString; }
            set
            {
                _styleString = value;
                this.RaisePropertyChanged("StyleString");
            }
        }
        public AssetTreeViewType TreeViewType
        {
            get { return _treeViewType; }
            set
            {
                _treeViewType = value;
                this.RaisePropertyChanged("TreeViewType");
            }
        }        
        #endregion

        #region Command Handlers
        private void OnFetchMoreExecute(object obj)
        {
            // The parameter is unboxed as a short, so it must be a boxed short; a boxed int throws
            // InvalidCastException. A zero value does nothing.
            if ((short)obj == INT_ZERO)
            {
                return;
            }
            else
            {
                this.OnScrollDown();
            }
        }

        private void OnScrollDown()
        {
            try
            {
                // Uses the running cursor, so after 100 loaded items this request starts at 100.
                var assetListBasedOnAssetId = _assetService.GetAssetTestPointsOnAssetIdOrgIdBasedOnObjectStatusId(_assetId, _previousPageSize, INT_SIZE);   
                // A null or empty result returns before the cursor moves, so the same offset is
                // requested again on the next scroll.
                if ((assetListBasedOnAssetId == null) || assetListBasedOnAssetId.Count == 0)
                {
                    return;
                }

                // Wait blocks until the helper has taken in the batch, so vm.Children is complete
                // before the loop reads it.
                vm.Add(assetListBasedOnAssetId).Wait();
                foreach (var item in vm.Children)
                {
                    // Items is changed on the UI thread. vm.Children may hold items that are
                    // already in Items, and the AssetId check keeps each asset only once.
                    AsyncUtils.ExecuteOnUIThread(() =>
                    {
                        if (!Items.Any(x => x.AssetId == item.AssetId))
                        {
                            this.Items.Add(item);
                        }
                    });
                }

                // The cursor advances by the number of items actually returned, not by 100.
                _previousPageSize += assetListBasedOnAssetId.Count;
            }
            catch(Exception ex)
            {
                // The exception is logged and not rethrown. If it happens before the cursor
                // update, the offset stays the same and a later scroll asks for the same batch
                // again.
                ZenmeRexLogger.Logger.LogException("Exception in OnScrollDown", ex);
            }
        }
        #endregion

        #region Private Property
        private readonly ObservableCollection<AssetTestPointViewModel> _items = new ObservableCollection<AssetTestPointViewModel>();
        #endregion
        /// <summary>
        /// Clears only the bound collection; the helper and the resolved services are not touched.
        /// </summary>
        public virtual void Dispose()
        {
            this.Items.Clear();
        }
    }
}
