/*
 * Declares the delegate types shared by the assets view models. They cover measurement collection
 * and selection, graph type changes, new assets, test-point selection, deletion and rename,
 * reloads and moves, filter changes, window closing, control enabling and confirmation text.
 */
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public delegate void MeasurementsCollectionAvailableEvent(IList<ISelectedMeasurement> selectedMeasurements);
    public delegate void NotifyMeasurementSelectionChangeDelegate();
    public delegate void SelectedMeasurementChanged(ISelectedMeasurement selectedMeasurement);
    public delegate void NotifyTemperatureTypeChangeDelegate(AssetSelectedGraphType selectedGraphType);
    public delegate void NotifyNewAssetCreation(Default.AssetViewModel asset);
    /// <summary>
    /// isChecked gives the new check state of the test point under rootAssetId.
    /// </summary>
    public delegate void TestPointSelectionChanged(string testPointId, string rootAssetId, bool isChecked);
    public delegate void RaiseReload(string newNodeId);
    /// <summary>
    /// Unlike RaiseReload, carries a whole container view model instead of a node id.
    /// </summary>
    public delegate void RaiseMoveReload(Default.AssetContainerViewModel newViewModel);
    public delegate void RaiseAssetMoveSelection(string newContainerId, string newContainerName);
    public delegate void EditBasicInfoDelegate(Default.AssetViewModel selectedModel);
    public delegate void TestPointDeleted(string assetId, string testPointId);
    public delegate void TestPointRenamed(string assetId, string testPointId, string testPointName);
    public delegate void RaiseAssetNameChanged(string assetId, string assetName);
    /// <summary>
    /// Takes a list, so several deleted asset ids travel in one call.
    /// </summary>
    public delegate void AssetDeleted(List<string> assetIds);
    public delegate void FilterSelectionChangeDelegate(List<ModelEntities.VirtualizationFramework.Default.FrameworkVmAssetFilterProperties> frameworkVmProperties);

    public delegate void CloseAssetAssignWindowDelegate();
    public delegate void HandleControlEnable(bool isEnable);
    public delegate void CloseAssetInfoViewDelegate();

    public delegate void RaiseConfirmationEvent(string confirmationText);
}
