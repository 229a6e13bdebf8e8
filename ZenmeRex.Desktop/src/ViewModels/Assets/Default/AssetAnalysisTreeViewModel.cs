/*
 * Asset test-point tree used on the analysis screen. The constructor hides the context-menu dot,
 * sets the Analysis tree type and style key, and wires SetSelectedItemCommand. When a node is
 * selected, subscribers of TestPointSelectionChangedEvent receive a two-element string array
 * holding the node's asset id and then its description.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetAnalysisTreeViewModel : AssetTestPointsTreeBaseViewModel
    {
        public AssetAnalysisTreeViewModel(string assetId) : base(assetId)
        {
            this.ContextMenuDotVisibility = false;
            this.TreeViewType = AssetTreeViewType.Analysis;
            SetSelectedItemCommand = new RelayCommand(OnTreeviewSelectedItemChanaged);
            StyleString = "AssetAnalysisTreeStyle";
        }
        public event TestPointSelectionDelegate TestPointSelectionChangedEvent;
        public System.Windows.Input.ICommand SetSelectedItemCommand { get; set; }
        private void OnTreeviewSelectedItemChanaged(object obj)
        {
            var assetTestPointViewModel = obj as AssetTestPointViewModel;
            var data = new string[] { assetTestPointViewModel.AssetId, assetTestPointViewModel.AssetTestPointPropertiesViewModelInstance.AssetDescription };
            TestPointSelectionChangedEvent?.Invoke(data);
        }
    }
}
