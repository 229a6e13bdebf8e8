/*
 * Builds the asset overview tab from three pane view models and relays events from the left pane
 * to its own subscribers. The constructor takes one AssetViewModel and uses it for all three
 * panes. The left pane gets an image paging framework, and the right pane gets the asset id, the
 * asset service and an audit-trail feed framework. Test point renames and deletions and asset name
 * changes raised by the left pane are passed on unchanged through this class's events. On dispose,
 * the class detaches from the left pane's test point events and then disposes all three panes.
 */
using Catel.IoC;
using Catel.Windows;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetInfoOverviewControlViewModel : ZenmeRexViewModelBase, IAssetInfoOverviewControl, IAssetInfoTabViewModel
    {
        #region Fields
        private readonly IAssetInfoOverviewLeftPaneControl _assetInfoOverviewLeftPaneControlViewModel;
        private readonly IAssetInfoOverviewMiddlePaneControl _assetInfoOverviewMiddlePaneControlViewModel;
        private readonly IAssetInfoOverviewRightPaneControl _assetInfoOverviewRightPaneControlViewModel;
        private string _tabHeader;
        #endregion

        protected override void OnDispose(bool disposing)
        {
            // Unhook the test point relays before the left pane is disposed, so that a late event
            // from the pane does not reach this instance.
            _assetInfoOverviewLeftPaneControlViewModel.TestPointRenamedEvent -= AssetInfoOverviewLeftPaneControlViewModel_TestPointRenamedEvent;
            _assetInfoOverviewLeftPaneControlViewModel.TestPointDeletedEvent -= AssetInfoOverviewLeftPaneControlViewModel_TestPointDeletedEvent;
            (_assetInfoOverviewLeftPaneControlViewModel as AssetInfoOverviewLeftPaneControlViewModel).Dispose();
            (_assetInfoOverviewMiddlePaneControlViewModel as AssetInfoOverviewMiddlePaneControlViewModel).Dispose();
            (_assetInfoOverviewRightPaneControlViewModel as AssetInfoOverviewRightPaneControlViewModel).Dispose();

            base.OnDispose(disposing);
        }

        #region Private methods
        
        /// <summary>
        /// Passes on the original sender instead of this. The left pane sends the new asset name as
        /// the sender (it runs it through Convert.ToString for the tree), so listeners read the
        /// name from it.
        /// </summary>
        void _assetInfoOverviewLeftPaneControlViewModel_RaiseAssetNameChanged(object sender, EventArgs e)
        {
            RaiseAssetNameChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Passes on a rename from the left pane's test point tree with the asset id, test point id
        /// and new name unchanged.
        /// </summary>
        private void AssetInfoOverviewLeftPaneControlViewModel_TestPointRenamedEvent(string assetId, string testPointId, string testPointName)
        {
            TestPointRenamedEvent?.Invoke(assetId, testPointId, testPointName);
        }

        /// <summary>
        /// Passes on a deletion from the left pane's tree with the asset id and test point id
        /// unchanged.
        /// </summary>
        private void AssetInfoOverviewLeftPaneControlViewModel_TestPointDeletedEvent(string assetId, string testPointId)
        {
            TestPointDeletedEvent?.Invoke(assetId, testPointId);
        }

        #endregion


        #region Events
        public event TestPointDeleted TestPointDeletedEvent;

        public event TestPointRenamed TestPointRenamedEvent;

        public event EventHandler RaiseAssetNameChanged;
        #endregion

        #region Properties
        public IAssetInfoOverviewLeftPaneControl AssetInfoOverviewLeftPaneControlViewModel
        {
            get { return _assetInfoOverviewLeftPaneControlViewModel; }
        }

        public IAssetInfoOverviewMiddlePaneControl AssetInfoOverviewMiddlePaneControlViewModel
        {
            get { return _assetInfoOverviewMiddlePaneControlViewModel; }
        }
        public IAssetInfoOverviewRightPaneControl AssetInfoOverviewRightPaneControlViewModel
        {
            get { return _assetInfoOverviewRightPaneControlViewModel; }
        }

        /// <summary>
        /// The setter raises change notification so a bound tab caption updates. The constructor
        /// writes the field directly for the first value.
        /// </summary>
        public string TabHeader
        {
            get { return _tabHeader; }
            set { _tabHeader = value; RaisePropertyChanged(); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// A null model builds nothing: all three pane fields stay null and TabHeader stays null.
        /// </summary>
        public AssetInfoOverviewControlViewModel(AssetViewModel assetModel)
        {
            if (assetModel != null)
            {
                // Resolved from the Catel service locator and used only by the right pane, which
                // posts its audit-trail download request through it and reads the channel value
                // back.
                var assetService = CatelServiceLocator.ResolveType<IAssetService>();
                // Feed framework for the right pane. The right pane pages audit-trail entries
                // through it and binds its VirtualizationCollection as the list.
                var fecthedAssetFeedsViewModelInstance = new FrameworkViewModel<IAssetFeedModel, AssetFeedViewModel>(null, DALEnum.Asset, AsyncUtilsSingleton.Instance);

                var _helper = new AssetHelper();
                
                // Image paging framework for the left pane, which creates its images view model
                // from it only when the images section is expanded.
                IOptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel> optimalFrameworkViewModel = new OptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel>(new VirtualizationFramework.Default.OptimalFrameworkModel<IAssetNamePathModel>(2, 1, DALEnum.Asset), AsyncUtilsSingleton.Instance);
         
                _assetInfoOverviewLeftPaneControlViewModel = new AssetInfoOverviewLeftPaneControlViewModel(assetModel, _helper, optimalFrameworkViewModel);
                // Subscribe right after the left pane is built. The pane's constructor has already
                // loaded its test point tree.
                _assetInfoOverviewLeftPaneControlViewModel.TestPointRenamedEvent += AssetInfoOverviewLeftPaneControlViewModel_TestPointRenamedEvent;
                _assetInfoOverviewLeftPaneControlViewModel.TestPointDeletedEvent += AssetInfoOverviewLeftPaneControlViewModel_TestPointDeletedEvent;
                
                _assetInfoOverviewMiddlePaneControlViewModel = new AssetInfoOverviewMiddlePaneControlViewModel(assetModel);
                _assetInfoOverviewRightPaneControlViewModel = new AssetInfoOverviewRightPaneControlViewModel(assetModel.AssetId, assetService, fecthedAssetFeedsViewModelInstance);
                // The caption is looked up by the "OVERVIEW" resource key, so it follows the
                // current UI language.
                _tabHeader = Language.LanguageLookup.GetString("OVERVIEW");

                _assetInfoOverviewLeftPaneControlViewModel.RaiseAssetNameChanged += _assetInfoOverviewLeftPaneControlViewModel_RaiseAssetNameChanged;
            }
        }
        #endregion

    }
}
