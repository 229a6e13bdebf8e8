/*
 * Singleton factory for the inspection round view models. The private constructor and the static
 * constructor make Instance the only creator. The container view models receive Instance so that
 * their child view models are built through this same factory. Most of the view models also
 * receive AsyncUtilsSingleton.Instance.
 */
using ZenmeRex.Desktop.Services.InspectionRounds.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.Desktop.ViewModels.InspectionRounds;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System.Collections;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services.InspectionRounds.Default
{
    public class InspectionRoundViewModelCreator : IInspectionRoundViewModelCreator
    {
        private InspectionRoundViewModelCreator() { }

        /// <summary>
        /// The static constructor runs before the first use of the type, so Instance is never null
        /// when read.
        /// </summary>
        static InspectionRoundViewModelCreator()
        {
            _instance = new InspectionRoundViewModelCreator();
        }

        private static readonly IInspectionRoundViewModelCreator _instance;
        public static IInspectionRoundViewModelCreator Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Same as CreateInspectionRoundSelectedAssetsViewModel below, but for editable
        /// IEditIRAsset items in a list instead of IIRAsset items in an enumerable.
        /// </summary>
        public IInspectionRoundSelectedAssetsViewModel CreateEditInspectionRoundSelectedAssetsViewModel(IList<IEditIRAsset> selectedAssets, List<string> selectedAssetOrder)
        {
            return new EditInspectionRoundSelectedAssetsViewModel(selectedAssets, selectedAssetOrder, AsyncUtilsSingleton.Instance);
        }

        public IInspectionRoundSelectedAssetsViewModel CreateInspectionRoundSelectedAssetsViewModel(IEnumerable<IIRAsset> selectedAssets, List<string> selectedAssetOrder)
        {
            return new InspectionRoundSelectedAssetsViewModel(selectedAssets, selectedAssetOrder, AsyncUtilsSingleton.Instance);
        }

        public ISaveInspectionViewModel CreateSaveInspectionViewModel(IIRDetails irDetails, IList<IIRAssetContainer> assetData, int totalAssetsAndTestPointsSelected, List<string> selectedAssetOrder)
        {
            // The view model is built from the inspection details, the asset data, the total count
            // and the order list.
            return new SaveInspectionViewModel(irDetails, assetData, totalAssetsAndTestPointsSelected, selectedAssetOrder);
        }

        public IInspectionRoundTabDataViewModel CreateInspectionRoundTabDataViewModel()
        {
            return new InspectionRoundTabDataViewModel(AsyncUtilsSingleton.Instance);
        }

        public ICreateInspectionRoundContainerViewModel CreateInspectionRoundContainerViewModel()
        {
            // The asset info child gets Instance, so the view models it creates come from this
            // singleton.
            return new CreateInspectionRoundContainerViewModel(Instance,
                new CreateInspectionRoundHeaderInfoViewModel(), new CreateInspectionRoundAssetInfoViewModel(Instance), new CreateInspectionRoundMeasurementInfoViewModel());
        }

        public IEditAndDsiplayInspectionRoundContainerViewModel CreateEditAndDsiplayInspectionRoundContainerViewModel(string inspectionId, IInspectionClientDetail clientDetail)
        {
            // clientDetail is dereferenced for Name, so it must not be null. inspectionId goes to
            // both the asset view model and the measurement view model.
            return new EditAndDsiplayInspectionRoundContainerViewModel(new EditAndDisplayInspectionRoundHeaderInfoViewModel(clientDetail.Name),
                    new EditAndDisplayInspectionRoundAssetInfoViewModel(Instance, inspectionId, AsyncUtilsSingleton.Instance), new EditAndDisplayInspectionRoundMeasurementInfoViewModel(Instance, inspectionId, clientDetail));
        }

        public IAddAssetsToInspectionViewModel CreateAddAssetsToInspectionViewModel()
        {
            return new AddAssetsToInspectionViewModel(new AssetListSelectionViewModel(null), new AssetContainerHeirarchyViewModel(true, AsyncUtilsSingleton.Instance));
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Uses the SaveInspectionViewModel constructor that takes only the inspection id and
        /// client detail, with no asset data or order list.
        /// </summary>
        public ISaveInspectionViewModel CreateEditClientDetailInspectionViewModel(string inspectionId, IInspectionClientDetail clientDetail)
        {
            return new SaveInspectionViewModel(inspectionId, clientDetail);
        }
    }
}
