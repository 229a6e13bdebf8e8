/*
 * Extends the shared asset-info contract for inspection-round creation. It adds a read-only total
 * of assets and test points, a settable selected-assets view model, and read-only asset groups. It
 * also adds an event for new assets that carries a flag and an info string.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface ICreateInspectionRoundAssetInfoViewModel : IInspectionRoundBaseAssetInfoViewModel, IDisposable
    {
        int TotalAssetsAndTestPointsSelected { get; }

        IInspectionRoundSelectedAssetsViewModel InspectionRoundSelectedAssetsViewModel { get; set; }

        IList<IIRAssetContainer> SelectedAssetGroups { get; }

        event NewAssetsAdded NewAssetsAddedEvent;
    }
}
