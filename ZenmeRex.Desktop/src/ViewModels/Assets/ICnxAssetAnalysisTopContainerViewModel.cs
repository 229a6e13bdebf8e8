/*
 * Declares the Cnx top container, which holds the compensated-resistance toggle and the graph. Its
 * measurement loading takes only an asset id, because the toggle is a property here.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface ICnxAssetAnalysisTopContainerViewModel
    {
        bool CompensatedResistanceToggle { get; set; }
        ICnxAssetAnalysisGraphViewModel CnxAssetAnalysisGraphViewModel { get; set; }

        void NotifyMeasurementCollection(string assetId);
        void UpdateAnnotations(IAssetAnalysisSavedCnxMeasurementViewModel assetAnalysisSavedCnxMeasurementViewModel);



    }

}
