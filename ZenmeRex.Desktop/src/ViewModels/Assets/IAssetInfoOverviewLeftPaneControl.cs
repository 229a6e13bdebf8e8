/*
 * Declares the overview left pane's events: asset name change and test-point deletion or rename.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetInfoOverviewLeftPaneControl
    {
        event EventHandler RaiseAssetNameChanged;
        event TestPointDeleted TestPointDeletedEvent;
        event TestPointRenamed TestPointRenamedEvent;
    }
}
