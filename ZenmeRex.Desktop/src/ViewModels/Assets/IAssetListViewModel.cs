/*
 * Declares delegates for asset list selection, status selection, container CRUD operation changes,
 * add-asset notices and move cancellation. It also declares the disposable asset list contract
 * extended by the edit and selection interfaces. The list is driven by a container id, which
 * UpdateAssetListByContainer takes and answers with a bool. Title, path and breadcrumb properties
 * describe the shown container, and events report selection, assign-window closing, add-asset
 * notices, confirmation text and search-result container clicks.
 */
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public delegate void AssetListSelectionChangedDelegate(Default.AssetViewModel selectedAsset);
    public delegate void AssetStatusselectionChangedDelegate(ModelEntities.AssetSeverityStatus status, ModelEntities.AssetSeverityColor severityColor, Default.AssetViewModel assetModel);
    /// <summary>
    /// Carries the operation type together with the id it applies to.
    /// </summary>
    public delegate void AssetContainerCrudOperationTypeChanged(AssetContainerCrudOperationType opType, string opId);
    /// <summary>
    /// Carries both the container path and the container id.
    /// </summary>
    public delegate void AddAssetNotificationDelegate(string containerPath, string containerId);
    public delegate void CancelAssetMoveSelection();

    public interface IAssetListViewModel:IDisposable
    {
        bool UpdateAssetListByContainer(string assetContainerId);
        string AssetContainerTitle { get; set; }
        string AssetContainerPath { get; set; }
        string AssetTabSearchText { get; set; }
        IAssetTestPointViewModel SelectedTestPoint { get; set; }
        string SelectedTestPointPath { get; set; }
        event AssetListSelectionChangedDelegate AssetListSelectionChangedEvent;
        event CloseAssetAssignWindowDelegate CloseAssetAssignWindowEvent;
        event AddAssetNotificationDelegate AddAssetNotificationEvent;
        event RaiseConfirmationEvent ConfirmationEvent;
        event EventHandler<string> OnSearchResultContainerClick;

        void HandlerProgressBar(bool isEnable);
        string ContainerId { get; }
        void UpdateSelectedAssetDetails();
        ICommand AssetClickCommand { get; }
        ICommand AssetTabSearchResultClickCommand { get; }
        List<string> BreadcrumbList { get; set; }
        string BreadcrumbOverflowPath { get; set; }
        bool IsAddButtonEnabled { get; set; }
    }
}
