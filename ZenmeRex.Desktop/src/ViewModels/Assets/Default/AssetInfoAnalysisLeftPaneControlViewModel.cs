/*
 * Wraps a test-point tree view model built for one asset and re-raises the tree's selection event
 * as its own TestPointSelectitonChangedEvent. Because of this, the parent subscribes only to this
 * pane. SelectFirstTreeViewItemByDefault marks the first tree item selected and runs the tree's
 * select command with it, so callers should subscribe to the event before calling it.
 */
#region

using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;

#endregion

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetInfoAnalysisLeftPaneControlViewModel : ZenmeRexViewModelBase, IAssetInfoAnalysisLeftPaneControl
    {
        #region Fields & Events

        /// <summary>
        /// Subscribers receive the same string array the tree raised, without any change.
        /// </summary>
        public event TestPointSelectionDelegate TestPointSelectitonChangedEvent;

        private AssetAnalysisTreeViewModel _testPointInstance;

        #endregion

        #region Constructor

        public AssetInfoAnalysisLeftPaneControlViewModel(string assetId)
        {
            _testPointInstance = new AssetAnalysisTreeViewModel(assetId);
            _testPointInstance.TestPointSelectionChangedEvent += TestPointInstance_TestPointSelectionChangedEvent;
        }
        #endregion

        #region Method
        /// <summary>
        /// Whenever tree view selection changes TestPointselectitonChangedEvent is raised and invoke's
        /// all the subscribed method's
        /// </summary>
        /// <param name="testPointAsset">testpointAsset is an array who's first index will be testPoint Id , second assetId and third assetDescription</param>
        private void TestPointInstance_TestPointSelectionChangedEvent(string[] testPointAsset)
        {
            // With no subscribers, the null-conditional call does nothing.
            TestPointSelectitonChangedEvent?.Invoke(testPointAsset);
        }

        protected override void OnDispose(bool disposing)
        {
            // The handler is detached from the tree before base disposal.
            _testPointInstance.TestPointSelectionChangedEvent -= TestPointInstance_TestPointSelectionChangedEvent;
            base.OnDispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The selection handler is attached only to the instance created in the constructor; an
        /// instance assigned through this setter is not subscribed.
        /// </summary>
        public AssetAnalysisTreeViewModel TestPointsViewModelInstance
        {
            get
            {
                return _testPointInstance;
            }
            set
            {
                _testPointInstance = value;
                RaisePropertyChanged(nameof(TestPointsViewModelInstance));
            }

        }
        public void SelectFirstTreeViewItemByDefault()
        {
            // With an empty tree, nothing is selected and no selection event is raised.
            if(_testPointInstance.Items.Count > 0) 
            {
                _testPointInstance.Items[0].IsSelected = true;
                // The selected item is passed to the tree's command as well as marked IsSelected,
                // so the tree's own selection handling runs for the default choice.
                _testPointInstance.SetSelectedItemCommand.Execute(_testPointInstance.Items[0]);

            }
        }
        #endregion
    }
}
