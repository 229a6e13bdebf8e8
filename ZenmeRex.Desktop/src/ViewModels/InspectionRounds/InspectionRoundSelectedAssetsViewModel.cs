/*
 * Shows the ordered list of assets chosen for an inspection round as a paged, virtualized
 * collection that loads more items as the user scrolls. A factory, given the page size, the page
 * limit and the ordered id list, supplies a framework view model. That view model owns the loaded
 * collection and a next and a previous collection. Each load calls RetriveData on it, then copies
 * every new item's test points from the matching asset model and reads back the first and last
 * page flags. Drag-and-drop moves and deletions edit the id list and the loaded collection in
 * place. Test point edits go to whichever collection holds the asset and to the asset model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class InspectionRoundSelectedAssetsViewModel : ZenmeRexViewModelBase, IInspectionRoundSelectedAssetsViewModel
    {
        #region Private Class Members

        readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Passed to the factory as the number of pages the framework may keep loaded.
        /// </summary>
        private const int _maxPagesToMaintainInMemory = 6;
        /// <summary>
        /// Ordered asset ids. Their order is the display order, and both moving and deleting assets
        /// edit this list in place. The same list instance is handed to the factory.
        /// </summary>
        private List<string> _selectedAssetIds;
        /// <summary>
        /// Asset models, looked up by Id to find each displayed item's test points. The edit-page
        /// constructor does not set it and fills _assetData instead.
        /// </summary>
        private IList<IIRAsset> _selectedAssets;
        private ISelectedDataFrameworkViewModelFactory<IInspectionRoundSelectedAssetModel, IInspectionRoundSelectedAssetViewModel>
            _selectedDataFrameworkFactory;
        private ISelectedDataFrameworkViewModel _selectedDataFrameworkViewModel;

        private bool _firstPage = true;
        /// <summary>
        /// Defaults to 30, and only the injected-factory constructor overrides it. The load methods
        /// use it to decide which items of the loaded collection are new, so it has to match the
        /// page size the framework pages by.
        /// </summary>
        private int _pageSize = 30;

        /// <summary>
        /// The framework's VirtualizationCollection, taken in InitializeData. The view reads it
        /// through SelectedAssetsViewModelData.
        /// </summary>
        protected ObservableCollection<ISelectedDataFrameworkBaseItemViewModel> _selectedAssetsViewModelData;
        private bool _lastPage; // If the scroll position is at the end of the list elements

        /// <summary>
        /// Holds values from .25 to .75, set after each page load by the two offset methods.
        /// </summary>
        private double _verticalOffset;

        private ICommand _loadCommand; // used to fetch next and previous virtualization objects
        private ICommand _moveCommand;

        private InspectionRoundSelectedAssetViewModel _selectedItem;
        #endregion

        #region Protected Class Members

        protected IList<IEditIRAsset> _assetData; // only assets to be displayed for edit asset page
        private bool _allowDrop;

        #endregion

        #region Private Methods
        /// <summary>
        /// updating the page vertical offset so scroll always remains middle
        /// </summary>
        private void UpdateVerticalOffsetOnScrollup()
        {
            // Picks the offset from the number of loaded items after an earlier page was fetched.
            // With a page size of 30: 30 items give .30, 60 give .50, 90 give .40 and 120 give
            // .30. Any other count, such as 150, gives .25.
            var count = _selectedAssetsViewModelData.Count;
            if (count == _pageSize)
            {
                VerticalOffset = .30;
            }
            else
            {
                if (count == (_pageSize * 2))
                {
                    VerticalOffset = .50;
                }
                else
                {
                    if (count == (_pageSize * 3))
                    {
                        VerticalOffset = 0.40;
                    }
                    else
                    {
                        if (count == (_pageSize * 4))
                        {
                            VerticalOffset = 0.30;
                        }
                        else
                        {
                            VerticalOffset = .25;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// updating the page vertical offset so scroll always remains middle
        /// </summary>
        private void UpdateVerticalOffsetOnScrolldown()
        {
            // Does the same after a later page was fetched, with offsets that grow as more is
            // loaded. With a page size of 30: 30 items give .30, 60 give .50, 90 give .60 and 120
            // give .70. Any other count gives .75.
            var count = _selectedAssetsViewModelData.Count;
            if (count == _pageSize)
            {
                VerticalOffset = .30;
            }
            else
            {
                if (count == (_pageSize * 2))
                {
                    VerticalOffset = .50;
                }
                else
                {
                    if (count == (_pageSize * 3))
                    {
                        VerticalOffset = 0.60;
                    }
                    else
                    {
                        if (count == (_pageSize * 4))
                        {
                            VerticalOffset = 0.70;
                        }
                        else
                        {
                            VerticalOffset = .75;
                        }

                    }

                }

            }

        }
        private void OnLoadMore(object obj)
        {
            // The command parameter must be the string "DOWN" or "UP". A non-string or any other
            // value leaves the data unchanged.
            string selectedScrollDirection = obj as string;

            if (selectedScrollDirection == "DOWN")
            {
                LoadNextDataSet();
            }
            else
            {
                if (selectedScrollDirection == "UP")
                {
                    LoadPreviousDataSet();
                }
            }
        }

        private void LoadNextDataSet()
        {
            // Switches the wait cursor on for the fetch, and the last line switches it off again.
            _asyncUtilsSingleton.HandleMouseWait(true);
            _selectedDataFrameworkViewModel.RetriveData(DataSelection.Next);
            // Holds the number of loaded items, not pages. The last _pageSize items are treated as
            // the newly fetched page. For example, with 90 items and a page size of 30, items 60
            // to 89 get their test points.
            var pagesCount = _selectedAssetsViewModelData.Count;

            for (var i = (pagesCount - _pageSize); i < pagesCount; i++)
            {
                UpdateInitialDataTestPointAvailability(_selectedAssetsViewModelData[i]);
            }

            IsFirstPage = _selectedDataFrameworkViewModel.IsFirstPage;
            IsLastPage = _selectedDataFrameworkViewModel.IsLastPage;
            UpdateVerticalOffsetOnScrolldown();
            _asyncUtilsSingleton.HandleMouseWait(false);
        }

        private void LoadPreviousDataSet()
        {
            _asyncUtilsSingleton.HandleMouseWait(true);
            _selectedDataFrameworkViewModel.RetriveData(DataSelection.Previous);

            // Treats the first _pageSize items as the newly fetched earlier page.
            for (var i = 0; i < _pageSize; i++)
            {
                UpdateInitialDataTestPointAvailability(_selectedAssetsViewModelData[i]);
            }
            IsFirstPage = _selectedDataFrameworkViewModel.IsFirstPage;
            IsLastPage = _selectedDataFrameworkViewModel.IsLastPage;
            UpdateVerticalOffsetOnScrollup();
            _asyncUtilsSingleton.HandleMouseWait(false);
        }

        /// <summary>
        /// Moves an asset to a new position in the list
        /// </summary>
        /// <param name="obj"></param>
        private void OnMoveCommandExecute(object obj)
        {
            // The edit-page constructor sets AllowDrop to false, so moves are ignored there.
            if (!AllowDrop)
            {
                //Just return, no moving, if drop is not allowed.
                return;
            }

            // The parameter must be a KeyValuePair<int, int> holding the old and new positions in
            // the loaded collection. Any other type makes this cast throw.
            var moveInfo = (KeyValuePair<int, int>)obj;
            var selectedAssetIdsCount = _selectedAssetIds.Count();
            var oldIndex = moveInfo.Key;
            var newIndex = moveInfo.Value;
            // Both positions are checked against the size of the whole id list, not against the
            // loaded collection.
            if (oldIndex >= 0 && oldIndex < selectedAssetIdsCount && newIndex < selectedAssetIdsCount)
            {
                var movedAsset = _selectedAssetsViewModelData[oldIndex];
                // The indexes are places in the loaded window, which starts further down the id
                // list once earlier pages have been dropped from it.
                var windowStart = _selectedAssetIds.IndexOf(_selectedAssetsViewModelData[0].SelectedItemId);
                // Turns a window position into an id-list position. For example, if the first
                // loaded item is id 30 in the list, oldIndex 5 maps to id 35.
                var movedAssetId = _selectedAssetIds[windowStart + oldIndex];
                // When moving down, the copy is inserted at newIndex + 1 before the old entry is
                // removed, so the later removal shifts it back onto newIndex. For example, old 2
                // and new 5: insert at 6, remove at 2, and the item ends at 5.
                if (oldIndex < newIndex)
                {
                    //Move right resp. down
                    _selectedAssetsViewModelData.Insert(newIndex + 1, movedAsset);
                    _selectedAssetsViewModelData.RemoveAt(oldIndex);

                    _selectedAssetIds.Insert(windowStart + newIndex + 1, movedAssetId);
                    _selectedAssetIds.RemoveAt(windowStart + oldIndex);
                }
                else
                {
                    //Move left resp. up
                    var newIndexPlus = oldIndex + 1;
                    // When moving up, inserting at newIndex pushes the original one place right,
                    // so it is removed at oldIndex + 1. For example, old 5 and new 2: insert at 2,
                    // and the original, now at 6, is removed.
                    if (_selectedAssetsViewModelData.Count + 1 > newIndexPlus)
                    {
                        _selectedAssetsViewModelData.Insert(newIndex, movedAsset);
                        _selectedAssetsViewModelData.RemoveAt(newIndexPlus);

                        _selectedAssetIds.Insert(windowStart + newIndex, movedAssetId);
                        _selectedAssetIds.RemoveAt(windowStart + newIndexPlus);
                    }
                }
            }
        }
        private void InitializeData()
        {
            // The factory, _selectedAssets and _selectedAssetIds must already be set. This takes
            // the framework, builds both commands and then fetches the current page into the
            // collection it exposes.
            _selectedDataFrameworkViewModel = _selectedDataFrameworkFactory.SelectedDataFrameworkViewModel;
            _loadCommand = new RelayCommand(OnLoadMore);
            _moveCommand = new RelayCommand(OnMoveCommandExecute);
            _selectedAssetsViewModelData = _selectedDataFrameworkViewModel.VirtualizationCollection;
            _selectedDataFrameworkViewModel.RetriveData(DataSelection.Current);

            foreach (var viewModel in _selectedAssetsViewModelData)
            {
                // Gives every item of the first page its test points.
                UpdateInitialDataTestPointAvailability(viewModel);
            }

            IsFirstPage = _selectedDataFrameworkViewModel.IsFirstPage;
            IsLastPage = _selectedDataFrameworkViewModel.IsLastPage;
        }
        protected virtual void UpdateInitialDataTestPointAvailability(
            ISelectedDataFrameworkBaseItemViewModel selectedDataFrameworkBaseItemViewModel)
        {
            // Finds the asset model whose Id matches the item. If that model has test points, the
            // item is marked as having them and is given that same list. Items with no test points
            // are left as they are.
            var assetData = _selectedAssets.FirstOrDefault(x => x.Id.Equals(
                selectedDataFrameworkBaseItemViewModel.SelectedItemId));
            if (assetData.SelectedTestPoints.Any())
            {
                (selectedDataFrameworkBaseItemViewModel as IInspectionRoundSelectedAssetViewModel).IsTestPointAvailable = true;
                (selectedDataFrameworkBaseItemViewModel as IInspectionRoundSelectedAssetViewModel).TestPoints =
                    assetData.SelectedTestPoints;
            }
        }

        /// <summary>
        /// Searches the nested test points depth-first and renames the first one whose Id matches.
        /// It returns true as soon as one is found, and false if none matches anywhere in the tree.
        /// </summary>
        private bool UpdateTestPointModel(IList<IIRTestPoint> assetTestPoints, string testPointId, string testPointName)
        {
            foreach (var irTestPoint in assetTestPoints)
            {
                if (irTestPoint.Id.Equals(testPointId))
                {
                    irTestPoint.Name = testPointName;
                    return true;
                }
                if (irTestPoint.SelectedTestPoints.Count > 0 &&
                    UpdateTestPointModel(irTestPoint.SelectedTestPoints, testPointId, testPointName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same depth-first search but removes the match from the list that holds it. The
        /// immediate return keeps the foreach from going on over a list it has just changed.
        /// </summary>
        private bool DeleteTestPointModel(IList<IIRTestPoint> assetTestPoints, string testPointId)
        {
            foreach (var irTestPoint in assetTestPoints)
            {
                if (irTestPoint.Id.Equals(testPointId))
                {
                    assetTestPoints.Remove(irTestPoint);
                    return true;
                }

                if (irTestPoint.SelectedTestPoints.Count > 0 &&
                    DeleteTestPointModel(irTestPoint.SelectedTestPoints, testPointId))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Builds its own factory with a page size of 30 and a limit of 6 pages, then allows
        /// drag-and-drop.
        /// </summary>
        public InspectionRoundSelectedAssetsViewModel(IEnumerable<IIRAsset> selectedAssets, List<string> selectedAssetOrder, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _selectedAssets = selectedAssets.ToList();
            _selectedAssetIds = selectedAssetOrder;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _selectedDataFrameworkFactory = 
                new SelectedDataFrameworkViewModelFactory<IInspectionRoundSelectedAssetModel, IInspectionRoundSelectedAssetViewModel>(
                _pageSize, _maxPagesToMaintainInMemory, _selectedAssetIds);

            InitializeData();
            AllowDrop = true;
        }

        /// <summary>
        /// Uses the injected factory and page size. AllowDrop is not set here, so it stays at its
        /// default of false.
        /// </summary>
        public InspectionRoundSelectedAssetsViewModel(IEnumerable<IIRAsset> selectedAssets, List<string> selectedAssetOrder, IAsyncUtilsSingleton asyncUtilsSingleton,
            ISelectedDataFrameworkViewModelFactory<IInspectionRoundSelectedAssetModel, IInspectionRoundSelectedAssetViewModel>
                selectedDataFrameworkFactory, int pageSize)
        {
            _pageSize = pageSize;
            _selectedAssets = selectedAssets.ToList();
            _selectedAssetIds = selectedAssetOrder;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _selectedDataFrameworkFactory = selectedDataFrameworkFactory;

            InitializeData();
        }

        // to display data in edit asset page
        public InspectionRoundSelectedAssetsViewModel(IList<IEditIRAsset> assetData, List<string> selectedAssetOrder, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            // Used for the edit asset page. It does not set _selectedAssets, and drag-and-drop is
            // switched off.
            _assetData = assetData;
            _selectedAssetIds = selectedAssetOrder;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _selectedDataFrameworkFactory = new SelectedDataFrameworkViewModelFactory<IInspectionRoundSelectedAssetModel, IInspectionRoundSelectedAssetViewModel>(
                _pageSize, _maxPagesToMaintainInMemory, _selectedAssetIds);

            InitializeData();
            AllowDrop = false;
        }
        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Clears IsSelected on the previous item and sets it on the new one, so only the item set
        /// through this property is flagged. No property change is raised.
        /// </summary>
        public InspectionRoundSelectedAssetViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != null)
                {
                    _selectedItem.IsSelected = false;
                }

                _selectedItem = value;

                if (_selectedItem != null)
                {
                    _selectedItem.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Raises VerticalOffset on every set, even when the value is unchanged, so the view
        /// scrolls again after each load.
        /// </summary>
        public double VerticalOffset
        {
            get => _verticalOffset;
            set
            {
                _verticalOffset = value;
                RaisePropertyChanged("VerticalOffset");
            }
        }

        /// <summary>
        /// Command to get the Data
        /// </summary>
        public ICommand LoadCommand => _loadCommand;

        /// <summary>
        /// Command to do Drag and Drop
        /// </summary>
        public ICommand MoveCommand
        {
            get { return _moveCommand; }
        }

        public ObservableCollection<ISelectedDataFrameworkBaseItemViewModel> SelectedAssetsViewModelData => _selectedAssetsViewModelData;
        /// <summary>
        /// whether the last dataset has been reached
        /// </summary>
        public bool IsLastPage
        {
            get => _lastPage;
            set
            {
                _lastPage = value;
                RaisePropertyChanged("IsLastPage");
            }
        }

        /// <summary>
        /// whether the first dataset has been reached
        /// </summary>
        public bool IsFirstPage
        {
            get => _firstPage;
            set
            {
                _firstPage = value;
                RaisePropertyChanged("IsFirstPage");
            }
        }

        public bool AllowDrop
        {
            get => _allowDrop;
            set
            {
                _allowDrop = value;
                RaisePropertyChanged("AllowDrop");
            }
        }

        /// <summary>
        /// This method updates the changed asset detail
        /// </summary>
        public void UpdateAssetDetails(string assetId, string assetName)
        {
            // Passes the new name to the framework only for assets in the id list. Unknown ids are
            // ignored.
            if (_selectedAssetIds.Any() && _selectedAssetIds.Exists(x => x.Equals(assetId)))
            {
                _selectedDataFrameworkViewModel.UpdateSelectedItemData(assetId, assetName);
            }
        }

        /// <summary>
        /// Removes every id that is in both lists from the order list and from the asset models. It
        /// does nothing when either list is empty or when they share no id.
        /// </summary>
        public void DeleteSelectedAssets(List<string> assetIds)
        {
            if (_selectedAssetIds.Any() && assetIds.Any())
            {
                // Intersect is lazy and yields the distinct ids of assetIds. Each enumeration
                // builds its set from _selectedAssetIds at the start, so removing from that list
                // inside the loop below does not change what the loop yields.
                var commonItems = assetIds.Intersect(_selectedAssetIds);
                if (!commonItems.Any())
                {
                    return;
                }

                foreach (var asset in commonItems)
                {
                    _selectedAssetIds.Remove(asset);
                    var model = _selectedAssets.FirstOrDefault(x => x.Id.Equals(asset));
                    if (model != null)
                    {
                        _selectedAssets.Remove(model);
                    }
                }
                // Refetches the current page so the removed assets leave the loaded collection; the
                // rebuilt items get their measuring points and the page flags are read again.
                _selectedDataFrameworkViewModel.RetriveData(DataSelection.Current);
                foreach (var viewModel in _selectedAssetsViewModelData)
                {
                    UpdateInitialDataTestPointAvailability(viewModel);
                }

                IsFirstPage = _selectedDataFrameworkViewModel.IsFirstPage;
                IsLastPage = _selectedDataFrameworkViewModel.IsLastPage;

            }
        }
        public void UpdateTestPointDetails(string assetId, string testPointId, string testPointName)
        {
            // Ids that are not in the order list are ignored.
            if (!_selectedAssetIds.Any() || !_selectedAssetIds.Exists(x => x.Equals(assetId)))
            {
                return;
            }

            // The loaded collection is searched first. If the asset is found there, the method
            // returns before the asset model below is updated.
            var viewmodel =
                _selectedAssetsViewModelData.FirstOrDefault(x => x.SelectedItemId.Equals(assetId));
            if (viewmodel != null)
            {
                (viewmodel as IInspectionRoundSelectedAssetViewModel).UpdateTestPointDetails(testPointId, testPointName);
                return;
            }

            // Otherwise the next collection is searched, then the previous one. The first
            // collection that holds the asset receives the rename.
            viewmodel = _selectedDataFrameworkViewModel.NextVirtualizationCollection.
                FirstOrDefault(x => x.SelectedItemId.Equals(assetId));
            if (viewmodel != null)
            {
                (viewmodel as IInspectionRoundSelectedAssetViewModel).UpdateTestPointDetails(testPointId, testPointName);
            }
            else
            {
                viewmodel = _selectedDataFrameworkViewModel.PreviousVirtualizationCollection.
                    FirstOrDefault(x => x.SelectedItemId.Equals(assetId));
                if (viewmodel != null)
                {
                    (viewmodel as IInspectionRoundSelectedAssetViewModel).UpdateTestPointDetails(testPointId, testPointName);
                }
            }

            // Renames the test point in the asset model too. The items get this same list from
            // UpdateInitialDataTestPointAvailability when they are loaded.
            var model = _selectedAssets.FirstOrDefault(x => x.Id.Equals(assetId));
            if (model != null)
            {
                UpdateTestPointModel(model.SelectedTestPoints, testPointId, testPointName);
            }
        }

        public void DeleteSelectedTestPoint(string assetId, string testPointId)
        {
            // Ids that are not in the order list are ignored.
            if (!_selectedAssetIds.Any() || !_selectedAssetIds.Exists(x => x.Equals(assetId)))
            {
                return;
            }

            // As with renaming, a match in the loaded collection returns before the asset model is
            // changed.
            var viewmodel =
                _selectedAssetsViewModelData.FirstOrDefault(x => x.SelectedItemId.Equals(assetId));
            if (viewmodel != null)
            {
                (viewmodel as IInspectionRoundSelectedAssetViewModel).DeleteSelectedTestPoint(testPointId);
                return;
            }

            // Otherwise the deletion goes to the next collection, or failing that to the previous
            // one.
            viewmodel = _selectedDataFrameworkViewModel.NextVirtualizationCollection.
                FirstOrDefault(x => x.SelectedItemId.Equals(assetId));
            if (viewmodel != null)
            {
                (viewmodel as IInspectionRoundSelectedAssetViewModel).DeleteSelectedTestPoint(testPointId);
            }
            else
            {
                viewmodel = _selectedDataFrameworkViewModel.PreviousVirtualizationCollection.
                    FirstOrDefault(x => x.SelectedItemId.Equals(assetId));
                if (viewmodel != null)
                {
                    (viewmodel as IInspectionRoundSelectedAssetViewModel).DeleteSelectedTestPoint(testPointId);
                }
            }

            // Removes the test point from the asset model's nested test points as well.
            var model = _selectedAssets.FirstOrDefault(x => x.Id.Equals(assetId));
            if (model != null)
            {
                DeleteTestPointModel(model.SelectedTestPoints, testPointId);
            }
        }

        #endregion

    }
}
