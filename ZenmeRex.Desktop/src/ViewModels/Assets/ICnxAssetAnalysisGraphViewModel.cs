/*
 * Declares the disposable Cnx graph. It loads measurements for an asset with a
 * compensated-resistance toggle and updates annotations from a saved measurement.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets
{

    public interface ICnxAssetAnalysisGraphViewModel : IBaseAssetAnalysisGraphViewModel, IDisposable
    {
        void NotifyMeasurementCollection(string assetId, bool compensatedResistanceToggle);
        void UpdateAnnotations(IAssetAnalysisSavedCnxMeasurementViewModel assetAnalysisSavedCnxMeasurementViewModel);
    }
}
