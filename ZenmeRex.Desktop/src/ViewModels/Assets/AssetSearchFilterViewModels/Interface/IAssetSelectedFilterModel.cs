/*
 * Pairs one asset filter type with a filter name for a selected filter.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Interface
{
    public interface IAssetSelectedFilterModel
    {
        AssetFilterTypes SelectedFilterType { get; set; }

        string SelectedFilterName { get; set; }
    }
}
