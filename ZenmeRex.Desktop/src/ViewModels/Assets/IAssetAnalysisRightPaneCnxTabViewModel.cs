/*
 * Declares the Cnx right-pane tab. It exposes the saved-measurements and top-container view models
 * on top of the shared fetch method.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetAnalysisRightPaneCnxTabViewModel : IAssetAnalysisRightPaneTabViewModel
    {
        ICnxAssetAnalysisSavedMeasurementsViewModel AssetAnalysisAssignedMeasurementsControlViewModel { get; }
        ICnxAssetAnalysisTopContainerViewModel CnxAssetAnalysisTopContainerViewModel { get; }
    }
}
