/*
 * Extends the shared asset-info contract for editing and display. It adds a settable
 * selected-assets view model, a new-assets event, an assets-added flag and a read-only total of
 * assets and test points.
 */
using System;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IEditAndDisplayInspectionRoundAssetInfoViewModel : IInspectionRoundBaseAssetInfoViewModel, IDisposable
    {
        IInspectionRoundSelectedAssetsViewModel InspectionRoundSelectedAssetsViewModel { get; set; }

        event NewAssetsAdded NewAssetsAddedEvent;

        bool IsAssetsAdded { get; set; }

        int TotalAssetsAndTestPointsSelected { get; }
    }
}
