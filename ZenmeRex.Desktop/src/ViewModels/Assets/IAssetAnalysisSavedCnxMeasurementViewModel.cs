/*
 * Declares a disposable saved Cnx measurement item for the virtualization framework, identified by
 * a read-only Id.
 */
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetAnalysisSavedCnxMeasurementViewModel: IOptimalFrameworkClientViewModel, IDisposable
    {
        string Id { get; }
    }
}
