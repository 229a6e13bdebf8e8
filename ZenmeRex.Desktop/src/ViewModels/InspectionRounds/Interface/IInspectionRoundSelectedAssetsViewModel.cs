/*
 * Holds the selected-item view models of an inspection round in an ObservableCollection, which
 * raises change notifications when items are added or removed. It also declares a settable drop
 * flag and the four rename and delete methods, keyed by asset id and, for test points, also a test
 * point id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundSelectedAssetsViewModel : IDisposable
    {
        ObservableCollection<ISelectedDataFrameworkBaseItemViewModel> SelectedAssetsViewModelData { get; }
        void UpdateAssetDetails(string assetId, string assetName);

        void DeleteSelectedAssets(List<string> assetIds);

        void UpdateTestPointDetails(string assetId, string testPointId, string testPointName);

        void DeleteSelectedTestPoint(string assetId, string testPointId);

        bool AllowDrop { get; set; }
    }
}
