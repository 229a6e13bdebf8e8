/*
 * Declares, for an inspection tab control, the same four rename and delete methods for assets and
 * test points. Each is keyed by asset id and, for test points, also by a test point id.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundTabControlViewModel: IDisposable
    {
        void UpdateAssetDetails(string assetId, string assetName);

        void DeleteSelectedAssets(List<string> assetIds);

        void UpdateTestPointDetails(string assetId, string testPointId, string testPointName);

        void DeleteSelectedTestPoint(string assetId, string testPointId);
    }
}
