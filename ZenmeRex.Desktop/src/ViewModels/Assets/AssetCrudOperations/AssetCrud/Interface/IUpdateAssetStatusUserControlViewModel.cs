/*
 * Declares the editable status description and severity color of an asset status update control.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud.Interface
{
    public interface IUpdateAssetStatusUserControlViewModel
    {
        string StatusDescription { get; set; }

        AssetSeverityColor SeverityColor { get; set; }
    }
}
