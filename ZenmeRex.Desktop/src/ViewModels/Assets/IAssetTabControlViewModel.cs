/*
 * Declares the top-level assets tab. It holds header, main display and a settable asset info view
 * model, with events for test-point deletion and rename, asset deletion and asset name change.
 */
using ZenmeRex.Desktop.ViewModels.Assets.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetTabControlViewModel 
    {
        event TestPointDeleted TestPointDeletedEvent;

        event TestPointRenamed TestPointRenamedEvent;

        event AssetDeleted AssetDeletedEvent;

        event RaiseAssetNameChanged AssetNameChangedEvent;

        IAssetInfoControl AssetInfoControlViewModel { get; set; }

        IAssetsHeaderUserControlViewModel AssetsHeaderUserControlViewModel { get; }

        IAssetsMainDisplayUserControlViewModel AssetsMainDisplayUserControlViewModel { get; }
    }
}
