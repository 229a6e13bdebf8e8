/*
 * Base tab view model for the asset analysis right pane: TabHeader holds the tab caption, and
 * FetchMeasurementsOnSelectionChange is a virtual no-op that a derived tab overrides to load data
 * for a newly selected asset id.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Assets;

namespace ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default
{
    public class BaseAssetInfoAnalysisRightPaneTabViewModel : ZenmeRexViewModelBase, IAssetAnalysisRightPaneTabViewModel
    {
        #region Constructor

        public BaseAssetInfoAnalysisRightPaneTabViewModel()
        {

        }
        #endregion Constructor
        #region Public Properties
        public string TabHeader { get; set; }

        public virtual void FetchMeasurementsOnSelectionChange(string assetId)
        {

        }
        #endregion Public Properties
    }
}
