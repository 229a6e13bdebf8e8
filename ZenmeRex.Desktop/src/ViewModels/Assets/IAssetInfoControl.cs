/*
 * Declares the asset info view. It holds overview and analysis child view models, raises events
 * for test-point deletion and rename, asset name change and closing, and can show a confirmation
 * window with given text.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetInfoControl
    {
        event TestPointDeleted TestPointDeletedEvent;
        event TestPointRenamed TestPointRenamedEvent;
        event RaiseAssetNameChanged AssetNameChangedEvent;
        IAssetInfoOverviewControl AssetInfoOverviewControlViewModel { get; }
        IAssetInfoAnalysisControl AssetInfoAnalysisControlViewModel { get; }
        event CloseAssetInfoViewDelegate CloseAssetInfoViewEevent;
        void CreateConfirmationWindow(string text);


    }
}
