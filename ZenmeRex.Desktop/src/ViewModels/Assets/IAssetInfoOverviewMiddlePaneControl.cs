namespace ZenmeRex.Desktop.ViewModels.Assets
{
    /// <summary>
    /// The middle pane of the asset overview.
    /// </summary>
    public interface IAssetInfoOverviewMiddlePaneControl
    {
    }
}
