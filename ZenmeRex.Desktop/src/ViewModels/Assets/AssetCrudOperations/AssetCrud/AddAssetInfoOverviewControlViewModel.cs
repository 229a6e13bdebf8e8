/*
 * Puts together the add-asset overview from three panes. The left pane holds the basic information
 * and images, the middle pane holds the status control, and the right pane is the add-mode right
 * pane. The constructor builds one image framework view model and one asset helper and passes both
 * to the left pane. AssetAddControlViewModel reads the panes through the three properties when it
 * saves. Disposing this object disposes all three panes and then the base.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using VirtualizationFramework.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddAssetInfoOverviewControlViewModel : ZenmeRexViewModelBase, IAddAssetInfoOverviewControlViewModel
    {
        #region Member Variables
        private readonly AddAssetInfoOverviewLeftPaneControlViewModel _addAssetInfoOverviewLeftPaneControlViewModel;

        private readonly AddAssetInfoOverviewMiddlePaneControlViewModel _assetInfoOverviewMiddlePaneControlViewModel;

        private readonly IAddAssetInfoOverviewRightPaneControlViewModel _assetInfoOverviewRightPaneControlViewModel;

        #endregion // Member Variables

        #region Protected Methods

        /// <summary>
        /// The panes are disposed before the base. The right pane is held through its interface, so
        /// it is cast back to the concrete type to reach Dispose. The cast works because the
        /// constructor always creates that concrete type.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            _addAssetInfoOverviewLeftPaneControlViewModel.Dispose();
            _assetInfoOverviewMiddlePaneControlViewModel.Dispose();
            (_assetInfoOverviewRightPaneControlViewModel as AddAssetInfoOverviewRightPaneControlViewModel).Dispose();
            base.OnDispose(disposing);
        }

        #endregion // Protected Methods

        #region Constructor

        public AddAssetInfoOverviewControlViewModel(string containerPath)
        {
            // The same helper reaches AddAssetBasicInfoViewModel through the left pane, where it
            // supplies the asset type labels.
            var assetHelper = new AssetHelper();
            // Created here but used only when the left pane's images section is first expanded,
            // when it is handed to AssetImagesViewModel.
            var optimalFrameworkViewModel =
                    new OptimalFrameworkViewModel<IAssetNamePathModel, AssetImageViewModel>(
                        new OptimalFrameworkModel<IAssetNamePathModel>(2, 1, DALEnum.CloudSecond),
                        AsyncUtilsSingleton.Instance);

            _addAssetInfoOverviewLeftPaneControlViewModel =
                new AddAssetInfoOverviewLeftPaneControlViewModel(assetHelper, containerPath, optimalFrameworkViewModel);
            _assetInfoOverviewMiddlePaneControlViewModel = new AddAssetInfoOverviewMiddlePaneControlViewModel();
            _assetInfoOverviewRightPaneControlViewModel = new AddAssetInfoOverviewRightPaneControlViewModel();

        }
        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// AssetAddControlViewModel reads this pane on save to get the basic information and any
        /// pending image upload.
        /// </summary>
        public AddAssetInfoOverviewLeftPaneControlViewModel AddAssetInfoOverviewLeftPaneControlViewModel => _addAssetInfoOverviewLeftPaneControlViewModel;

       
        /// <summary>
        /// AssetAddControlViewModel reads this pane on save to get the chosen severity status and
        /// its note.
        /// </summary>
        public AddAssetInfoOverviewMiddlePaneControlViewModel AddAssetInfoOverviewMiddlePaneControl => _assetInfoOverviewMiddlePaneControlViewModel;

        public IAddAssetInfoOverviewRightPaneControlViewModel AssetInfoOverviewRightPaneControl
            => _assetInfoOverviewRightPaneControlViewModel;


        #endregion // Public Properties
    }
}
