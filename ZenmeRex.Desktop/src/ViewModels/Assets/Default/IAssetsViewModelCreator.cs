/*
 * Declares the factory for the asset test point dialogs and the status dialog. Each method in the
 * singleton implementation passes its arguments straight to the matching view model constructor,
 * so callers get these view models without building them.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Interface.ViewModels.Assets.AssetCrudOperations.Default;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
        /// <summary>
        /// This is the interface, for AssetsViewModelCreator which create objects of AssetsViewModels
        /// </summary>
        public interface IAssetsViewModelCreator:IViewModelCreator
        {
            AddTestPointComponentViewModel CreateAddTestPointComponentViewModel(string opId, string rootAssetId, string containerId);
            /// <summary>
            /// assetId is the test point being moved, and name is shown inside the localized move
            /// caption.
            /// </summary>
            AssetTestPointsMovetreeViewModel CreateAssetTestPointsMovetreeViewModel(string assetId, string name);
            DeleteTestPointViewModel CreateDeleteTestPointViewModel(string opId, string name);
            RenameTestPointComponentViewModel CreateRenameTestPointComponentViewModel(string opId, string name);
            UpdateAssetStatusUserControlViewModel CreateUpdateAssetStatusUserControlViewModel(AssetSeverityStatus status,
                AssetSeverityColor severityColor, AssetViewModel assetModel);
        }
}
