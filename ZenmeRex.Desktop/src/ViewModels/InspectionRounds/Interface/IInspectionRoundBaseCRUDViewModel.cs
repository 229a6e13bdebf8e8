/*
 * Declares the shared contract for inspection container view models. It has a back-button event
 * and the same four rename and delete methods for assets and test points that the asset-info,
 * selected-assets and tab-control contracts also declare.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundBaseCRUDViewModel: IDisposable
    {
        event InspectionBackButtonClick InspectionBackButtonEvent;
        void UpdateAssetDetails(string assetId, string assetName);

        void DeleteSelectedAssets(List<string> assetIds);

        void UpdateTestPointDetails(string assetId, string testPointId, string testPointName);

        void DeleteSelectedTestPoint(string assetId, string testPointId);
    }
}
