/*
 * Declares the asset operations shared by the create and the edit-and-display asset-info
 * contracts. These are a read-only ordering list and methods that rename or delete assets and test
 * points by id.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundBaseAssetInfoViewModel : IDisposable
    {
        List<string> SelectedAssetOrder { get; }

        void UpdateAssetDetails(string assetId, string assetName);

        void DeleteSelectedAssets(List<string> assetIds);

        void UpdateTestPointDetails(string assetId, string testPointId, string testPointName);

        void DeleteSelectedTestPoint(string assetId, string testPointId);
    }
}
