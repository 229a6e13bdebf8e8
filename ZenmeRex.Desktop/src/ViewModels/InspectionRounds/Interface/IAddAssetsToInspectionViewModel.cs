/*
 * Declares a disposable view model for adding assets to an inspection. It holds an ordering list
 * of strings, selected asset containers and asset groups, a read-only total of assets and test
 * points, and a preparation method.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.InspectionRounds;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IAddAssetsToInspectionViewModel : IDisposable
    {
        List<string> SelectedAssetOrder { get; set; }

        IList<IInspectionRoundSelectedAssetContainer> InspectionRoundSelectedAssetContainers { get; set; }

        int TotalAssetsAndTestPointsSelected { get; }

        IList<IIRAssetContainer> SelectedAssetGroups { get; set; }

        void PrepareSelectedAssetsAndTestpoints();
    }
}
