/*
 * Declares the add-asset overview as three panes. The left and middle panes are exposed as
 * concrete view models and the right pane as an interface.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface
{
    public interface IAddAssetInfoOverviewControlViewModel
    {
        AddAssetInfoOverviewLeftPaneControlViewModel AddAssetInfoOverviewLeftPaneControlViewModel { get; }

        AddAssetInfoOverviewMiddlePaneControlViewModel AddAssetInfoOverviewMiddlePaneControl { get; }

        IAddAssetInfoOverviewRightPaneControlViewModel AssetInfoOverviewRightPaneControl { get; }
    }
}
