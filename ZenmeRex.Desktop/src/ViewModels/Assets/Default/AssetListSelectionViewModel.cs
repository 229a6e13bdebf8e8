/*
 * Tracks which assets and test points are chosen for an inspection round, per asset container,
 * while the list shows one container at a time. Choices are kept in
 * _inspectionRoundSelectedAssetContainers: one entry per container id, holding (asset or test
 * point id, root asset id) pairs and the container's total count. _selectedAssetOrder keeps
 * distinct root asset ids in the order they were chosen. Static events from the row view models
 * report user clicks; isSelectionOnLoad mutes them whenever this class sets rows itself. Switching
 * containers or fetching more rows reapplies the stored choices, and
 * PrepareSelectedAssetsAndTestpoints turns them into IRAssetContainer groups.
 */
namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    using ZenmeRex.DAL.Factory;
    using ZenmeRex.DAL.Interface.Assets;
    using ZenmeRex.ModelEntities.Assets;
    using ZenmeRex.ModelEntities.InspectionRounds;
    using ZenmeRex.ModelEntities.InspectionRounds.Default;
    using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Catel.Collections;
    using Catel.IoC;

    public class AssetListSelectionViewModel : BaseAssetListViewModel, IAssetListSelectionViewModel
    {
        #region private properties
        /// <summary>
        /// Backs IsAllAssetSelected. It only changes through SetSelectAllAsset, because the public
        /// setter does not assign it.
        /// </summary>
        private bool _isAllAssetSelected;
        private string _assetContainerId;
        private IAssetDataAccessLayer _assetDAL;
        private IList<string> _expandedAsset;
        private IList<IInspectionRoundSelectedAssetContainer> _inspectionRoundSelectedAssetContainers;
        /// <summary>
        /// While true, the static selection handlers return at once, so rows this class marks
        /// itself don't add or remove pairs.
        /// </summary>
        private bool isSelectionOnLoad;
        /// <summary>
        /// Sum of stored pairs across all containers, not just the one shown.
        /// </summary>
        private int _totalAssetsAndTestpointsSelected;
        /// <summary>
        /// The constructor does not create this list. It must be assigned through
        /// SelectedAssetOrder before any click handler or group check runs.
        /// </summary>
        private List<string> _selectedAssetOrder;
        #endregion

        #region select all checkbox

        /// <summary>
        /// Applies the checkbox state to the visible rows, including test points already loaded,
        /// with the handlers muted. The container's pairs were already rebuilt by
        /// CreateOrUpdateSelectedItemsOnGroupCheck, so no per-row pairs are added here.
        /// </summary>
        private void UpdateAssetsAndExpandTestpointOnGroupCheck(bool value)
        {
            isSelectionOnLoad = true;
            AssetList.ForEach(x =>
              {
                  x.IsSelected = value;
                  if (x.AssetTestPoints.Any())
                  {
                      UpdateTestpointStatus(x.AssetTestPoints, value);
                  }
              });

            if (value == true)
            {
                LoadAndExpandTestpoints(value);
            }

            UpdateTotalAssetsAndTestpointsSelectedCount();
            isSelectionOnLoad = false;
            // Called last because the IsAllAssetSelected setter never stores the value itself.
            SetSelectAllAsset(value);
        }

        /// <summary>
        /// Updates the shown container's entry from the service's full asset/root list, not only
        /// the loaded rows. With no entry yet, one is created with every pair. With an entry and
        /// the box checked, the pairs are replaced by the full list. With the box unchecked, the
        /// pairs are cleared and the container's root ids leave the order list.
        /// </summary>
        private void CreateOrUpdateSelectedItemsOnGroupCheck(bool value)
        {
            var selectedAssetContainer = _inspectionRoundSelectedAssetContainers.FirstOrDefault(x => x.AssetContainerId.Equals(_assetContainerId));
            int totalCount = 0;
            if (selectedAssetContainer == null)
            {
                var assetAndRootIdList = _assetService.RetrieveAssetIdAndRootIdListForContainer(_assetContainerId);

                selectedAssetContainer = new InspectionRoundSelectedAssetContainer
                {
                    AssetContainerId = _assetContainerId,
                    AssetOrTestpointCount = assetAndRootIdList.Count
                };

                selectedAssetContainer.SelectedAssetsOrTestpoints = new List<KeyValuePair<string, string>>();
                selectedAssetContainer.SelectedAssetsOrTestpoints.AddRange(assetAndRootIdList);

                _inspectionRoundSelectedAssetContainers.Add(selectedAssetContainer);
                totalCount = assetAndRootIdList.Count;
                // Except also removes duplicates, so only roots not yet in the order list are
                // appended. Example: values [A, A, B] with order [B] appends only A.
                var remainingAssets = assetAndRootIdList.Values.Distinct().Except(_selectedAssetOrder);
                if (remainingAssets.Any())
                {
                    _selectedAssetOrder.AddRange(remainingAssets);
                }
            }
            else if (value == true)
            {
                selectedAssetContainer.SelectedAssetsOrTestpoints.Clear();
                var assetAndRootIdList = _assetService.RetrieveAssetIdAndRootIdListForContainer(_assetContainerId);
                totalCount = assetAndRootIdList.Count;
                selectedAssetContainer.SelectedAssetsOrTestpoints.AddRange(assetAndRootIdList);
                selectedAssetContainer.AssetOrTestpointCount = totalCount;

                var remainingAssets = assetAndRootIdList.Values.Distinct().Except(_selectedAssetOrder);
                if (remainingAssets.Any())
                {
                    _selectedAssetOrder.AddRange(remainingAssets);
                }
            }
            else
            {
                selectedAssetContainer.SelectedAssetsOrTestpoints.Clear();
                var assetAndRootIdList = _assetService.RetrieveAssetIdAndRootIdListForContainer(_assetContainerId);
                assetAndRootIdList.Values.Distinct().ForEach(item =>
                {
                    if (!string.IsNullOrEmpty(_selectedAssetOrder.FirstOrDefault(x => x.Equals(item))))
                    {
                        _selectedAssetOrder.Remove(item);
                    }
                });
            }
        }

        #endregion

        /// <summary>
        /// Runs ShowTestPoints on assets that report more than one asset or test point but have no
        /// test points loaded yet, then expands every row in parallel.
        /// </summary>
        private void LoadAndExpandTestpoints(bool value)
        {
            AssetList.Where(x => x.TotalAssetAndTestPoints > 1 && !x.AssetTestPoints.Any()).ForEach(asset =>
            {
                asset.ShowTestPoints.Execute(value);
            });

            _ = Parallel.ForEach(AssetList, x =>
            {
                x.IsExpanded = value;
            });
        }

        /// <summary>
        /// Recurses through the whole test point tree and sets both IsSelected and IsChecked to the
        /// same value.
        /// </summary>
        private void UpdateTestpointStatus(ObservableCollection<AssetTestPointSelectionViewModel> assetTestPoints, bool selectValue)
        {
            foreach (var item in assetTestPoints)
            {
                item.IsSelected = selectValue;
                item.IsChecked = selectValue;
                if (item.Children.Any())
                {
                    UpdateTestpointStatus(item.Children, selectValue);
                }
            }
        }

        /// <summary>
        /// All is given a lambda that adds each entry's pair count and always returns true. Every
        /// entry is visited, and the branch runs even with no entries. Example: entries with 3 and
        /// 2 pairs give 5. NotifyParent gets whether anything is selected as its sender and null as
        /// its args.
        /// </summary>
        private void UpdateTotalAssetsAndTestpointsSelectedCount()
        {
            _totalAssetsAndTestpointsSelected = 0;
            if (_inspectionRoundSelectedAssetContainers.All(x =>
             {
                 _totalAssetsAndTestpointsSelected += x.SelectedAssetsOrTestpoints.Count;
                 return true;
             }))
            {
                RaisePropertyChanged(nameof(TotalAssetsAndTestPointsSelected));
                NotifyParent?.Invoke(_totalAssetsAndTestpointsSelected > 0, null);
            }
        }


        #region update assets on page load

        /// <summary>
        /// Marks the visible assets whose id is a stored key, after refreshing the entry's total
        /// from the service. The checkbox is checked only when the number of keys equals that
        /// total. Example: 10 of 10 checks it; 9 of 10 unchecks it.
        /// </summary>
        private void UpdateSelectedAssetsOnLoad()
        {
            isSelectionOnLoad = true;
            var selectedAssetContainer = _inspectionRoundSelectedAssetContainers.FirstOrDefault(x => x.AssetContainerId.Equals(_assetContainerId));
            if (selectedAssetContainer != null)
            {
                var assetAndRootIdList = _assetService.RetrieveAssetIdAndRootIdListForContainer(_assetContainerId);
                selectedAssetContainer.AssetOrTestpointCount = assetAndRootIdList.Count;
                var selectedItems = selectedAssetContainer.SelectedAssetsOrTestpoints.Select(x => x.Key).ToList();
                foreach (var asset in AssetList)
                {
                    if (selectedItems.FirstOrDefault(c => c.Equals(asset.AssetId)) != null)
                    {
                        asset.IsSelected = true;
                    }
                }
                if (selectedItems.Count == selectedAssetContainer.AssetOrTestpointCount)
                {
                    SetSelectAllAsset(true);
                }
                else
                {
                    SetSelectAllAsset(false);
                }
                if (_isAllAssetSelected)
                {
                    LoadAndExpandTestpoints(_isAllAssetSelected);
                }
            }
            else
            {
                SetSelectAllAsset(false);
            }
            UpdateTotalAssetsAndTestpointsSelectedCount();
            isSelectionOnLoad = false;
        }

        #endregion


        /// <summary>
        /// Rows added by the base fetch get the stored choices with handlers muted. The flag is set
        /// again here because UpdateSelectedAssetsOnLoad clears it.
        /// </summary>
        protected override void OnFetchMoreExecute(object obj)
        {
            isSelectionOnLoad = true;
            base.OnFetchMoreExecute(obj);
            UpdateSelectedAssetsOnLoad();
            isSelectionOnLoad = false;
        }

        #region add assets on clicking checkbox

        /// <summary>
        /// For a whole asset, its own id is stored as both the key and the root.
        /// </summary>
        private void AssetViewModel_OnAssetSelectionChanged(object sender, EventArgs e)
        {
            if (isSelectionOnLoad)
            {
                return;
            }

            var asset = sender as AssetViewModel;
            var assetId = asset.AssetId;
            UpdateSelectedAssetOrTestpointList(assetId, assetId, asset.IsSelected);
            AddOrRemoveSelectedAssetOrder(asset.IsSelected, assetId);
        }


        /// <summary>
        /// Adding skips ids already in the list. A root is removed only if no container still has a
        /// pair with that root. This runs after the pair list is updated, so the pair just removed
        /// is not counted. Example: with (T1, A) and (T2, A) stored, unchecking T1 keeps A.
        /// </summary>
        private void AddOrRemoveSelectedAssetOrder(bool isSelected, string assetId)
        {
            if (isSelected)
            {
                if (!_selectedAssetOrder.Contains(assetId))
                {
                    _selectedAssetOrder.Add(assetId);
                }
            }
            else
            {
                var assetShared = false;
                foreach (var item in _inspectionRoundSelectedAssetContainers)
                {
                    if (item.SelectedAssetsOrTestpoints.Exists(c => c.Value.Equals(assetId)))
                    {
                        assetShared = true;
                        break;
                    }
                }
                if (!assetShared)
                {
                    _selectedAssetOrder.Remove(assetId);
                }
            }
        }


        #endregion

        #region add testpoint on loading assets

        /// <summary>
        /// When an asset's test points finish loading, those already stored as keys are marked,
        /// with the handlers muted.
        /// </summary>
        private void AssetViewModel_OnTestPointsAdded(object sender, EventArgs e)
        {
            var asset = sender as AssetViewModel;
            isSelectionOnLoad = true;
            var selectedAssetContainer = _inspectionRoundSelectedAssetContainers.FirstOrDefault(x => x.AssetContainerId.Equals(_assetContainerId));
            if (selectedAssetContainer != null)
            {
                var selectedItems = selectedAssetContainer.SelectedAssetsOrTestpoints.Select(x => x.Key).ToList();
                UpdateTestpointStatus(asset.AssetTestPoints, selectedItems);
            }
            isSelectionOnLoad = false;
        }

        /// <summary>
        /// Only marks matching test points; it never clears ones that don't match.
        /// </summary>
        private void UpdateTestpointStatus(ObservableCollection<AssetTestPointSelectionViewModel> assetTestPoints, IList<string> selectedIds)
        {
            foreach (var item in assetTestPoints)
            {
                if (selectedIds.FirstOrDefault(c => c.Equals(item.AssetId)) != null)
                {
                    item.IsSelected = true;
                    item.IsChecked = true;
                }
                if (item.Children.Any())
                {
                    UpdateTestpointStatus(item.Children, selectedIds);
                }
            }
        }


        /// <summary>
        /// A test point is stored under its own id, with its root asset's id as the value.
        /// </summary>
        private void AssetTestPointViewModel_OnAssetTestPointSelectionChanged(string testPointId, string rootAssetId, bool isChecked)
        {
            if (isSelectionOnLoad)
            {
                return;
            }
            UpdateSelectedAssetOrTestpointList(testPointId, rootAssetId, isChecked);
            AddOrRemoveSelectedAssetOrder(isChecked, rootAssetId);
        }
        /// <summary>
        /// A missing entry is created with its total taken from GetAssetIdListForContainer and this
        /// single pair. Otherwise a pair is added, or the first pair with this key is removed. The
        /// checkbox and the total count are then recomputed from the entry.
        /// </summary>
        private void UpdateSelectedAssetOrTestpointList(string assetOrTestpointId, string rootId, bool isSelected)
        {
            var selectedAssetContainer = _inspectionRoundSelectedAssetContainers.FirstOrDefault(x => x.AssetContainerId.Equals(_assetContainerId));
            if (selectedAssetContainer == null)
            {
                selectedAssetContainer = new InspectionRoundSelectedAssetContainer
                {
                    AssetContainerId = _assetContainerId,
                    AssetOrTestpointCount = _assetService.GetAssetIdListForContainer(_assetContainerId).Count
                };

                selectedAssetContainer.SelectedAssetsOrTestpoints = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>(assetOrTestpointId, rootId)
                };

                _inspectionRoundSelectedAssetContainers.Add(selectedAssetContainer);
            }
            else
            {
                if (isSelected)
                {
                    selectedAssetContainer.SelectedAssetsOrTestpoints.Add(new KeyValuePair<string, string>(assetOrTestpointId, rootId));
                }
                else
                {
                    var removableItem = selectedAssetContainer.SelectedAssetsOrTestpoints.Find(x => x.Key.Equals(assetOrTestpointId));
                    selectedAssetContainer.SelectedAssetsOrTestpoints.Remove(removableItem);
                }
            }
            // Example: a total of 4 with 4 stored pairs checks the select-all box; 3 pairs
            // unchecks it.
            if (selectedAssetContainer.AssetOrTestpointCount == selectedAssetContainer.SelectedAssetsOrTestpoints.Count)
            {
                SetSelectAllAsset(true);
            }
            else
            {
                SetSelectAllAsset(false);
            }
            if (_isAllAssetSelected)
            {
                LoadAndExpandTestpoints(_isAllAssetSelected);
            }
            UpdateTotalAssetsAndTestpointsSelectedCount();
        }

        #endregion
        /// <summary>
        /// Raises the change only when the value actually flips.
        /// </summary>
        private void SetSelectAllAsset(bool value)
        {
            if (_isAllAssetSelected != value)
            {
                _isAllAssetSelected = value;
                RaisePropertyChanged(nameof(IsAllAssetSelected));
            }
        }


        /// <summary>
        /// The events are static, so unsubscribing here stops this instance from being held and
        /// from reacting after disposal.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            AssetViewModel.OnAssetSelectionChanged -= AssetViewModel_OnAssetSelectionChanged;
            AssetViewModel.OnTestPointsAdded -= AssetViewModel_OnTestPointsAdded;
            AssetTestPointSelectionViewModel.OnAssetTestPointSelectionChanged -= AssetTestPointViewModel_OnAssetTestPointSelectionChanged;
            base.OnDispose(disposing);
        }

        /// <summary>
        /// Subscribes to static events, so this instance hears selection changes from every row
        /// view model.
        /// </summary>
        public AssetListSelectionViewModel(IFrameworkViewModel<IAsset, AssetViewModel> frameworkViewModel) : base(frameworkViewModel)
        {
            _inspectionRoundSelectedAssetContainers = new List<IInspectionRoundSelectedAssetContainer>();
            AssetViewModel.OnAssetSelectionChanged += AssetViewModel_OnAssetSelectionChanged;
            AssetViewModel.OnTestPointsAdded += AssetViewModel_OnTestPointsAdded;
            AssetTestPointSelectionViewModel.OnAssetTestPointSelectionChanged += AssetTestPointViewModel_OnAssetTestPointSelectionChanged;
            this.SelectedAssetGroups = new List<IIRAssetContainer>();
            var factory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _assetDAL = factory.GetDataAccessLayer<IAssetDataAccessLayer>();
            _expandedAsset = new List<string>();
        }
        public IList<IIRAssetContainer> SelectedAssetGroups { get; set; }

        public int TotalAssetsAndTestPointsSelected { get => _totalAssetsAndTestpointsSelected; set => _totalAssetsAndTestpointsSelected = value; }
        public event EventHandler NotifyParent;
        /// <summary>
        /// The setter stores the pairs first, so the recount in
        /// UpdateAssetsAndExpandTestpointOnGroupCheck sees them. That method then updates the rows
        /// and, at the end, the field.
        /// </summary>
        public bool IsAllAssetSelected
        {
            get
            {
                return _isAllAssetSelected;
            }
            set
            {
                CreateOrUpdateSelectedItemsOnGroupCheck(value);
                UpdateAssetsAndExpandTestpointOnGroupCheck(value);
            }
        }

        public IList<IInspectionRoundSelectedAssetContainer> InspectionRoundSelectedAssetContainers { get => _inspectionRoundSelectedAssetContainers; set => _inspectionRoundSelectedAssetContainers = value; }

        public List<string> SelectedAssetOrder { get => _selectedAssetOrder; set => _selectedAssetOrder = value; }

        /// <summary>
        /// Clears SelectedAssetGroups first, then builds one group per container and one IRAsset
        /// per distinct root. An IRAsset is flagged when the root itself is a key, and other keys
        /// with that root become test points. Example: (A,A), (T1,A), (T2,B) gives A flagged with
        /// T1, and B unflagged with T2.
        /// </summary>
        public void PrepareSelectedAssetsAndTestpoints()
        {
            SelectedAssetGroups.Clear();
            foreach (var assetContainer in _inspectionRoundSelectedAssetContainers)
            {
                var selectedAssetIdList = assetContainer.SelectedAssetsOrTestpoints.Select(x => x.Key).ToList();
                var distinctIds = assetContainer.SelectedAssetsOrTestpoints.Select(x => x.Value).Distinct();
                var irAssetContainer = new IRAssetContainer(assetContainer.AssetContainerId, assetContainer.AssetOrTestpointCount);
                foreach (var rootAssetId in distinctIds)
                {
                    var irAsset = new IRAsset(rootAssetId, selectedAssetIdList.Exists(x => x.Equals(rootAssetId)));
                    foreach (var asset in assetContainer.SelectedAssetsOrTestpoints)
                    {
                        if (asset.Value.Equals(rootAssetId) && !asset.Key.Equals(rootAssetId))
                        {
                            irAsset.SelectedTestPoints.Add(new IRTestPoint(asset.Key, "", true, null));
                        }
                    }
                    irAssetContainer.SelectedAssets.Add(irAsset);
                }
                SelectedAssetGroups.Add(irAssetContainer);
            }
        }
        /// <summary>
        /// The container id is set before the base load, so every handler and reapply afterward
        /// works on this container's entry.
        /// </summary>
        public override bool UpdateAssetListByContainer(string assetContainerId)
        {
            isSelectionOnLoad = true;
            this._assetContainerId = assetContainerId;
            var retVal = base.UpdateAssetListByContainer(this._assetContainerId);

            UpdateSelectedAssetsOnLoad();
            isSelectionOnLoad = false;
            return retVal;
        }
    }
}
