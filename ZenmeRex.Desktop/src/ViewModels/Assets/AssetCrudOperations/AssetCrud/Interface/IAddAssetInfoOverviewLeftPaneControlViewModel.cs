namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface
{
    /// <summary>
    /// The left pane of the add-asset overview.
    /// </summary>
    public interface IAddAssetInfoOverviewLeftPaneControlViewModel
    {
    }
}
