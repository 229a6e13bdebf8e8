/*
 * Maps an asset severity status or an asset type to a resource string.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Assets.Helper
{
    public interface IAssetHelper
    {
        string GetResourceStringForAssetStatus(AssetSeverityStatus status);

        string GetResourceStringForAssetType(AssetType type);
    }
}
