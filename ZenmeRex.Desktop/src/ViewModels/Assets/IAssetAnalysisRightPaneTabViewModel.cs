/*
 * Shared right-pane tab contract: reload measurements for the selected asset id.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetAnalysisRightPaneTabViewModel
    {
        void FetchMeasurementsOnSelectionChange(string assetId);
    }
}
