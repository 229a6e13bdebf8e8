/*
 * Declares the main assets display, joining a container hierarchy and an asset list. It offers
 * calls to load containers, refresh the list or the selected details, and toggle main-window
 * enabling. It raises selection, add-asset and assign-window close events, and the file also
 * declares that close delegate.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public delegate void RaiseCloseAssignAssetWindowEvent();

    public interface IAssetsMainDisplayUserControlViewModel
    {
        IAssetConatinerHeirarchyViewModel AssetConatinerHeirarchyViewModel { get; }
        IAssetListViewModel AssetListViewModel { get; }
        void HandleMainWindowEnableProperty(bool isEnable);
        void NotifyRefresh(bool isRefreshRequired);
        event AssetListSelectionChangedDelegate AssetListSelectionChangedEvent;
        void LoadAssetContainers();
        event RaiseCloseAssignAssetWindowEvent CloseAssignAssetWindow;
        void RefreshAssetList();
        void RefreshSelectedAssetDetails();
        event AddAssetNotificationDelegate AddAssetNotificationEvent;
    }
}
