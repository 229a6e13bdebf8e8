namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface
{
    /// <summary>
    /// The middle pane of the add-asset overview.
    /// </summary>
    public interface IAddAssetInfoOverviewMiddlePaneControl
    {
    }
}
