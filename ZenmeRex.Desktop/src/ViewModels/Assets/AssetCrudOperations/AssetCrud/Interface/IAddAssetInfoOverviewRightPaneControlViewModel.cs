namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface
{
    /// <summary>
    /// The right pane of the add-asset overview.
    /// </summary>
    public interface IAddAssetInfoOverviewRightPaneControlViewModel
    {
    }
}
