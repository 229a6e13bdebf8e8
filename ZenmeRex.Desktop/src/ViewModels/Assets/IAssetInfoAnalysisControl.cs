/*
 * Declares the asset analysis view as a left-pane interface and a concrete right-pane view model.
 */
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetInfoAnalysisControl
    {
        IAssetInfoAnalysisLeftPaneControl AssetInfoAnalysisLeftPaneControlViewModel { get; }
        AssetInfoAnalysisRightPaneControlViewModel AssetInfoAnalysisRightPaneControl { get; }
    }
}
