/*
 * Add-mode right pane that adds nothing to its base. AddAssetInfoOverviewControlViewModel creates
 * it with new and later casts back to this type to dispose it.
 */
using Catel.Data;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels;
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    public class AddAssetInfoOverviewRightPaneControlViewModel : AssetInfoOverviewRightPaneControlBaseViewModel, IAddAssetInfoOverviewRightPaneControlViewModel
    {
        #region Constructor

        public AddAssetInfoOverviewRightPaneControlViewModel()
        { }
 
        #endregion // Constructor
    }
}
