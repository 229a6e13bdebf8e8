/*
 * Declares the selecting mode of the asset list for inspection rounds. It exposes selected asset
 * groups, their order and containers, a read-only total of selected assets and test points, a
 * NotifyParent event, and a preparation call.
 */
using ZenmeRex.ModelEntities.InspectionRounds;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetListSelectionViewModel: IAssetListViewModel, IDisposable
    {
        List<string> SelectedAssetOrder { get; set; }
        IList<IIRAssetContainer> SelectedAssetGroups { get; set; }
        int TotalAssetsAndTestPointsSelected { get;}
        event EventHandler NotifyParent;
        void PrepareSelectedAssetsAndTestpoints();
        IList<IInspectionRoundSelectedAssetContainer> InspectionRoundSelectedAssetContainers { get; set; }
    }
}
