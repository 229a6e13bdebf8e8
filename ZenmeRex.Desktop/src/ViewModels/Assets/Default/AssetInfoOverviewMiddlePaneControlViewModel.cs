/*
 * Middle pane of the asset overview. It holds the asset status view model built from the selected
 * asset, and a visibility flag that raises change notification for the view.
 */
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetInfoOverviewMiddlePaneControlViewModel : AssetInfoOverviewMiddlePaneControlBaseViewModel, IAssetInfoOverviewMiddlePaneControl
    {
        #region Fields
        private bool _assetStatusControlVisibility;
        #endregion

        #region Public Properties
        public bool AssetStatusControlVisibility
        {
            get { return _assetStatusControlVisibility; }
            set { _assetStatusControlVisibility = value; RaisePropertyChanged(); }
        }
        #endregion

        #region Constructors
        public AssetInfoOverviewMiddlePaneControlViewModel(AssetViewModel assetViewModel)
        {
            // The status view model gets the shared async helper and view model creator singletons
            // rather than injected instances.
            this.AssetInfoOverviewAssetStatusControlBaseViewModel = new AssetInfoOverviewAssetStatusControlViewModel(assetViewModel, AsyncUtilsSingleton.Instance, AssetsViewModelCreator.Instance);            
        }
        #endregion
    }
}
