/*
 * Declares the analysis left pane: a test-point tree view model, a default selection of the first
 * tree item, and a test-point selection event.
 */
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetInfoAnalysisLeftPaneControl
    {
        event TestPointSelectionDelegate TestPointSelectitonChangedEvent;

        void SelectFirstTreeViewItemByDefault();

        AssetAnalysisTreeViewModel TestPointsViewModelInstance { get; set; }
    }
}
