/*
 * Declares a disposable factory for inspection round view models. It builds selected-assets lists
 * for the create and edit flows, the save dialog, tab data, the create and edit/display
 * containers, and the add-assets view. The selected-assets and save creations all take a
 * selectedAssetOrder string list, so the same ordering can be handed along. The edit/display and
 * client-detail creations are keyed by inspection id and client detail.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;

namespace ZenmeRex.Desktop.Services.InspectionRounds.Interface
{
    public interface IInspectionRoundViewModelCreator : IDisposable
    {
        IInspectionRoundSelectedAssetsViewModel CreateEditInspectionRoundSelectedAssetsViewModel(IList<IEditIRAsset> selectedAssets, List<string> selectedAssetOrder);
        IInspectionRoundSelectedAssetsViewModel CreateInspectionRoundSelectedAssetsViewModel(IEnumerable<IIRAsset> selectedAssets, List<string> selectedAssetOrder);
        ISaveInspectionViewModel CreateSaveInspectionViewModel(IIRDetails irDetails, IList<IIRAssetContainer> assetData, int totalAssetsAndTestPointsSelected, List<string> selectedAssetOrder);
        IInspectionRoundTabDataViewModel CreateInspectionRoundTabDataViewModel();
        ICreateInspectionRoundContainerViewModel CreateInspectionRoundContainerViewModel();
        IEditAndDsiplayInspectionRoundContainerViewModel CreateEditAndDsiplayInspectionRoundContainerViewModel(string inspectionId, IInspectionClientDetail clientDetail);
        IAddAssetsToInspectionViewModel CreateAddAssetsToInspectionViewModel();
        /// <summary>
        /// Returns the same save view model type as CreateSaveInspectionViewModel. This one is
        /// built from an existing inspection id and its client detail.
        /// </summary>
        ISaveInspectionViewModel CreateEditClientDetailInspectionViewModel(string inspectionId, IInspectionClientDetail clientDetail);
    }
    /// <summary>
    /// Labels two view model kinds: the add-assets view and the selected-assets view of the create
    /// flow.
    /// </summary>
    public enum ViewModelType
    {
        AddAssetsToInspectionViewModel,
        CreateInspectionRoundSelectedAssetsViewModel
    };
}
