/*
 * Declares a factory for test-point dialogs and the status update control, each returning a
 * concrete view model. Move, rename and delete take an id and a name. Add takes an operation id,
 * root asset id and container id. The status control takes a severity status, a color and the
 * asset view model.
 */
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetsViewModelCreator
    {
        AssetTestPointsMovetreeViewModel CreateAssetTestPointsMovetreeViewModel(string assetId, string name);
        RenameTestPointComponentViewModel CreateRenameTestPointComponentViewModel(string opId, string name);
        DeleteTestPointViewModel CreateDeleteTestPointViewModel(string opId, string name);
        AddTestPointComponentViewModel CreateAddTestPointComponentViewModel(string opId, string rootAssetId, string containerId);
        UpdateAssetStatusUserControlViewModel CreateUpdateAssetStatusUserControlViewModel(AssetSeverityStatus status, AssetSeverityColor severityColor, Default.AssetViewModel assetModel);
    }

}
