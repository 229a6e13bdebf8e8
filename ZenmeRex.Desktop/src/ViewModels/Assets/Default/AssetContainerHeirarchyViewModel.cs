using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud;
using ZenmeRex.Desktop.Views.Assets.AssetCrud.AssetContainerCrud;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Utils;
using static ZenmeRex.Utils.ClientCommunicationChanel;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    /// <summary>
    /// Asset container heirarchy viewmodel class
    /// </summary>
    public class AssetContainerHeirarchyViewModel : AssetContainerHeirarchyBaseViewModel, IAssetConatinerHeirarchyViewModel
    {
        /// <summary>
        /// Represents ungrouped assets container
        /// </summary>
        const string UNGROUPED_ASSETS = "Ungrouped Assets";

        /// <summary>
        /// Event to indicate when selected container gets changed
        /// </summary>
        public event EventHandler<AssetContainerViewModel> OnAssetContainerChanged;

        /// <summary>
        /// Event to indicate when main indow enable property changed
        /// </summary>
        public event EventHandler<bool> OnMainWindowEnablePropertyChanged;

        /// <summary>
        /// Event to indicate confirmation event
        /// </summary>
        public event RaiseConfirmationEvent ConfirmationEvent;

        /// <summary>
        /// Event triggered when asset containers will be available
        /// </summary>
        public event EventHandler OnAssetContainerAvailable;

        /// <summary>
        /// Flag to determine whether service need to be read for tree loading or not.
        /// </summary>
        private Boolean _isRefreshRequested = false;

        /// <summary>
        /// Flag to determine whether service is required to be read
        /// </summary>
        bool _isLoadFromServiceRequired = true;

        /// <summary>
        /// Selected container
        /// </summary>
        private AssetContainerViewModel _selectedContainer;

        /// <summary>
        /// Node operation Id
        /// </summary>
        string _nodeOperationId;

        /// <summary>
        /// Current node
        /// </summary>
        AssetContainerViewModel _currentNode;

        /// <summary>
        /// Ungrouped container Id
        /// </summary>
        string _ungroupedContainerId;

        /// <summary>
        /// Allow add group
        /// </summary>
        bool _allowAddGroup;

        /// <summary>
        /// Creating asset container timer instance
        /// </summary>
        System.Timers.Timer _assetContainerTimer;

        /// <summary>
        /// Timer flag that resets if asset container available
        /// </summary>
        bool _timerFlag = false;

        /// <summary>
        /// Indication of in progress status of refresth
        /// </summary>
        bool _isAddAllowed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetContainerHeirarchyViewModel"/> class.
        /// </summary>
        /// <param name="isAssignAsset">Flag for checking whether the loaded from Assets to Test Point</param>
        /// <param name="asyncUtilsSingleton">Async utils singleton instance</param>
        public AssetContainerHeirarchyViewModel(bool isAssignAsset, IAsyncUtilsSingleton asyncUtilsSingleton) : base(isAssignAsset, asyncUtilsSingleton)
        {
            // The tree binds this command to its selection change, so every user pick goes through
            // OnSelectedContainerChanged and may start a service request.
            SetSelectedItemCommand = new RelayCommand(OnSelectedContainerChanged);

            // Subscribed for the life of the view model; only PerformCleanUp(false) removes this
            // handler, so skipping that call keeps this instance alive through the channel.
            ClientCommunicationChanelInstance.ServerResponseEvent += ClientCommunicationChanelInstance_ServerResponseEvent;

            AddAssetGroupCommand = new RelayCommand(OnAssetGroupClicked);

            RenameCommand = new RelayCommand(OnAssetContainerRename);

            AddSubgroupCommand = new RelayCommand(OnAddSubgroupClicked);

            DeleteAssetContainerCommand = new RelayCommand(OnDeleteAssetContainerCliked);

            MoveAssetContainerCommand = new RelayCommand(OnMoveAssetContainerClick);

            //Get ungrouped container Id to use in add new asset group
            _ungroupedContainerId = _assetService.GetunGroupedContainerId(_authProvider.CurrentUser.OrganizationId);

            // In assign mode the tree is for picking a container only, so adding groups is turned
            // off.
            AllowAddGroup = isAssignAsset ? false : true;

            if (Items != null && Items.Any())
            {
                SelectedContainer = Items[0];
            }

            if (_containerList != null && _containerList.Any())
            {
                IsAddAllowed = true;
            }
            else
            {
                // With no containers loaded yet, a timer polls once a minute until some appear,
                // and then enables adding.
                StartAssetContainersLoadTimer();
            }
        }

        /// <summary>
        /// Search asset container by container name and select it
        /// </summary>
        /// <param name="assetContainer">Asset Container</param>
        /// <param name="assetContainerId">asset container id</param>
        private void SearchForChildren(AssetContainerViewModel assetContainer, string assetContainerId)
        {
            // Contains, not equality, so an id that holds the searched id as a substring also
            // matches; the first match found ends this branch but the caller still walks the
            // sibling branches.
            if (assetContainer.ContainerId.Contains(assetContainerId))
            {
                SelectedContainer = assetContainer;
                return;
            }
            assetContainer.Children.ToList().ForEach(_childFamily =>
            {
                SearchForChildren(_childFamily, assetContainerId);
            });
        }

        /// <summary>
        /// Client communication channel instane server response event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event arguments</param>
        private void ClientCommunicationChanelInstance_ServerResponseEvent(object sender, EventArgs e)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("Recieved response from server");
                IClientServiceChanel clientServiceChanel = _assetService?.ReadClientServiceChanelValue(_orgId);

                // A null channel value is handled like a finished tree or container load, so the
                // UI is always re-enabled when no operation type can be read.
                if (clientServiceChanel == null
                || (clientServiceChanel.OperationType == AssetOperationType.ContainerTreeLoader.ToString()
                 || clientServiceChanel.OperationType == AssetOperationType.Containers.ToString()))
                {
                    if (SelectedContainer != null)
                    {
                        OnAssetContainerChanged?.Invoke(this, SelectedContainer);
                    }
                    // Re-enables the main window that OnSelectedContainerChanged disabled before
                    // it opened the server connection.
                    OnMainWindowEnablePropertyChanged?.Invoke(this, true);

                    if (_isRefreshRequested)
                    {
                        _isRefreshRequested = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in ClientCommunicationChanelInstance_ServerResponseEvent:", ex);
            }
        }

        /// <summary>
        /// invoked when selected container property is changed
        /// </summary>
        /// <param name="obj">Parameter as object</param>
        private void OnSelectedContainerChanged(object obj)
        {
            if (obj == null)
            {
                return;
            }

            // Reset availability check flag
            IsAvailableInDb = false;
            // Set selected manually using getter and setter
            SelectedContainer = obj as AssetContainerViewModel;

            if (SelectedContainer == null)
            {
                return;
            }

            // Notify the main view model that the container tree node has been changed
            OnAssetContainerChanged?.Invoke(this, SelectedContainer);

            // A Refresh call with isLoadFromServiceRequired false skips the service for exactly
            // one selection; the flag is set back to true here so later selections load again.
            if (_isLoadFromServiceRequired)
            {
                // Check whether operation is in progress for selected container
                var _isOperationInProgress = _assetService.GetDataStatusIdForContainer(SelectedContainer.ContainerId, _orgId);

                // Containers still marked NewRecord or NeedsUpdate already have an operation
                // pending, so no second request is sent for them.
                if (_isRefreshRequested && (_isOperationInProgress != LocalDataStatus.New && _isOperationInProgress != LocalDataStatus.Modified))
                {
                    // Send information to server to reload selected container
                    OnMainWindowEnablePropertyChanged?.Invoke(this, false);

                    // Load data for main screen
                    _assetService.UpdateClientServiceChanel(_orgId, SelectedContainer.ContainerId, AssetOperationType.Containers.ToString(), (int)LocalDataStatus.Modified);

                    var status = ClientCommunicationChanelInstance.OpenServerConnection();
                    // If the connection cannot be opened, no server response will come to
                    // re-enable the window, so it is re-enabled here.
                    if (!status)
                    {
                        OnMainWindowEnablePropertyChanged?.Invoke(this, true);
                    }
                }
                else if (_isOperationInProgress != LocalDataStatus.New && _isOperationInProgress != LocalDataStatus.Modified)
                {
                    // Check whether is planning to fetch the data from serivce
                    if (!IsAvailableInDb)
                    {
                        OnMainWindowEnablePropertyChanged?.Invoke(this, false);

                        // Request client service to load data for main screen
                        _assetService.UpdateClientServiceChanel(_orgId, SelectedContainer.ContainerId, AssetOperationType.ContainerTreeLoader.ToString(), (int)LocalDataStatus.Modified);

                        var status = ClientCommunicationChanelInstance.OpenServerConnection();
                        if (!status)
                        {
                            OnMainWindowEnablePropertyChanged?.Invoke(this, true);
                        }
                    }
                    else
                    {
                        // Already available data in DB
                        _assetService.UpdateClientServiceChanel(_orgId, SelectedContainer.ContainerId, AssetOperationType.ContainerTreeLoader.ToString(), 0);
                        // Status 0 is sent because the data is already local; the connection is
                        // still opened so that the server response event fires and the selection
                        // is passed on.
                        ClientCommunicationChanelInstance.OpenServerConnection();
                    }
                }
            }
            else
            {
                _isLoadFromServiceRequired = true;
            }
        }

        /// <summary>
        /// Get current selected node Id
        /// </summary>
        /// <param name="collection">Collection</param>
        /// <returns>Asset containder view model</returns>
        private AssetContainerViewModel GetCurrentNodeViewModel(ObservableCollection<AssetContainerViewModel> collection)
        {
            // Recursive walk that sets _currentNode on an id match; the nested call's return value
            // is ignored because the match is kept in the field. Callers must first reset
            // _currentNode to null, or a result from an earlier search can come back.
            foreach (var _viewModel in collection)
            {
                if (_viewModel.ContainerId == _nodeOperationId)
                {
                    _currentNode = _viewModel;
                }
                else
                {
                    GetCurrentNodeViewModel(_viewModel.Children);
                }
            }
            return _currentNode;
        }

        /// <summary>
        /// Rename asset container
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private void OnAssetContainerRename(object obj)
        {
            _currentNode = null;
            _nodeOperationId = string.Empty;
            Boolean _isDeleteAllowed = false;
            var viewModel = obj as AssetContainerViewModel;

            // Throws if the node has no parent. Children of the ungrouped container are top-level
            // groups, and these are passed to the dialog as not deletable.
            if (viewModel.Parent.Name == UNGROUPED_ASSETS)
            {
                _isDeleteAllowed = false;
            }
            else
            {
                _isDeleteAllowed = true;
            }

            _uiVisualizerService.Register(typeof(AssetContainerRenameViewModel), typeof(AssetContainerAddRenameView));

            var _renameVM = new AssetContainerRenameViewModel(viewModel.Name, viewModel.ContainerId,_isDeleteAllowed);
            _renameVM.ConfirmationEvent += Vm_ConfirmationEvent;

            _nodeOperationId = viewModel.ContainerId;

            _uiVisualizerService.ShowDialog(_renameVM);

            // Registration is undone after the modal dialog closes so that the next Register of
            // the same view model type starts fresh.
            _uiVisualizerService.Unregister(typeof(AssetContainerRenameViewModel).FullName);

            if (_renameVM.IsSavePerformed)
            {
                viewModel.Name = _renameVM.NewName;
                // The collection is replaced, not sorted in place, so the tree rebinds and shows
                // siblings in name order after the rename.
                viewModel.Parent.Children = new ObservableCollection<AssetContainerViewModel>(viewModel.Parent.Children.OrderBy(x => x.Name));
            }
        }

        /// <summary>
        /// Add new asset group view model
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private void OnAssetGroupClicked(object obj)
        {
            _currentNode = null;
            _nodeOperationId = string.Empty;
            _uiVisualizerService.Register(typeof(AssetContainerAddGroupViewModel), typeof(AssetContainerAddRenameView));

            // The id may have been empty at construction, before the containers were synced, so it
            // is read again here.
            if (string.IsNullOrEmpty(_ungroupedContainerId))
            {
                _ungroupedContainerId = _assetService.GetunGroupedContainerId(_authProvider.CurrentUser.OrganizationId);
            }

            var _groupVM = new AssetContainerAddGroupViewModel(LanguageLookup.GetString("UNGROUPED_ASSETS"), _ungroupedContainerId);

            _groupVM.ConfirmationEvent += Vm_ConfirmationEvent;

            _nodeOperationId = _ungroupedContainerId;

            _uiVisualizerService.ShowDialog(_groupVM);

            _uiVisualizerService.Unregister(typeof(AssetContainerAddGroupViewModel).FullName);

            if (_groupVM.IsSavePerformed)
            {
                // New top-level groups are stored under the ungrouped container's id and use that
                // container as their parent view model.
                var ungroupedAssets = Items.FirstOrDefault(x => x.Name == UNGROUPED_ASSETS);
                var vm = new AssetContainerViewModel(_groupVM.NewName, _groupVM.NewNodeId, _ungroupedContainerId, LocalDataStatus.New, _groupVM.NewName, ungroupedAssets);
                MakePreviuoslySelectedNodeUnselected(Items);
                vm.IsSelected = true;
                Items.Add(vm);
                // The list is sorted by name and then the ungrouped container is moved to index 0,
                // so it always stays first. If no ungrouped container exists, null is inserted at
                // index 0.
                Items = new ObservableCollection<AssetContainerViewModel>(Items.OrderBy(x => x.Name));

                var ungroupedContainer = Items.FirstOrDefault(x => x.Name == UNGROUPED_ASSETS);
                Items.RemoveAll(x => x.Name == UNGROUPED_ASSETS);
                Items.Insert(0, ungroupedContainer);
            }
        }

        /// <summary>
        /// Add new subgroup to existing node view model
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private void OnAddSubgroupClicked(object obj)
        {
            _currentNode = null;
            _nodeOperationId = string.Empty;
            var viewModel = obj as AssetContainerViewModel;

            _uiVisualizerService.Register(typeof(AssetContainerAddSubgroupViewModel), typeof(AssetContainerAddRenameView));

            var _subgroupVM = new AssetContainerAddSubgroupViewModel(viewModel.Name, viewModel.ContainerId);

            _subgroupVM.ConfirmationEvent += Vm_ConfirmationEvent;

            _nodeOperationId = viewModel.ContainerId;

            _uiVisualizerService.ShowDialog(_subgroupVM);

            _uiVisualizerService.Unregister(typeof(AssetContainerAddSubgroupViewModel).FullName);

            if (_subgroupVM.IsSavePerformed)
            {
                var currentnode = viewModel;
                var vm = new AssetContainerViewModel(_subgroupVM.NewName, _subgroupVM.NewNodeId, viewModel.ContainerId, LocalDataStatus.New, _subgroupVM.NewName, currentnode);

                vm.IsSelected = true;
                // The child is added before sorting so the new node is part of the reordered
                // collection; expanding the parent makes the new child visible.
                currentnode.Children.Add(vm);

                currentnode.Children = new ObservableCollection<AssetContainerViewModel>(currentnode.Children.OrderBy(x => x.Name));

                currentnode.IsExpanded = true;
            }
        }

        /// <summary>
        /// Sets nodes expanded and selected
        /// </summary>
        /// <param name="collection">Asset container collection</param>
        private void MakeNodesExpandedAndSelected(ObservableCollection<AssetContainerViewModel> collection)
        {
            foreach (var viewModel in collection)
            {
                if (AssetContainerViewModel.CheckifItemsPresentInExpandedNodes(viewModel.ContainerId))
                {
                    viewModel.IsExpanded = true;
                }

                // AssetContainerViewModel.SelectedItem and the expanded-node list are static, so
                // this state is shared by all tree instances.
                if (viewModel.ContainerId == AssetContainerViewModel.SelectedItem)
                {
                    viewModel.IsSelected = true;
                }

                MakeNodesExpandedAndSelected(viewModel.Children);
            }
        }

        /// <summary>
        /// Make nodes no selected
        /// </summary>
        /// <param name="collection">Asset container collection</param>
        private void MakePreviuoslySelectedNodeUnselected(ObservableCollection<AssetContainerViewModel> collection)
        {
            foreach (var viewModel in collection)
            {
                // This has to run before SelectedItem is changed, because it finds the old node by
                // the id stored there.
                if (viewModel.ContainerId == AssetContainerViewModel.SelectedItem)
                {
                    viewModel.IsSelected = false;
                }

                MakePreviuoslySelectedNodeUnselected(viewModel.Children);
            }
        }

        /// <summary>
        /// Delete asset container view model
        /// </summary>
        /// <param name="obj">Command parameter</param>
        private void OnDeleteAssetContainerCliked(object obj)
        {
            _currentNode = null;
            _nodeOperationId = string.Empty;
            Boolean _isDeleteAllowed = false;

            var viewModel = obj as AssetContainerViewModel;
            _nodeOperationId = viewModel.ContainerId;

            _uiVisualizerService.Register(typeof(AssetContainerCrudDeleteControlViewModel), typeof(AssetContainerCrudDeleteView));

            if (viewModel.Parent.Name == UNGROUPED_ASSETS)
            {
                _isDeleteAllowed = false;
            }
            else
            {
                _isDeleteAllowed = true;
            }

            var _deleteVM = new AssetContainerCrudDeleteControlViewModel(viewModel.Name, viewModel.ContainerId, _isDeleteAllowed);

            _deleteVM.ConfirmationEvent += Vm_ConfirmationEvent; ;

            _uiVisualizerService.ShowDialog(_deleteVM);

            _uiVisualizerService.Unregister(typeof(AssetContainerCrudDeleteControlViewModel).FullName);

            if (_deleteVM.IsSavePerformed)
            {
                // A node whose parent is the ungrouped container is removed from the top-level
                // Items, because top-level groups sit in Items and not in that container's
                // Children.
                if (_isDeleteAllowed)
                {
                    viewModel.Parent.Children.RemoveAll(x => x.ContainerId == viewModel.ContainerId);
                }
                else
                {
                    Items.RemoveAll(x => x.ContainerId == viewModel.ContainerId);
                }
            }
        }

        /// <summary>
        /// Fire when move asset container clicked
        /// </summary>
        /// <param name="obj">Parameter as object</param>
        private void OnMoveAssetContainerClick(object obj)
        {
            try
            {
                _currentNode = null;
                _nodeOperationId = string.Empty;
                var viewModel = obj as AssetContainerViewModel;

                _uiVisualizerService.Register(typeof(AssetContainerCrudMoveControlViewModel), typeof(AssetContainerCrudMoveView));

                var _moveVM = new AssetContainerCrudMoveControlViewModel(viewModel.Name, viewModel.ContainerId);

                _moveVM.ConfirmationEvent += Vm_ConfirmationEvent;
                _uiVisualizerService.ShowDialog(_moveVM);
                _uiVisualizerService.Unregister(typeof(AssetContainerCrudMoveControlViewModel).FullName);

                if (_moveVM.IsSavePerformed)
                {
                    var parent = viewModel.Parent;
                    // Top-level groups, whose parent is the ungrouped container, are held in
                    // Items, so they are removed from there and not from the parent's Children.
                    if (parent.Name != UNGROUPED_ASSETS)
                    {
                        parent.Children.RemoveAll(x => x.ContainerId == viewModel.ContainerId);
                    }
                    else
                    {
                        Items.RemoveAll(x => x.ContainerId == viewModel.ContainerId);
                    }

                    _nodeOperationId = _moveVM.NewNodeId;
                    // The destination node is found by id across the whole tree; if it is not
                    // found, the moved node is already out of its old place and is left detached.
                    var currentViewModel = GetCurrentNodeViewModel(Items);
                    if (currentViewModel != null && currentViewModel.Children != null)
                    {
                        currentViewModel.Children.Add(viewModel);
                        viewModel.Parent = currentViewModel;
                    }
                }

                // Runs even when the move was cancelled, so the moved node ends up selected and
                // its ancestors expanded either way.
                ClearAndUpdateExapndedSelectedNodes(viewModel.ContainerId);
                MakeNodesExpandedAndSelected(Items);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in OnMoveAssetContainerClick", ex);
            }
        }

        /// <summary>
        /// Vm_ConfirmationEvent method implmentation
        /// </summary>
        /// <param name="confirmationText">String parameter</param>
        private void Vm_ConfirmationEvent(string confirmationText)
        {
            ConfirmationEvent?.Invoke(confirmationText);
        }

        /// <summary>
        /// Srart assetcontainerload time if no containers are available
        /// </summary>
        private void StartAssetContainersLoadTimer()
        {
            _assetContainerTimer = new System.Timers.Timer();
            _assetContainerTimer.Elapsed += new ElapsedEventHandler(AssetContainerTimer_Elapsed);
            // Interval in milliseconds: 60000 ms is one minute.
            _assetContainerTimer.Interval = 60000;
            _assetContainerTimer.Enabled = true;
            _assetContainerTimer.Start();
        }

        /// <summary>
        /// Checks whether asset containers are available once every minute
        /// </summary>
        /// <param name="sender">object as sender</param>
        /// <param name="e">Elapsed event args</param>
        private void AssetContainerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on pool threads, so this flag skips a tick that
            // starts while the previous one is still loading.
            if (_timerFlag)
            {
                return;
            }
            _timerFlag = true;
            if (Items.Count == 0)
            {
                LoadAssetContainers(PAGE_SIZE, true);
                if (Items.Count > 0)
                {
                    // OnAssetContainerAvailable handlers and the IsAddAllowed binding touch UI
                    // state, so they run on the dispatcher thread. Invoke throws if no handler is
                    // attached.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                      {
                          OnAssetContainerAvailable.Invoke(this, null);
                          IsAddAllowed = true;
                      }));
                    _assetContainerTimer.Elapsed -= new ElapsedEventHandler(AssetContainerTimer_Elapsed);
                    _assetContainerTimer.Stop();
                }
            }
            else
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    OnAssetContainerAvailable.Invoke(this, null);
                    IsAddAllowed = true;
                }));
                _assetContainerTimer.Elapsed -= new ElapsedEventHandler(AssetContainerTimer_Elapsed);
                _assetContainerTimer.Stop();
            }

            _timerFlag = false;
        }

        /// <summary>
        /// Gets or sets selected container property
        /// </summary>
        public AssetContainerViewModel SelectedContainer
        {
            get { return _selectedContainer; }
            set
            {
                _selectedContainer = value;
                this.RaisePropertyChanged(nameof(SelectedContainer));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is avaialble in data base
        /// </summary>
        public bool IsAvailableInDb { get; set; }

        /// <summary>
        /// Allow add group property
        /// </summary>
        public bool AllowAddGroup
        {
            get { return _allowAddGroup; }
            private set
            {
                _allowAddGroup = value;
                this.RaisePropertyChanged(nameof(AllowAddGroup));
            }
        }

        /// <summary>
        /// By default data is not in progress during launching this control
        /// Use this flag to decide expand collapse, enable disable control
        /// </summary>
        public bool IsAddAllowed
        {
            get { return _isAddAllowed; }
            set
            {
                _isAddAllowed = value;
                this.RaisePropertyChanged(nameof(IsAddAllowed));
            }
        }

        /// <summary>
        /// Add asset group command
        /// </summary>
        public System.Windows.Input.ICommand AddAssetGroupCommand { get; set; }

        /// <summary>
        /// Rename command
        /// </summary>
        public System.Windows.Input.ICommand RenameCommand { get; set; }

        /// <summary>
        /// Add subgroup command
        /// </summary>
        public System.Windows.Input.ICommand AddSubgroupCommand { get; set; }

        /// <summary>
        /// Delete asset container command
        /// </summary>
        public System.Windows.Input.ICommand DeleteAssetContainerCommand { get; set; }

        /// <summary>
        /// Move asset container command
        /// </summary>
        public System.Windows.Input.ICommand MoveAssetContainerCommand { get; set; }

        /// <summary>
        /// Performs cleanup operation
        /// </summary>
        /// <param name="onRefresh">refresh settings flag</param>
        public void PerformCleanUp(bool onRefresh)
        {
            try
            {
                if (!onRefresh)
                {
                    // A refresh keeps the channel subscription and the running task; only a full
                    // cleanup releases them.
                    ClientCommunicationChanelInstance.ServerResponseEvent -= ClientCommunicationChanelInstance_ServerResponseEvent;

                    @ClientCommunicationChanelInstance.CancelTask();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AssetContainerHeirarchyViewModel:OnDispose:", ex);
            }
            finally
            {
                if (!onRefresh)
                {
                    assetContainer?.CleanUp();
                    assetContainer = null;
                }

                // Cleared on every call, including refresh, so LoadAssetContainers starts again
                // from an empty list and page zero.
                _items?.Clear();
                _containerList?.Clear();
                _containerList = null;
                _previousPageSize = 0;
            }
        }

        /// <summary>
        /// Performs refresh operation for the controls and view model
        /// </summary>
        /// <param name="newNodeId">Id of the node for which refresh is done</param>
        /// <param name="isLoadFromServiceRequired">Flag to determine whether service is required to be read or not before refresh</param>
        public void Refresh(string newNodeId, bool isLoadFromServiceRequired)
        {
            // The new node's selection and expansion are stored before the reload, so the rebuilt
            // tree can restore them.
            if (!string.IsNullOrEmpty(newNodeId))
            {
                ClearAndUpdateExapndedSelectedNodes(newNodeId);
            }

            // Control the flag
            _isLoadFromServiceRequired = isLoadFromServiceRequired;

            // Set flag to prevent unwanted service calls
            _isRefreshRequested = true;

            PerformCleanUp(true);
            //Now reloaded
            LoadAssetContainers(PAGE_SIZE, true);
        }

        /// <summary>
        /// Clear previous expanded nodes and sets passed node as selected and expanded
        /// </summary>
        /// <param name="newNodeId">New node Id</param>
        private void ClearAndUpdateExapndedSelectedNodes(string newNodeId)
        {
            AssetContainerViewModel.SelectedItem = newNodeId;
            AssetContainerViewModel.ClearExpandedNodes();
            AssetContainerViewModel.AddItemsToExpandedNodes(_assetService.GetAllParentIds(newNodeId));
        }

        /// <summary>
        /// Load initial assets
        /// </summary>
        public void LoadInitialAssets()
        {
            // Runs only for an empty list that is not null; a null list after a full cleanup does
            // not reload.
            if (_containerList?.Count == 0) //Happens when enlist is disabled
            {
                LoadAssetContainers(PAGE_SIZE, false);
            }
        }

        /// <summary>
        /// Set selected container based on Id of it
        /// </summary>
        /// <param name="assetContainerId">Internal Id of the asset container to be selected</param>
        public void SetSelectedContainerById(string assetContainerId)
        {
            (from _parentfamily in Items.ToList()
             select _parentfamily).ToList().ForEach(assetContainer =>
             {
                 // The return only leaves this lambda, so later top-level containers are still
                 // searched and a later match replaces the selection.
                 if (assetContainer.ContainerId.Contains(assetContainerId))
                 {
                     SelectedContainer = assetContainer;
                     return;
                 }
                 SearchForChildren(assetContainer, assetContainerId);
             });

            // Throws if no container matched and nothing was selected before.
            SelectedContainer.IsSelected = true;
            // Unselect previous selected node
            MakePreviuoslySelectedNodeUnselected(Items);
            // Runs after the old node is unselected, because that step finds the old node through
            // the previous SelectedItem.
            ClearAndUpdateExapndedSelectedNodes(SelectedContainer.ContainerId);
            MakeNodesExpandedAndSelected(Items);
        }
    }
}
