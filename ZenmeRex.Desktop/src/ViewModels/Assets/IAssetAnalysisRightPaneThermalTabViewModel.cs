/*
 * Declares the thermal right-pane tab. It exposes the assigned-measurements list and graph view
 * models beside the shared fetch method.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetAnalysisRightPaneThermalTabViewModel : IAssetAnalysisRightPaneTabViewModel
    {
        IAssetAnalysisAssignedMeasurementsControl AssetAnalysisAssignedMeasurementsControlViewModel { get; }
        IAssetAnalysisGraphUserControl AssetAnalysisGraphUserControlViewModel { get; }
    }

}
