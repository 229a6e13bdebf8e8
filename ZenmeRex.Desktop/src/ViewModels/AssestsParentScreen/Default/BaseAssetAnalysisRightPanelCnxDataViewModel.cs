/*
 * Cnx variant of the right-panel data view model: it passes its data to the base class, which
 * supplies DateCaptured, and also keeps the same object in its own field under the Cnx interface
 * type.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.Assets;

namespace ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default
{
    public class BaseAssetAnalysisRightPanelCnxDataViewModel : BaseAssetAnalysisRightPanelDataViewModel
    {
        private readonly IAssetAnalysisRightPanelBasicCnxData _assetAnalysisRightPanelBasicCnxData;

        public BaseAssetAnalysisRightPanelCnxDataViewModel(IAssetAnalysisRightPanelBasicCnxData assetAnalysisRightPanelBasicCnxData) : base(assetAnalysisRightPanelBasicCnxData)
        {
            _assetAnalysisRightPanelBasicCnxData = assetAnalysisRightPanelBasicCnxData;
        }
    }
}
