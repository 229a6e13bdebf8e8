/*
 * Describes one selected asset in an inspection round. It extends the framework selected-item
 * contract with a serial number, an untyped image path, and settable test points with an
 * availability flag. It also has methods that rename or delete one test point by id.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface
{
    public interface IInspectionRoundSelectedAssetViewModel : ISelectedDataFrameworkBaseItemViewModel, IDisposable
    {
        string SerialNumber { get; }

        bool IsTestPointAvailable { get; set; }

        object ImagePath { get; }

        IList<IIRTestPoint> TestPoints { get; set; }

        void UpdateTestPointDetails(string testPointId, string testPointName);

        void DeleteSelectedTestPoint(string testPointId);
    }
}
