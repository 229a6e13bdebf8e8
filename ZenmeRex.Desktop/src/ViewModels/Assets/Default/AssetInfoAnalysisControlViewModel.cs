/*
 * Builds the analysis tab from two panes. The left pane holds a test-point tree for the asset, and
 * the right pane shows measurement tabs. The constructor subscribes to the left pane's selection
 * event before selecting the first tree item, so that first selection already reaches the right
 * pane. Each selection passes element 0 of the event array to the right pane's measurement fetch
 * and element 1 to its test-point path. Disposal unsubscribes first, then disposes both panes and
 * finally the base.
 */
#region

using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using System.Text;

#endregion

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetInfoAnalysisControlViewModel : ZenmeRexViewModelBase, IAssetInfoAnalysisControl, IAssetInfoTabViewModel
    {
        #region Fields

        /// <summary>
        /// These index the selection array passed by the left pane's event.
        /// </summary>
        private const int Zero = 0;
        private const int One = 1;
        private readonly IAssetInfoAnalysisLeftPaneControl _assetInfoAnalysisLeftPaneControlViewModel;
        private readonly AssetInfoAnalysisRightPaneControlViewModel _assetInfoAnalysisRightPaneControlViewModel;
        private string _tabHeader;

        #endregion

        #region Constructor
        public AssetInfoAnalysisControlViewModel(string assetId)
        {
            _assetInfoAnalysisLeftPaneControlViewModel = new AssetInfoAnalysisLeftPaneControlViewModel(assetId);
            _assetInfoAnalysisRightPaneControlViewModel = new AssetInfoAnalysisRightPaneControlViewModel();
            // The subscription must come before the default selection on the next line, or the
            // initial selection would not reach the right pane.
            _assetInfoAnalysisLeftPaneControlViewModel.TestPointSelectitonChangedEvent += AssetInfoAnalysisLeftPaneControlViewModel_TestPointSelectitonChangedEvent;
            _assetInfoAnalysisLeftPaneControlViewModel.SelectFirstTreeViewItemByDefault();
            // The header text comes from the localized string for the key "ANALYSIS".
            _tabHeader = LanguageLookup.GetString("ANALYSIS");
        }

        #endregion

        #region Method

        /// <summary>
        /// This action is called when selected test point is chanaged
        /// <param name="testPointAsset">testpointAsset is an array who's first index will be testPoint Id , second assetId and third assetDescription</param>
        /// </summary>

        private void AssetInfoAnalysisLeftPaneControlViewModel_TestPointSelectitonChangedEvent(string[] testPointAsset)
        {
            // The array must hold at least two elements. Element 0 decides which measurement tabs
            // appear, and element 1 becomes the right pane's SelectedTestPointPath.
            _assetInfoAnalysisRightPaneControlViewModel.FetchMeasurementsOnSelectionChange(testPointAsset[Zero]);
            _assetInfoAnalysisRightPaneControlViewModel.AssignTestPointId(testPointAsset[One]);
        }

        protected override void OnDispose(bool disposing)
        {
            // Unsubscribing first stops selection events from reaching the right pane while it is
            // being disposed.
            _assetInfoAnalysisLeftPaneControlViewModel.TestPointSelectitonChangedEvent -= AssetInfoAnalysisLeftPaneControlViewModel_TestPointSelectitonChangedEvent;
            (_assetInfoAnalysisLeftPaneControlViewModel as AssetInfoAnalysisLeftPaneControlViewModel).Dispose(); ;
            // Both panes are created in the constructor, so this view model owns them and disposes
            // them.
            _assetInfoAnalysisRightPaneControlViewModel.Dispose();
            base.OnDispose(disposing);
        }

        #endregion

        #region Properties

        public IAssetInfoAnalysisLeftPaneControl AssetInfoAnalysisLeftPaneControlViewModel
        {
            get
            {
                return _assetInfoAnalysisLeftPaneControlViewModel;
            }
        }

        public AssetInfoAnalysisRightPaneControlViewModel AssetInfoAnalysisRightPaneControl
        {
            get
            {
                return _assetInfoAnalysisRightPaneControlViewModel;
            }
        }
        public string TabHeader
        {
            get
            {
                return _tabHeader;
            }
            set
            {
                _tabHeader = value;
                RaisePropertyChanged(nameof(TabHeader));
            }
        }
        #endregion
    }
}
