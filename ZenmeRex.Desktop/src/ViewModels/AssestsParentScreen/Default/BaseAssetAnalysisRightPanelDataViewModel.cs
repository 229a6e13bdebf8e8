/*
 * Wraps asset analysis right-panel data for binding and exposes its CapturedDate as text.
 * DateCaptured is computed on every read with the current culture, so it reflects the data object
 * and culture at that moment and never raises a change notification.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.Assets;

namespace ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default
{
    public class BaseAssetAnalysisRightPanelDataViewModel : ZenmeRexViewModelBase
    {
        private readonly IAssetAnalysisRightPanelBasicData _assetAnalysisRightPanelBasicData;
        public BaseAssetAnalysisRightPanelDataViewModel(
            IAssetAnalysisRightPanelBasicData assetAnalysisRightPanelBasicData
            )
        {
            _assetAnalysisRightPanelBasicData = assetAnalysisRightPanelBasicData;
        }

        public string DateCaptured => _assetAnalysisRightPanelBasicData.CapturedDate.ToString(System.Globalization.CultureInfo.CurrentCulture);
    }
}
