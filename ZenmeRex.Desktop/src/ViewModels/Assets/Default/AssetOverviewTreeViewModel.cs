/*
 * Adds add, rename, delete and move commands to an asset's test-point tree. Each handler resets
 * the shared search state and casts the command parameter to the clicked AssetTestPointViewModel.
 * It then builds a dialog view model through IAssetsViewModelCreator, registers it with its view
 * on _uiService, shows it modally and unregisters it. The in-memory tree changes only when the
 * dialog reports IsSavePerformed. Rename and delete raise the public events with the asset id and
 * the node id, and a move dialog's refresh request is forwarded through RefreshTestPointTreeEvent.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud;
using ZenmeRex.Desktop.ViewModels.AssestsParentScreen.Default;
using ZenmeRex.Desktop.Views.Assets.AssetCrud;
using Catel.Services;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetOverviewTreeViewModel : AssetTestPointsTreeBaseViewModel
    {
        #region Private members

        /// <summary>
        /// Asset id that GetCurrentNodeViewModel searches for; each handler clears it and then sets
        /// it to the node it works on.
        /// </summary>
        private string _nodeOperationId;
        private AssetTestPointViewModel _currentNode;
        private IAssetsViewModelCreator _assetsViewModelCreator;

        /// <summary>
        /// Event  Refresh Test Point Tree On Move Comp
        /// </summary>
        public event EventHandler RefreshTestPointTreeEvent;

        /// <summary>
        /// Raise Event on RefreshTestPointTreeEvent
        /// </summary>

        private void AssetTestPointsMovetreeViewModel_RefreshTestPointTreeEvent(object sender, EventArgs e)
        {
            RefreshTestPointTreeEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Action on Move Command.
        /// </summary>
        /// <param name="obj"></param>
        private void OnTestPointMove(object obj)
        {
            // Clears the search result so that a later GetCurrentNodeViewModel call cannot return
            // a node found by an earlier command.
            _currentNode = null;
            _nodeOperationId = string.Empty;

            var sourceNode = obj as AssetTestPointViewModel;

            _nodeOperationId = sourceNode.AssetId;

            var viewModel = _assetsViewModelCreator.CreateAssetTestPointsMovetreeViewModel(_assetId, 
                sourceNode.AssetTestPointPropertiesViewModelInstance.AssetDescription);
            // The handler is attached only while the dialog is open and removed once it closes, so
            // the dialog view model no longer references this instance.
            viewModel.RefreshTestPointTreeEvent += AssetTestPointsMovetreeViewModel_RefreshTestPointTreeEvent;
            viewModel.SourceAssetId = sourceNode.AssetId;
            _uiService.Register<AssetTestPointsMovetreeViewModel, MoveTestPointView>(true);
            _uiService.ShowDialog(viewModel);
            _uiService.Unregister(typeof(AssetTestPointsMovetreeViewModel).FullName);
            if (viewModel.IsSavePerformed)
            {
                 // On save the node is detached from its old parent, and the search key becomes
                 // the target id so that the target can be found from the tree roots.
                 CommonUtils.RemoveAll(sourceNode.Parent.Children, x => x.AssetId == sourceNode.AssetId);
                _nodeOperationId = viewModel.TaregtAssetId;
                AssetTestPointViewModel modifiedNode = GetCurrentNodeViewModel(Items);
                // If no node has the target id, nothing is added and the moved node's Parent
                // becomes null, which leaves it out of the tree.
                modifiedNode?.Children?.Add(sourceNode);
                sourceNode.Parent = modifiedNode;
            }
            viewModel.RefreshTestPointTreeEvent -= AssetTestPointsMovetreeViewModel_RefreshTestPointTreeEvent;
        }

        /// <summary>
        /// Action on rename component Command.
        /// </summary>
        /// <param name="obj"></param>
        private void OnTestPointRename(object obj)
        {
            _currentNode = null;
            _nodeOperationId = string.Empty;

            var node = obj as AssetTestPointViewModel;

            var viewModel = _assetsViewModelCreator.CreateRenameTestPointComponentViewModel(node.AssetId, node.AssetTestPointPropertiesViewModelInstance.AssetDescription);

            _uiService.Register<RenameTestPointComponentViewModel, AddRenameTestPointComponentView>(true);

            _nodeOperationId = node.AssetId;
            _uiService.ShowDialog(viewModel);
            _uiService.Unregister(typeof(RenameTestPointComponentViewModel).FullName);
            if (viewModel.IsSavePerformed)
            {
                // Updates the node's description in place, then passes the asset id, node id and
                // new name to listeners.
                node.AssetTestPointPropertiesViewModelInstance.AssetDescription = viewModel.NewName;

                TestPointRenamedEvent?.Invoke(_assetId, node.AssetId, viewModel.NewName);
            }
        }

        /// <summary>
        /// Action on delete component Command.
        /// </summary>
        /// <param name="obj"></param>
        private void OnTestPointDelete(object obj)
        {
            _currentNode = null;
            _nodeOperationId = string.Empty;
            var node = obj as AssetTestPointViewModel;

            var viewModel = _assetsViewModelCreator.CreateDeleteTestPointViewModel(node.AssetId,
                node.AssetTestPointPropertiesViewModelInstance.AssetDescription);

            _nodeOperationId = node.AssetId;

            _uiService.Register<DeleteTestPointViewModel, DeleteTestPointView>(true);
            _uiService.ShowDialog(viewModel);
            _uiService.Unregister(typeof(DeleteTestPointViewModel).FullName);

            if (viewModel.IsSavePerformed)
            {
                // The node is removed from its parent's children, and _nodeOperationId, which
                // equals the node's id, is sent to listeners together with the asset id.
                CommonUtils.RemoveAll(node.Parent.Children, x => x.AssetId == node.AssetId);
                TestPointDeletedEvent?.Invoke(_assetId, _nodeOperationId);
            }
        }

        /// <summary>
        /// Action on add component Command.
        /// </summary>
        /// <param name="obj"></param>
        private void OnTestPointAdd(object obj)
        {
            _currentNode = null;
            _nodeOperationId = string.Empty;

            var node = obj as AssetTestPointViewModel;
            // The dialog receives the parent node's id, the tree's asset id and the container id
            // that the asset service returns for the parent node.
            var tempVW = _assetsViewModelCreator.CreateAddTestPointComponentViewModel(node.AssetId, _assetId,_assetService.GetContainerIdForAsset(node.AssetId));

            _uiService.Register<AddTestPointComponentViewModel, AddRenameTestPointComponentView>(true);

            _nodeOperationId = node.AssetId;
            _uiService.ShowDialog(tempVW);
            _uiService.Unregister(typeof(AddTestPointComponentViewModel).FullName);
            if (tempVW.IsSavePerformed)
            {
                var newTestpoint = new AssetTestPointViewModel(tempVW.GetAssetModel(), node);
                node.Children.Add(newTestpoint);
                // Each saved test point also adds one to the base class's _previousPageSize.
                _previousPageSize++;
            }

            // This check runs after the dialog whether or not it saved. The add button shows only
            // when the first root has no children, and Items must hold at least one root.
            if(Items[0].Children.Count == 0)
            {
                IsAddTestPointsButtonVisible = true;
            }
            else
            {
                IsAddTestPointsButtonVisible = false;
            }
        }

        /// <summary>
        /// recursive method to get current node details
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>

        private AssetTestPointViewModel GetCurrentNodeViewModel(ObservableCollection<AssetTestPointViewModel> collection)
        {
            // Depth-first search: a matching node is recorded and its children are not searched,
            // but scanning continues, so a later match overwrites an earlier one. The result
            // travels through _currentNode, not the recursive return value. Example: root A has
            // children B and C, and C has child D. Searching for D checks A, then B and B's
            // children, then C and finally D, which is stored and returned back up.
            foreach (var item in collection)
            {
                if (item.AssetId == _nodeOperationId)
                {
                    _currentNode = item;
                }
                else
                {
                    GetCurrentNodeViewModel(item.Children);
                }
            }
            return _currentNode;
        }

        #endregion Private members

        #region Constructor

        /// <summary>
        /// assetId goes to the base constructor, and each tree command is wired to its handler.
        /// </summary>
        public AssetOverviewTreeViewModel(string assetId, IAssetsViewModelCreator testPointCrudViewModelCreator) : base(assetId)
        {
            _assetsViewModelCreator = testPointCrudViewModelCreator;

            ComponentAdd = new RelayCommand(OnTestPointAdd);
            ComponentDelete = new RelayCommand(OnTestPointDelete);
            ComponentRename = new RelayCommand(OnTestPointRename);
            ComponentMove = new RelayCommand(OnTestPointMove);
        }

        #endregion Constructor

        #region Public members

        #region Commands

        public ICommand ComponentAdd { get; }
        public ICommand ComponentRename { get; }
        public ICommand ComponentMove { get; }
        public ICommand ComponentDelete { get; }

        #endregion Commands

        #region Events

        public event TestPointDeleted TestPointDeletedEvent;

        public event TestPointRenamed TestPointRenamedEvent;

        #endregion Events

        #endregion Public members

    }
}
