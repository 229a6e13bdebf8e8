/*
 * Shows the left side of an asset overview: basic asset info, a test point tree loaded from the
 * database, and an asset images section created on demand. The constructor always builds the basic
 * info view model. It loads the test point tree only for a non-null asset. Rename and delete
 * events from the current tree and name changes from the basic info view model are raised again
 * through this class's events. When the tree asks for a refresh, the handlers are detached from
 * the old tree, a new tree is built for the same asset id, and the handlers are attached to it.
 * The _testPointInstance field is the one reference all these steps share.
 */
using Catel.IoC;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.UserControls;
using System.Runtime.CompilerServices;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetInfoOverviewLeftPaneControlViewModel : AssetInfoOverviewLeftPaneControlBaseViewModel, IAssetInfoOverviewLeftPaneControl
    {

        #region Fields
        /// <summary>
        /// Kept only to hand to AssetImagesViewModel when the images section expands.
        /// </summary>
        private readonly IOptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel> _optimalFrameworkViewModel;

        private bool _isTestPointVisible = true;
        /// <summary>
        /// Set only when the constructor receives a non-null model. Later steps that read
        /// asset.AssetId depend on it.
        /// </summary>
        private AssetViewModel asset;
        /// <summary>
        /// Backing field of TestPointsViewModelInstance. It always refers to the tree whose events
        /// this instance is subscribed to.
        /// </summary>
        private AssetOverviewTreeViewModel _testPointInstance;
        #endregion

        protected override void OnDispose(bool disposing)
        {
            asset?.Dispose();
            asset = null;
            AssetImagesViewModelInstance?.Dispose();

            // The tree exists only when a non-null asset was given, so the handlers are detached
            // only in that case.
            if (_testPointInstance != null)
            {
                _testPointInstance.RefreshTestPointTreeEvent -= TestPointInstance_RefreshTestPointTreeEvent;
                _testPointInstance.TestPointRenamedEvent -= TestPointInstance_TestPointRenamedEvent;
                _testPointInstance.TestPointDeletedEvent -= TestPointInstance_TestPointDeletedEvent;
            }

            ((AssetBasicInfoViewModel)AssetBasicInfoViewModelInstance).RaiseOnAssetNameChanged -= AssetInfoOverviewLeftPaneControlViewModel_RaiseOnAssetNameChanged;
            // The constructor always creates this instance, whatever the asset, so it needs no
            // null check.
            AssetBasicInfoViewModelInstance.Dispose();
            TestPointsViewModelInstance?.Dispose();

            base.OnDispose(disposing);
        }

        #region Private API

        /// <summary>
        /// Assigning through the property sets _testPointInstance and notifies the view before the
        /// subscriptions below. The order matters: the += lines read the field, so they attach to
        /// the tree just created.
        /// </summary>
        private void GetTestPointAssetsFromDb()
        {
            TestPointsViewModelInstance = new AssetOverviewTreeViewModel(asset.AssetId, AssetsViewModelCreator.Instance);

            _testPointInstance.RefreshTestPointTreeEvent += TestPointInstance_RefreshTestPointTreeEvent;
            _testPointInstance.TestPointRenamedEvent += TestPointInstance_TestPointRenamedEvent;
            _testPointInstance.TestPointDeletedEvent += TestPointInstance_TestPointDeletedEvent;
        }

        private void TestPointInstance_TestPointDeletedEvent(string assetId, string testPointId)
        {
            TestPointDeletedEvent?.Invoke(assetId, testPointId);
        }

        private void TestPointInstance_TestPointRenamedEvent(string assetId, string testPointId, string testPointName)
        {
            TestPointRenamedEvent?.Invoke(assetId, testPointId, testPointName);
        }

        /// <summary>
        /// Rebuilds the tree from the database on request. The handlers move from the old
        /// instance to the new one.
        /// </summary>
        private void TestPointInstance_RefreshTestPointTreeEvent(object sender, System.EventArgs e)
        {
            // These must run before GetTestPointAssetsFromDb replaces _testPointInstance. Once the
            // field points to the new tree, the old tree can no longer be detached and would keep
            // this instance alive.
            _testPointInstance.RefreshTestPointTreeEvent -= TestPointInstance_RefreshTestPointTreeEvent;
            _testPointInstance.TestPointRenamedEvent -= TestPointInstance_TestPointRenamedEvent;
            _testPointInstance.TestPointDeletedEvent -= TestPointInstance_TestPointDeletedEvent;
            GetTestPointAssetsFromDb();
        }
        #endregion


        #region Private methods
        /// <summary>
        /// The images view model is created only when the images section expands. Each expansion
        /// builds a new one for the same asset id with the shared image framework.
        /// </summary>
        protected override void OnAssetImagesExpandExecute()
        {
            AssetImagesViewModelInstance = new AssetImagesViewModel(asset.AssetId, _optimalFrameworkViewModel);
        }

        private void LoadItemsFromDb()
        {
            GetTestPointAssetsFromDb();
        }
        /// <summary>
        /// The sender carries the new asset name. It is converted to a string and written as the
        /// description of the first tree item, which is the asset's own node. For example, after a
        /// rename to "Pump A", Items[0] shows "Pump A".
        /// </summary>
        private void AssetInfoOverviewLeftPaneControlViewModel_RaiseOnAssetNameChanged(object sender, System.EventArgs e)
        {
            if (TestPointsViewModelInstance != null)
            {
                // With a null Items, the lifted comparison null > 0 is false, so this also guards
                // against a null list, not only an empty one.
                if (TestPointsViewModelInstance.Items?.Count > 0)
                {
                    TestPointsViewModelInstance.Items[0].AssetTestPointPropertiesViewModelInstance.AssetDescription = System.Convert.ToString(sender);

                }
            }
            // Raised even when there is no tree to update, so the parent view model always learns
            // of the rename.
            RaiseAssetNameChanged?.Invoke(sender, e);
        }


        #endregion

        #region Events
        public event TestPointDeleted TestPointDeletedEvent;

        public event TestPointRenamed TestPointRenamedEvent;

        public event System.EventHandler RaiseAssetNameChanged;
        #endregion

        #region Properties

        public bool IsTestPointVisible
        {
            get { return _isTestPointVisible; }
            set { _isTestPointVisible = value; RaisePropertyChanged(); }
        }

        public AssetOverviewTreeViewModel TestPointsViewModelInstance
        {
            get { return _testPointInstance; }
            set { _testPointInstance = value; RaisePropertyChanged(); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The basic info view model is built and subscribed even for a null model. Only the asset
        /// field and the test point tree depend on a non-null model.
        /// </summary>
        public AssetInfoOverviewLeftPaneControlViewModel(AssetViewModel selectedModel, IAssetHelper _helper, IOptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel> optimalFrameworkViewModel)
        {
            _optimalFrameworkViewModel = optimalFrameworkViewModel;
            
            this.AssetBasicInfoViewModelInstance = new AssetBasicInfoViewModel(selectedModel, _helper);
            
            ((AssetBasicInfoViewModel)AssetBasicInfoViewModelInstance).RaiseOnAssetNameChanged += AssetInfoOverviewLeftPaneControlViewModel_RaiseOnAssetNameChanged;
            if (selectedModel != null)
            {
                asset = selectedModel;
                // Loads the tree only after asset is set, because GetTestPointAssetsFromDb reads
                // asset.AssetId.
                LoadItemsFromDb();
            }
        }
        #endregion

    }
}
