namespace ZenmeRex.Desktop.ViewModels.Assets
{
    /// <summary>
    /// The right pane of the asset overview.
    /// </summary>
    public interface IAssetInfoOverviewRightPaneControl
    {
    }
}
