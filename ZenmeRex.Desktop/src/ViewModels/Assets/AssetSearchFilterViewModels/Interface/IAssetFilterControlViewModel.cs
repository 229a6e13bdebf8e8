/*
 * Declares the contract for an asset filter control. Callers read the current filter set as
 * framework filter properties, push a selected filter in, reset checks on refresh, clear search
 * text, and subscribe to selection changes.
 */
using System.Collections.Generic;
using ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Default;
using ZenmeRex.ModelEntities.VirtualizationFramework.Default;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetSearchFilterViewModels.Interface
{
    public interface IAssetFilterControlViewModel
    {
        List<FrameworkVmAssetFilterProperties> ReadFiltersSet();

        bool IsSearchFilter { get; set; }

        void UpdateFilterList(AssetSelectedFilterViewModel model);

        void UncheckFilterSetOnRefresh();

        void ClearSearchText();

        event FilterSelectionChangeDelegate AssetFilterSelectionChangeEvent;
    }
}
