/*
 * Asset test-point tree used when assigning a test point. Selecting a node stores it in a field
 * and raises TestPointSelectionChangedEvent with null, so listeners read the choice back through
 * GetCurrentSelectedItem. GeneratePath turns a node into a ">"-separated path of descriptions by
 * walking up through Parent.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetAssignTreeViewModel : AssetTestPointsTreeBaseViewModel
    {
        public AssetAssignTreeViewModel(string assetId) : base(assetId)
        {
            this.ContextMenuDotVisibility = false;
            this.TreeViewType = AssetTreeViewType.Select;
            StyleString = "AssignTestpointTreeStyle";
            SetSelectedItemCommand = new RelayCommand(OnTreeviewSelectedItemChanaged);
        }
        public event TestPointSelectionDelegate TestPointSelectionChangedEvent;
        public System.Windows.Input.ICommand SetSelectedItemCommand { get; set; }
        private AssetTestPointViewModel _currentSelectedItem;
        string _selectedPath = string.Empty;
        private void OnTreeviewSelectedItemChanaged(object obj)
        {
            var assetTestPointViewModel = obj as AssetTestPointViewModel;
            _currentSelectedItem = assetTestPointViewModel;
            // The event carries no data; listeners must call GetCurrentSelectedItem, which returns
            // the node stored just above.
            TestPointSelectionChangedEvent?.Invoke(null);
        }
        public AssetTestPointViewModel GetCurrentSelectedItem()
        {
            return _currentSelectedItem;
        }
        /// <summary>
        /// Builds "root&gt;...&gt;leaf" from the given node upward, skipping the top node that has
        /// no parent. The result builds up in a field that is reset at the start of each call.
        /// </summary>
        public string GeneratePath(AssetTestPointViewModel viewModel)
        {
            _selectedPath = string.Empty;
            return AppendToPath(viewModel);
        }

        /// <summary>
        /// Each level puts its description in front of the field and then recurses to its parent.
        /// The return value of the recursive call is ignored; the result is read from the field.
        /// For C under B under parentless A: "C", then "B&gt;C", then A stops the walk, giving
        /// "B&gt;C". A null node returns the field unchanged.
        /// </summary>
        private string AppendToPath(AssetTestPointViewModel viewModel)
        {
            if (viewModel?.Parent != null)
            {
                if (string.IsNullOrEmpty(_selectedPath))
                {
                    _selectedPath = viewModel.AssetTestPointPropertiesViewModelInstance.AssetDescription;
                }
                else
                {

                    _selectedPath = viewModel.AssetTestPointPropertiesViewModelInstance.AssetDescription + ">" + _selectedPath;
                }
                AppendToPath(viewModel.Parent);
            }
            return _selectedPath;
        }
    }
}
