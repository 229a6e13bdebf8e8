/*
 * Tree node for asset containers, built from a flat list of IAssetContainer records.
 * PopulateChildren picks each node's children by ParentContainerId and recurses. Add and
 * AddChildren later insert or replace single containers by searching the tree for the parent id.
 * All nodes share two static values: expandedNodes, a list of expanded container ids, and
 * SelectedItem, the last selected id. These let expansion and selection be restored when a tree is
 * rebuilt with isRefreshRequested. ClearExpandedNodes leaves the list null, so it must be
 * recreated before the refresh paths run.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Logger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetContainerViewModel : ZenmeRexViewModelBase
    {
        /// <summary>
        /// A null parentContID marks the ungrouped node. Its name is forced to "Ungrouped Assets"
        /// whatever is passed, its context menu is hidden, and its ContainerPath is set to that
        /// name.
        /// </summary>
        public AssetContainerViewModel(string name, string contID, string parentContID, LocalDataStatus dataStatus, string containerPath, AssetContainerViewModel parent)
        {
            ContainerId = contID;
            Parent = parent;
            if (parentContID == null)
            {
                Name = "Ungrouped Assets";
                this.AssetContainerContextMenuVisibility = false;
                this.ContainerPath = Name;
            }
            else
            {
                Name = name;
            }
            ParentContainerId = parentContID;
            DataStatus = dataStatus;
        }
        public AssetContainerViewModel Parent { get; set; }
        bool _contextMenudotVisibility;
        bool _isAssignAsset;
        bool _contextMenuVisibleBeforeAssign;
        public bool IsAssignAsset
        {
            get => _isAssignAsset;
            set
            {
                // The earlier visibility is saved only on a false-to-true change. Setting true
                // twice therefore cannot overwrite it with the already-hidden state.
                if (value && !_isAssignAsset)
                {
                    _contextMenuVisibleBeforeAssign = _assetContainerContextMenuVisibility;
                }
                _isAssignAsset = value;
                // Assign mode hides the context menu. Leaving assign mode sets it back to true
                // only if it was visible before assign mode, so a menu hidden earlier stays hidden.
                if (value)
                {
                    AssetContainerContextMenuVisibility = false;
                }
                else
                {
                    if (_contextMenuVisibleBeforeAssign)
                    {
                        AssetContainerContextMenuVisibility = true;
                    }
                }
            }
        }
        private ObservableCollection<AssetContainerViewModel> _children = new ObservableCollection<AssetContainerViewModel>();
        public ObservableCollection<AssetContainerViewModel> Children
        {
            get => _children;
            set
            {
                _children = value;
                RaisePropertyChanged("Children");
            }
        }

        /// <summary>
        /// Static, so expansion state keyed by ContainerId survives when nodes are discarded and
        /// rebuilt; it is shared by every node.
        /// </summary>
        private static List<string> expandedNodes = new List<string>();
        private bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                // An id is added at most once on expand and removed on collapse. The null checks
                // let this setter run even after ClearExpandedNodes.
                if (value)
                {
                    if (expandedNodes != null && !expandedNodes.Contains(ContainerId))
                    {
                        expandedNodes.Add(ContainerId);
                    }
                }
                else
                {
                    if (expandedNodes != null && expandedNodes.Contains(ContainerId))
                    {
                        expandedNodes.Remove(ContainerId);
                    }
                }
                RaisePropertyChanged("IsExpanded");
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        public string ContainerId { get; set; }
        public string ParentContainerId { get; set; }

        public string ContainerPath { get; set; }

        public LocalDataStatus DataStatus { get; private set; }
        private string _name;
        public bool ContextMenuDotVisibility
        {
            get => _contextMenudotVisibility;
            set
            {
                _contextMenudotVisibility = value;
                this.RaisePropertyChanged("ContextMenuDotVisibility");
            }
        }
        /// <summary>
        /// Static and shared by all nodes; it holds the id of the last node selected. Deselecting a
        /// node does not clear it.
        /// </summary>
        public static string SelectedItem { get; set; }

        private bool _assetContainerContextMenuVisibility = true;
        public bool AssetContainerContextMenuVisibility
        {
            get { return _assetContainerContextMenuVisibility; }
            set { _assetContainerContextMenuVisibility = value; this.RaisePropertyChanged("AssetContainerContextMenuVisibility"); }
        }
        private bool _isSelected = false;
        /// <summary>
        /// On selection of Asset container hamburger menu will be visible.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Selecting a node shows its menu dot and records its id in the shared
                // SelectedItem, which refresh uses to reselect it.
                if (_isSelected)
                {
                    ContextMenuDotVisibility = true;
                    SelectedItem = ContainerId;
                }
                else
                {
                    ContextMenuDotVisibility = false;
                }
                RaisePropertyChanged("IsSelected");
            }
        }

        

        public void PopulateChildren(IList<IAssetContainer> assetContainers, bool isRefreshRequested)
        {
            try
            {
                IList<IAssetContainer> children = null;
                // A node with an id takes records whose parent id equals that id. A node with an
                // empty id (the root) takes records that have no parent id. A null list yields no
                // children.
                if (!string.IsNullOrEmpty(ContainerId))
                {
                    children = assetContainers != null ? assetContainers.Where(item => !string.IsNullOrEmpty(item.ParentContainerId) && item.ParentContainerId.Equals(ContainerId)).ToList() : null;
                }
                else
                {
                    children = assetContainers != null ? assetContainers.Where(item => string.IsNullOrEmpty(item.ParentContainerId)).ToList() : null;
                }

                if (children != null && children != null && children.Any())
                {
                    foreach (var container in children)
                    {
                        var assetContainerViewModel = new AssetContainerViewModel(container.AdminDesc, container.ContainerId, container.ParentContainerId, container.DataStatus, container.AdminDesc, this);
                        // Each child inherits this node's assign mode before its own subtree is
                        // built from the same full list.
                        assetContainerViewModel.IsAssignAsset = this._isAssignAsset;
                        assetContainerViewModel.PopulateChildren(assetContainers, isRefreshRequested);
                        // A record with a null parent id becomes the ungrouped node. A second,
                        // childless ungrouped node is added, and the first node's children are
                        // added beside it at the same level. For example, a root record U with
                        // children X and Y gives this node the children [Ungrouped Assets, X, Y].
                        if (assetContainerViewModel.ParentContainerId == null)
                        {
                            var ungroupedAsset = (new AssetContainerViewModel(container.AdminDesc, container.ContainerId, container.ParentContainerId, container.DataStatus, container.AdminDesc, this));
                            if (isRefreshRequested)
                            {
                                if (ungroupedAsset?.ContainerId == SelectedItem)
                                {
                                    ungroupedAsset.IsSelected = true;
                                }
                            }
                            else
                            {
                                // On first load the ungrouped node is always selected once the
                                // dispatcher reaches Loaded priority. On refresh it is selected
                                // only if its id is the remembered SelectedItem.
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                                ungroupedAsset.IsSelected = true
                                ));
                            }
                            _children.Add(ungroupedAsset);

                            foreach (var child in assetContainerViewModel.Children)
                            {
                                if (isRefreshRequested)
                                {
                                    // The refresh path calls Contains without a null check, so
                                    // expandedNodes must exist here; after ClearExpandedNodes,
                                    // call CreateExapndedNodeList first.
                                    if (expandedNodes.Contains(child.ContainerId))
                                    {
                                        // Writing the field directly restores expansion without
                                        // raising PropertyChanged and without changing
                                        // expandedNodes.
                                        child._isExpanded = true;
                                    }
                                    if (child.ContainerId == SelectedItem)
                                    {
                                        child.IsSelected = true;
                                    }
                                }
                                _children.Add(child);
                            }
                        }
                        else
                        {
                            if (isRefreshRequested)
                            {
                                if (expandedNodes.Contains(assetContainerViewModel.ContainerId))
                                {
                                    assetContainerViewModel._isExpanded = true;
                                }
                                if (assetContainerViewModel.ContainerId == SelectedItem)
                                {
                                    assetContainerViewModel.IsSelected = true;
                                }
                            }
                            _children.Add(assetContainerViewModel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the children added before the failure
                // stay in place.
                ZenmeRexLogger.Logger.LogException("Exception in PopulateChildren", ex);
            }

        }

        public async Task Add(IList<IAssetContainer> assetContainers)
        {
            // Containers are placed one at a time in list order, so a container added earlier can
            // serve as the parent of a later one in the same list.
            foreach (var newContainer in assetContainers)
            {
                await AddChildren(_children, newContainer, newContainer.DataStatus);
            }
        }
        public async Task AddChildren(ObservableCollection<AssetContainerViewModel> children, IAssetContainer container, LocalDataStatus dataStatus)
        {
            try
            {
                
                    
                    // An empty level ends this branch of the search, so a container whose parent
                    // id is found nowhere in the tree is not added.
                    if (children.Count == 0)
                    {
                        return;
                    }

                    // A snapshot is iterated because the dispatcher action below can change the
                    // children collections during the loop.
                    var childrenList = new List<AssetContainerViewModel>(children);
                    foreach (var item in childrenList)
                    {
                        // The search is depth-first and keeps going after a match, so siblings
                        // later in the list are still visited.
                        if (item.ContainerId == container.ParentContainerId)
                        {
                            var assetContainerViewModel = new AssetContainerViewModel(container.AdminDesc, container.ContainerId, container.ParentContainerId, dataStatus, null, this);
                            assetContainerViewModel.IsAssignAsset = this._isAssignAsset;

                            // Dispatcher.Invoke runs the tree changes on the UI thread and waits
                            // for them to finish before the loop goes on.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                // Any existing node with the same id under the parent is removed
                                // first, so re-adding a container replaces it instead of
                                // duplicating it.
                                var itemsToBeRemoved = new ObservableCollection<AssetContainerViewModel>(item._children);
                                foreach (var itemToBeRemoved in itemsToBeRemoved)
                                {
                                    if (itemToBeRemoved.ContainerId == assetContainerViewModel.ContainerId)
                                    {
                                        item._children.Remove(itemToBeRemoved);
                                    }
                                }
                                if (expandedNodes.Contains(assetContainerViewModel.ContainerId))
                                {
                                    assetContainerViewModel._isExpanded = true;
                                }

                                if (assetContainerViewModel.ContainerId == SelectedItem)
                                {
                                    assetContainerViewModel.IsSelected = true;
                                }

                                // When the matched parent is the ungrouped node (null parent id),
                                // the new node goes into this node's own children, flattened as in
                                // PopulateChildren. The return only leaves the lambda.
                                if (item.ParentContainerId == null)
                                {
                                    itemsToBeRemoved = new ObservableCollection<AssetContainerViewModel>(_children);
                                    foreach (var itemToBeRemoved in itemsToBeRemoved)
                                    {
                                        if (itemToBeRemoved.ContainerId == assetContainerViewModel.ContainerId)
                                        {
                                            this._children.Remove(itemToBeRemoved);
                                        }
                                    }
                                    this._children.Add(assetContainerViewModel);
                                    return;
                                }
                                item._children.Add(assetContainerViewModel);
                            }));
                        }
                        else
                        {
                            await item.AddChildren(item.Children, container, dataStatus);
                        }
                    }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed insert leaves the tree as far as it
                // got.
                ZenmeRexLogger.Logger.LogException("Exception in AddChildren", ex);
            }
        }


        public void AddChild(AssetContainerViewModel newChild)
        {
            // Appends the node as given; unlike AddChildren it removes no duplicates and does not
            // marshal to the UI thread.
            _children.Add(newChild);
        }

        public void ModifiyName(string name)
        {
            Name = name;
            RaisePropertyChanged("Name");
        }

        public void ModifiyDataStatus(LocalDataStatus dataStatus)
        {
            // DataStatus has a private setter with no notification, so this method is the way to
            // change it and update bindings.
            DataStatus = dataStatus;
            RaisePropertyChanged("DataStatus");
        }

        public void CleanUp()
        {
            // Clearing the expanded list affects every node because it is static, and it leaves
            // the list null.
            _children.Clear();
            ClearExpandedNodes();
        }

        public void ClearSelectedItem()
        {
            // Clears the shared selection id, so a later refresh reselects nothing.
            SelectedItem = null;
        }

        public static void ClearExpandedNodes()
        {
            if (expandedNodes != null)
            {
                expandedNodes.Clear();
            }
            // Setting the list to null is tolerated by IsExpanded and AddItemsToExpandedNodes.
            // CheckifItemsPresentInExpandedNodes and the refresh paths call Contains directly, so
            // the list must be recreated before they run.
            expandedNodes = null;
        }
        public static bool CheckifItemsPresentInExpandedNodes(string id)
        {
            // There is no null check; this needs the list to exist.
            if (expandedNodes.Contains(id))
            {
                return true;
            }
            return false;
        }
        public const string UNGROUPED_ASSETS = "Ungrouped Assets";

        /// <summary>
        /// The list is created if null. AddRange does not skip ids already present, unlike the
        /// IsExpanded setter.
        /// </summary>
        public static void AddItemsToExpandedNodes(List<string> items)
        {
            if (expandedNodes == null)
            {
                expandedNodes = new List<string>();
            }
            expandedNodes.AddRange(items);
        }

        public static void CreateExapndedNodeList()
        {
            // Existing entries are kept; a new empty list is created only when the list is null.
            if (expandedNodes == null)
            {
                expandedNodes = new List<string>();
            }
        }

    }
}
