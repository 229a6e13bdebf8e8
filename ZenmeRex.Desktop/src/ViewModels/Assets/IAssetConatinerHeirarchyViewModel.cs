/*
 * Declares the asset container tree: an observable Items collection with a selected container that
 * can be set directly or by id. It raises events for availability, selection change, main-window
 * enabling and confirmation text, and offers load, refresh and cleanup calls.
 */
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using System;
using System.Collections.ObjectModel;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetConatinerHeirarchyViewModel
    {
        event EventHandler OnAssetContainerAvailable;
        event EventHandler<AssetContainerViewModel> OnAssetContainerChanged;
        event EventHandler<bool> OnMainWindowEnablePropertyChanged;
        bool IsAvailableInDb { get; set; }
        AssetContainerViewModel SelectedContainer { get; set; }

        void PerformCleanUp(bool onRefresh);
        /// <summary>
        /// Takes the node id to refresh toward and a flag for whether loading from the service is
        /// needed.
        /// </summary>
        void Refresh(string newNodeId, bool isLoadFromServiceRequired);
        void LoadInitialAssets();
        event RaiseConfirmationEvent ConfirmationEvent;
        ObservableCollection<AssetContainerViewModel> Items { get; }
        void SetSelectedContainerById(string assetContainerId);
        bool IsAddAllowed { get; set; }
    }
}
