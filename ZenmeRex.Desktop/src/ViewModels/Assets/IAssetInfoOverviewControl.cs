/*
 * Declares the asset overview as left, middle and right pane view models, with events for name
 * change and test-point deletion or rename. Its RaiseAssetNameChanged event is a plain
 * EventHandler, not the id-and-name delegate of that name.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetInfoOverviewControl
    {
        IAssetInfoOverviewLeftPaneControl AssetInfoOverviewLeftPaneControlViewModel { get; }
        IAssetInfoOverviewMiddlePaneControl AssetInfoOverviewMiddlePaneControlViewModel { get; }
        IAssetInfoOverviewRightPaneControl AssetInfoOverviewRightPaneControlViewModel { get; }
        event EventHandler RaiseAssetNameChanged;
        event TestPointDeleted TestPointDeletedEvent;
        event TestPointRenamed TestPointRenamedEvent;
    }
}
