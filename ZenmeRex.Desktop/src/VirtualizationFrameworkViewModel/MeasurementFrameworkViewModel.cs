/*
 * Keeps a bounded, grouped window of measurement view models for a scrolling list and pages it
 * forward and backward against the framework model. RetrieveData stores the query entity and
 * dispatches on the data selection. A new search loads the first page on the calling thread, while
 * next and previous moves consume lists that background tasks prefetched and then start the
 * following prefetch. Items are grouped by day, asset or asset container depending on the sort.
 * When the window exceeds its cap, the far end is trimmed into the opposite prefetch list. The
 * tasks and the caller share both prefetch lists, so the code waits for a list's task before using
 * that list.
 */
namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface;
    using ZenmeRex.Desktop.ViewModels;
    using ZenmeRex.Desktop.ViewModels.Cnx;
    using ZenmeRex.Desktop.ViewModels.Measurement;
    using ZenmeRex.Desktop.ViewModels.Measurement.Default;
    using ZenmeRex.Desktop.ViewModels.Measurement.Interface;
    using ZenmeRex.Logger;

    using ZenmeRex.ModelEntities;
    using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
    using ZenmeRex.ModelEntities.Measurements;
    using ZenmeRex.ModelEntities.VirtualizationFramework;
    using ZenmeRex.ModelEntities.VirtualizationFramework.Default;
    using ZenmeRex.Utils;
    using ZenmeRex.Utils.Interface;

    using global::VirtualizationFramework;
    using global::VirtualizationFramework.Interface;

    public class MeasurementFrameworkViewModel : IMeasurementFrameworkViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Groups currently on screen; each group's Groups list holds its measurement view models,
        /// and the item total across all groups is what the cap is checked against.
        /// </summary>
        private readonly ObservableCollection<ICollectionViewCustomGroup> _virtualizationCollection = new ObservableCollection<ICollectionViewCustomGroup>();
        private readonly IMeasurementFrameworkModel _frameworkModel;
        /// <summary>
        /// Prefetch buffer for the page after the window. It is filled on a background task by
        /// PopulateViewModelData, and it also receives items trimmed from the bottom, inserted at
        /// the front so they stay in display order.
        /// </summary>
        private List<BaseMeasurementViewModel> _nextVirtualizationCollection = new List<BaseMeasurementViewModel>();
        /// <summary>
        /// Prefetch buffer for the page before the window. It is filled on a background task, and
        /// it also receives items trimmed from the top, appended in display order.
        /// </summary>
        private List<BaseMeasurementViewModel> _previousVirtualizationCollection = new List<BaseMeasurementViewModel>();
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Chooses the grouping key; it is only changed in UpdateSearchAndSortType, where a change
        /// forces a new search.
        /// </summary>
        private SortType _sortType;

        private string _searchText = string.Empty;
        /// <summary>
        /// Handle of the latest next-page fetch, which writes the next buffer, so it is waited on
        /// before that buffer is read or changed.
        /// </summary>
        private Task _nextDataSetRetrivalTask;
        private Task _previousDataSetRetrivalTask;
        /// <summary>
        /// Query parameters from the latest RetrieveData call. The background fetches read this
        /// field when they run, so it must be set before any fetch starts.
        /// </summary>
        private IMeasurementReportVirtualizationFrameworkModelEntity _measurementReportVirtualizationFrameworkModelEntity;
        /// <summary>
        /// Both defaults are replaced in the constructor.
        /// </summary>
        private int _pageSize = 30;
        private int _maxPagesToMaintainInMemory = 6;
        private int _maxMeasurementsToBeInMemory ;
        #endregion Fields

        /// <summary>
        /// The cap is pageSize × (maxPagesToMaintainInMemory − 1). With a page size of 30 and 6
        /// pages it is 30 × 5 = 150 items in the window, and a page count of 1 gives a cap of 0.
        /// </summary>
        public MeasurementFrameworkViewModel(IMeasurementFrameworkModel frameworkModel, IAsyncUtilsSingleton asyncUtilsSingleton, int maxPagesToMaintainInMemory)
        {
            _frameworkModel = frameworkModel;
            _pageSize = _frameworkModel.PageSize;
            _maxPagesToMaintainInMemory = maxPagesToMaintainInMemory;
            _maxMeasurementsToBeInMemory = _pageSize * (_maxPagesToMaintainInMemory - 1);
            _asyncUtilsSingleton = asyncUtilsSingleton;
        }

        #region Properties

        public int MaxMeasurementsToBeInMemory
        {
            get
            {
                return _maxMeasurementsToBeInMemory;
            }
        }
        public ObservableCollection<ICollectionViewCustomGroup> VirtualizationCollection
        {
            get
            {
                return _virtualizationCollection;
            }
        }

        /// <summary>
        /// Set by the navigation paths: true once a fetch returns less than a full page, and reset
        /// to false when items are trimmed off that end of the window.
        /// </summary>
        public bool IsLastPage { get; set; }
        public bool IsFirstPage { get; set; }
       

        #endregion Properties

        #region Methods
        /// <summary>
        /// Waits for any running next-page fetch. A non-empty buffer is left as it is, and only an
        /// empty one triggers a new fetch.
        /// </summary>
        public void RunNextDataRetrivalTask()
        {
            CheckForNextSetRetrivalTaskCompletion();
            if(_nextVirtualizationCollection.Count > 0)
            {
                return;
            }
            // Refill new virtualization collection
            PrepareNextDataSet();
        }

        /// <summary>
        /// Stores a new query entity and then runs the selection; a change of sort or search text
        /// turns any selection into a new search.
        /// </summary>
        public void RetrieveData(string userAccountId, DataSelection dataSelection, SortType sortType, string searchText, List<string> measTypes, TemparatureUnit temparatureUnit)
        {
            _measurementReportVirtualizationFrameworkModelEntity = new MeasurementReportVirtualizationFrameworkModelEntity(
                userAccountId, searchText, sortType, measTypes, temparatureUnit);
            RetrieveModelData(dataSelection);
        }

        /// <summary>
        /// Same as the overload above, with a start and end date passed into the query entity.
        /// </summary>
        public void RetrieveData(string userAccountId, DataSelection dataSelection, SortType sortType, string searchText, List<string> measTypes, TemparatureUnit temparatureUnit, string startDate, string endDate)
        {
            _measurementReportVirtualizationFrameworkModelEntity = new MeasurementReportVirtualizationFrameworkModelEntity(
                userAccountId, searchText, sortType, measTypes, temparatureUnit, startDate, endDate);
            RetrieveModelData(dataSelection);
        }
        /// <summary>
        /// Delegates to OnDispose so derived classes can extend the cleanup.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// The pending fetch tasks are waited for and disposed before the view models are cleared;
        /// disposing a task that has not finished throws.
        /// </summary>
        protected virtual void OnDispose()
        {
            if(_nextDataSetRetrivalTask!=null)
            {
                CheckForNextSetRetrivalTaskCompletion();
                _nextDataSetRetrivalTask.Dispose();
            }
            if(_previousDataSetRetrivalTask != null)
            {
                CheckForPreviousSetRetrivalTaskCompletion();
                _previousDataSetRetrivalTask.Dispose();
            }
            // Runs only after both waits, so no fetch is still adding view models to the buffers
            // being disposed.
            ClearCurrentData();
        }

        /// <summary>
        /// Moves the prefetched previous page into the top of the window, trims the bottom if the
        /// cap is exceeded, then starts the next previous-page fetch.
        /// </summary>
        private void PreparePreviousData()
        {
            //Update the current collection
            int previousCollCount = _previousVirtualizationCollection.Count;
            if (previousCollCount > 0)
            {
                // Unmatched items get a new group at index 0, so walking the buffer from its last
                // item keeps the new groups in buffer order at the top.
                _previousVirtualizationCollection.Reverse();
                FillPreviousCollectionViewCustomGroup();
                // With a cap of 150, a full window of 150 plus 30 prepended items gives 180, so 30
                // items are moved out from the bottom.
                if (_virtualizationCollection.SelectMany(g => g.Groups).Count() > _maxMeasurementsToBeInMemory)
                {
                    IsLastPage = false;
                    RemoveLastData();
                }
                NotifyGroupCheckForNewlyAddedGroups();
                PreparePreviousDataSet();
                IsFirstPage = previousCollCount < _pageSize;
            }
            else
            {
                IsFirstPage = true;
            }
           
        }

        /// <summary>
        /// Mirror of FillCollectionViewCustomGroup for the top of the window. Matched items join
        /// their group through InsertItemToGroup, and unmatched items get a new group inserted at
        /// index 0 instead of appended.
        /// </summary>
        private void FillPreviousCollectionViewCustomGroup()
        {
            foreach (BaseMeasurementViewModel measurementModel in _previousVirtualizationCollection)
            {
                // Selection survives paging: items whose detail id is in the shared selection set
                // come back selected.
                if (SelectedMeasurements.Instance.ContainsKey(measurementModel.MeasurementDetailId))
                {
                    measurementModel.IsSelected = true;
                }

                ICollectionViewCustomGroup group = null;

                foreach (ICollectionViewCustomGroup virtualizationGrp in VirtualizationCollection)
                {
                    // Every sort other than the asset and asset-group sorts groups by day. The group key is
                    // compared as a formatted date string, so it has to match how the group builds
                    // its GroupBy.
                    if (_sortType != SortType.Asset && _sortType != SortType.AssetGroup)
                    {
                        if (!virtualizationGrp.GroupBy.Equals(measurementModel.GroupingDate.ToString("MMMM dd, yyyy")))
                        {
                            continue;
                        }
                        group = virtualizationGrp;
                        break;
                    }
                    else
                    {
                        if (_sortType == SortType.Asset)
                        {
                            // A null asset id never matches, so in the asset sort each such item
                            // ends up in a new group of its own.
                            if (measurementModel.MeasurementAssetId == null || 
                                !virtualizationGrp.GroupBy.Equals(measurementModel.MeasurementAssetId))
                            {
                                continue;
                            }
                            group = virtualizationGrp;
                            break;
                        }
                        // The asset-group sort groups by container id, and an item with a
                        // null container id never joins an existing group.
                        if (measurementModel.MeasAssetContainerId != null && 
                            virtualizationGrp.GroupBy.Equals(measurementModel.MeasAssetContainerId))
                        {
                            group = virtualizationGrp;
                            break;
                        }

                    }

                }

                if (group != null)
                {
                    group.InsertItemToGroup(measurementModel);
                }
                else
                {
                    if (_sortType != SortType.Asset && _sortType != SortType.AssetGroup)
                    {
                        group = new CollectionViewCustomGroup(measurementModel.GroupingDate);
                        group.InsertItemToGroup(measurementModel);
                    }
                    else if (_sortType == SortType.Asset)
                    {
                        group = new CollectionViewCustomGroup(measurementModel.MeasurementAssetId, measurementModel.MeasurementAssetDescription);
                        group.AddItemToGroup(measurementModel);
                    }
                    else
                    {
                        group = new CollectionViewCustomGroup(measurementModel.MeasAssetContainerId, measurementModel.MeasAssetContainerDescription);
                        group.AddItemToGroup(measurementModel);
                    }

                    // Prepending puts earlier groups above the groups already shown.
                    VirtualizationCollection.Insert(0, group);
                }

            }
        }

        /// <summary>
        /// The wait comes first because RemoveDataAtTheBottom writes to the next buffer, which a
        /// running fetch also writes.
        /// </summary>
        private void RemoveLastData()
        {
            CheckForNextSetRetrivalTaskCompletion();
            RemoveDataAtTheBottom();
            RemoveNextVirtualizationCollection();
        }

        /// <summary>
        /// Keeps the first page-size items, where the trimmed items were inserted, and disposes the
        /// rest from the end. For example, 60 items with a page size of 30 disposes indices 59 down
        /// to 30.
        /// </summary>
        private void RemoveNextVirtualizationCollection()
        {
            int nextCollCount = _nextVirtualizationCollection.Count;
            if (nextCollCount > _pageSize)
            {
                for (int i = nextCollCount - 1; i >= _pageSize; i--)
                {
                    _nextVirtualizationCollection[i]?.Dispose();
                    _nextVirtualizationCollection.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Moves the excess over the cap, walking groups and items from the end. With 180 items and
        /// a cap of 150, the last 30 items move into the next buffer.
        /// </summary>
        private void RemoveDataAtTheBottom()
        {
            int _MaxMeasurementsToBeInMemory = _maxMeasurementsToBeInMemory;

            int totalMeasurementsInMemory = _virtualizationCollection.SelectMany(g => g.Groups).Count() - _MaxMeasurementsToBeInMemory;
            int totalNumberOfPages = _virtualizationCollection.Count;

            if (totalMeasurementsInMemory > 0)
            {
                for (int i = totalNumberOfPages - 1; i >= 0; i--)
                {
                    for (int j = _virtualizationCollection[i].Groups.Count - 1; j >= 0; j--)
                    {
                        BaseMeasurementViewModel measurementBaseData = _virtualizationCollection[i].Groups[j];
                        // Inserting at index 0 while walking backwards leaves the moved items in
                        // their display order, ahead of anything already buffered.
                        _nextVirtualizationCollection.Insert(0, measurementBaseData);
                        _virtualizationCollection[i].RemoveItemFromGroup(measurementBaseData);
                        _virtualizationCollection[i].Groups.RemoveAt(j);
                        totalMeasurementsInMemory--;
                        if (totalMeasurementsInMemory == 0)
                        {
                            break;
                        }
                    }

                    if (totalMeasurementsInMemory == 0)
                    {
                        break;
                    }
                }

                // Groups emptied by the move are dropped after both loops, so the indices used
                // inside the loops stay valid.
                RemoveEmptyGroups();
            }

        }

        /// <summary>
        /// Clears the buffer on the calling thread, then fetches the previous page on a background
        /// task. The buffer is refilled only when the model returns at least one item.
        /// </summary>
        private void PreparePreviousDataSet()
        {
            _previousVirtualizationCollection.Clear();
            _previousDataSetRetrivalTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                List<IMeasurementBaseData> modelData = _frameworkModel.RetrieveData(
                    _measurementReportVirtualizationFrameworkModelEntity, DataSelection.Previous) as List<IMeasurementBaseData>;
                if(modelData.Any())
                {
                    PopulatePreviousViewModelData(modelData);
                }
                
            });
        }

        /// <summary>
        /// Maps each record to the view model for its measurement type; records of any other type
        /// add nothing to the buffer.
        /// </summary>
        private void PopulatePreviousViewModelData(List<IMeasurementBaseData> modelData)
        {
            foreach (IMeasurementBaseData measurementBaseData in modelData)
            {
                if (measurementBaseData.MeasurementType == MeasurementTypeVariants.Electrical)
                {
                    MeasurementViewModel vm = new MeasurementViewModel(measurementBaseData as IMeasurementRequiredOnly);
                    _previousVirtualizationCollection.Add(vm);
                }
                else if (measurementBaseData.MeasurementType == MeasurementTypeVariants.Cnx)
                {
                    CnxMeasurementViewModel vm = new CnxMeasurementViewModel(measurementBaseData as IEeVeeMeasurementRequiredOnly);
                    _previousVirtualizationCollection.Add(vm);
                }
                else if(measurementBaseData.MeasurementType == MeasurementTypeVariants.Acoustic)
                {
                    AcousticMeasurementViewModel vm = new AcousticMeasurementViewModel(measurementBaseData as IAcousticMeasurementTileData);
                    _previousVirtualizationCollection.Add(vm);
                }
            }
        }

        /// <summary>
        /// Appends the prefetched next page to the window, trims the top if the cap is exceeded,
        /// and starts the following fetch. The count is read before PrepareNextDataSet clears the
        /// buffer, and it sets IsLastPage: 30 items with a page size of 30 leave it false, and 29
        /// set it true.
        /// </summary>
        private void PrepareNextData()
        {

            int nextCollCount = _nextVirtualizationCollection.Count;
            if (nextCollCount > 0)
            {
                FillCollectionViewCustomGroup();

                if (_virtualizationCollection.SelectMany(g => g.Groups).Count() > _maxMeasurementsToBeInMemory)
                {
                    IsFirstPage = false;
                    RemovePreviousData();
                }

                NotifyGroupCheckForNewlyAddedGroups();

                PrepareNextDataSet();

                IsLastPage = nextCollCount < _pageSize;
            }
            else
            {    
                IsLastPage = true;
            }

        }

        /// <summary>
        /// The wait comes first because RemoveDataAtTheTop appends to the previous buffer, which a
        /// running fetch also writes.
        /// </summary>
        private void RemovePreviousData()
        {
            CheckForPreviousSetRetrivalTaskCompletion();
            RemoveDataAtTheTop();
            RemovePreviousVirtualizationCollection();
        }

        /// <summary>
        /// Keeps the last page-size items, which are the ones trimmed nearest the window, and
        /// disposes the others from the front. For example, 45 items with a page size of 30 removes
        /// index 0 fifteen times.
        /// </summary>
        private void RemovePreviousVirtualizationCollection()
        {
            int prevColCount = _previousVirtualizationCollection.Count;
            if (prevColCount > _pageSize)
            {
                for (int i = 0; i < prevColCount - _pageSize; i++)
                {
                    _previousVirtualizationCollection[0]?.Dispose();
                    _previousVirtualizationCollection.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Used by a new search: old view models are disposed, the first page is built through the
        /// next buffer and grouped, and then the next page is prefetched.
        /// </summary>
        private void RetrieveInitialData(IList<IMeasurementBaseData> modelData)
        {
            ClearCurrentData();
            PopulateViewModelData(modelData);
            FillCollectionViewCustomGroup();
            NotifyGroupCheckForNewlyAddedGroups();
            PrepareNextDataSet();
        }

        /// <summary>
        /// Disposes every view model held in the groups and in both buffers, and empties all three
        /// collections.
        /// </summary>
        private void ClearCurrentData()
        {
            if (_virtualizationCollection.Count > 0)
            {
                foreach (ICollectionViewCustomGroup group in _virtualizationCollection)
                {
                    foreach (var groups in group.Groups)
                    {
                        group.RemoveItemFromGroup(groups);
                        groups?.Dispose();
                    }

                    group.Groups.Clear();
                }

                _virtualizationCollection.Clear();
            }


            if (_nextVirtualizationCollection.Count > 0)
            {
                foreach(BaseMeasurementViewModel viewModel in _nextVirtualizationCollection)
                {
                    viewModel?.Dispose();
                }
                _nextVirtualizationCollection.Clear();
                
            }

            if (_previousVirtualizationCollection.Count > 0)
            {
                foreach (BaseMeasurementViewModel viewModel in _previousVirtualizationCollection)
                {
                    viewModel?.Dispose();
                }
                _previousVirtualizationCollection.Clear();
            }
        }

        /// <summary>
        /// Fills the next buffer. On a new search it runs on the calling thread; otherwise it runs
        /// inside the next-page task.
        /// </summary>
        private void PopulateViewModelData(IList<IMeasurementBaseData> modelData)
        {
            foreach (IMeasurementBaseData measurementBaseData in modelData)
            {
                if (measurementBaseData.MeasurementType == MeasurementTypeVariants.Electrical)
                {
                    MeasurementViewModel vm = new MeasurementViewModel(measurementBaseData as IMeasurementRequiredOnly);
                    _nextVirtualizationCollection.Add(vm);
                }
                else if (measurementBaseData.MeasurementType == MeasurementTypeVariants.Cnx)
                {
                    CnxMeasurementViewModel vm = new CnxMeasurementViewModel(measurementBaseData as IEeVeeMeasurementRequiredOnly);
                    _nextVirtualizationCollection.Add(vm);
                }
                else if (measurementBaseData.MeasurementType == MeasurementTypeVariants.Acoustic)
                {
                    AcousticMeasurementViewModel vm = new AcousticMeasurementViewModel(measurementBaseData as IAcousticMeasurementTileData);
                    _nextVirtualizationCollection.Add(vm);
                }         
            }

        }

        /// <summary>
        /// Appends items to the window: each item joins the first group whose key matches, and
        /// otherwise a new group is added at the end.
        /// </summary>
        private void FillCollectionViewCustomGroup()
        {
            foreach (BaseMeasurementViewModel measurementModel in _nextVirtualizationCollection)
            {
                if (SelectedMeasurements.Instance.ContainsKey(measurementModel.MeasurementDetailId))
                {
                    measurementModel.IsSelected = true;
                }

                ICollectionViewCustomGroup group = null;

                foreach (ICollectionViewCustomGroup virtualizationGrp in VirtualizationCollection)
                {
                    if (_sortType != SortType.Asset && _sortType != SortType.AssetGroup)
                    {
                        // DateTime.ToString with a format string uses the current culture, so the
                        // month names in the key follow that culture.
                        if (!virtualizationGrp.GroupBy.Equals(measurementModel.GroupingDate.ToString("MMMM dd, yyyy")))
                        {
                            continue;
                        }
                        group = virtualizationGrp;
                        break;
                    }
                    else
                    {
                        if (_sortType == SortType.Asset)
                        {
                            if (measurementModel.MeasurementAssetId == null ||
                                !virtualizationGrp.GroupBy.Equals(measurementModel.MeasurementAssetId))
                            {
                                continue;
                            }
                            group = virtualizationGrp;
                            break;
                        }

                        if (measurementModel.MeasAssetContainerId != null &&
                            virtualizationGrp.GroupBy.Equals(measurementModel.MeasAssetContainerId))
                        {
                            group = virtualizationGrp;
                            break;
                        }
                    }

                }

                if (group != null)
                {
                    group.AddItemToGroup(measurementModel);
                }
                else
                {
                    if (_sortType != SortType.Asset && _sortType != SortType.AssetGroup)
                    {
                        group = new CollectionViewCustomGroup(measurementModel.GroupingDate);
                        group.AddItemToGroup(measurementModel);
                    }
                    else if (_sortType == SortType.Asset)
                    {
                        group = new CollectionViewCustomGroup(measurementModel.MeasurementAssetId, measurementModel.MeasurementAssetDescription);
                        group.AddItemToGroup(measurementModel);
                    }
                    else
                    {
                        group = new CollectionViewCustomGroup(measurementModel.MeasAssetContainerId, measurementModel.MeasAssetContainerDescription);
                        group.AddItemToGroup(measurementModel);
                    }
                    VirtualizationCollection.Add(group);
                }

            }
        }

        /// <summary>
        /// Calls NotifyGroupCheck on every group after each change to the window, not only on the
        /// new groups.
        /// </summary>
        private void NotifyGroupCheckForNewlyAddedGroups()
        {
            foreach (ICollectionViewCustomGroup group in VirtualizationCollection)
            {
                group.NotifyGroupCheck(group);
            }
        }

        private void PrepareNextDataSet()
        {
            // The caller has already moved this buffer's items into groups, so Clear drops the
            // references without disposing them. The task then refills the buffer.
            _nextVirtualizationCollection.Clear();
            _nextDataSetRetrivalTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                List<IMeasurementBaseData> modelData = _frameworkModel.RetrieveData(
                    _measurementReportVirtualizationFrameworkModelEntity, DataSelection.Next) as List<IMeasurementBaseData>;

                PopulateViewModelData(modelData);

            });
        }

        /// <summary>
        /// Mirror of RemoveDataAtTheBottom for the top: moves the excess from the first groups into
        /// the previous buffer, in display order.
        /// </summary>
        private void RemoveDataAtTheTop()
        {
            int _MaxMeasurementsToBeInMemory = _maxMeasurementsToBeInMemory;

            int totalMeasurementsInMemory = _virtualizationCollection.SelectMany(g => g.Groups).Count() - _MaxMeasurementsToBeInMemory;

            if (totalMeasurementsInMemory > 0)
            {
                foreach (ICollectionViewCustomGroup group in _virtualizationCollection)
                {
                    // The count is captured because each removal at index 0 shrinks Groups, and
                    // index 0 always holds the next item to move.
                    int groupCount = group.Groups.Count;
                    for (int i = 0; i < groupCount; i++)
                    {

                        BaseMeasurementViewModel measurementBaseData = group.Groups[0];
                        _previousVirtualizationCollection.Add(measurementBaseData);
                        group.RemoveItemFromGroup(measurementBaseData);
                        group.Groups.RemoveAt(0);
                        totalMeasurementsInMemory--;
                        if (totalMeasurementsInMemory == 0)
                        {
                            break;
                        }
                    }

                    if (totalMeasurementsInMemory == 0)
                    {
                        break;
                    }
                }

                RemoveEmptyGroups();
            }

        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift the indices still to be checked.
        /// </summary>
        private void RemoveEmptyGroups()
        {
            for (int i = _virtualizationCollection.Count - 1; i >= 0; i--)
            {
                if (_virtualizationCollection[i].Groups.Count == 0)
                {
                    _virtualizationCollection.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Any change of sort or search text overrides the requested selection with NewSearch; the
        /// measurement-type filter is not compared. On the first call, the enum's default sort and
        /// empty search text keep the caller's selection.
        /// </summary>
        private DataSelection UpdateSearchAndSortType(DataSelection dataSelection, SortType sortType, string searchText)
        {
            if(_sortType != sortType)
            {
                _sortType = sortType;
                dataSelection = DataSelection.NewSearch;
            }

            if(_searchText !=searchText)
            {
                _searchText = searchText;
                dataSelection = DataSelection.NewSearch;
            }
            return dataSelection;
        }

        private void RetrieveModelData(DataSelection dataSelection)
        {
            dataSelection = UpdateSearchAndSortType(dataSelection, _measurementReportVirtualizationFrameworkModelEntity.SortType,
                _measurementReportVirtualizationFrameworkModelEntity.SerachText);
            switch (dataSelection)
            {
                case DataSelection.NewSearch:
                    {
                        // Both fetches are waited on before ClearCurrentData and the new page
                        // touch the buffers.
                        CheckForPreviousSetRetrivalTaskCompletion();
                        CheckForNextSetRetrivalTaskCompletion();

                        List<IMeasurementBaseData> modelData;

                        // An empty type filter skips the model call and yields an empty window.
                        // IsLastPage becomes true because 0 is below the page size, and a
                        // next-page fetch is still started.
                        if (_measurementReportVirtualizationFrameworkModelEntity.MeasurementTypes.Count > 0)
                        {
                            modelData = _frameworkModel.RetrieveData(
                            _measurementReportVirtualizationFrameworkModelEntity, dataSelection) as List<IMeasurementBaseData>;
                        }
                        else
                        {
                            modelData = new List<IMeasurementBaseData>();
                        }
                        

                        RetrieveInitialData(modelData);
                        IsFirstPage = true;
                        IsLastPage = modelData.Count < _pageSize;

                        break;
                    }

                case DataSelection.Next:
                    {
                        // Waits so that the buffer holds the complete prefetched page before it is
                        // moved into the window.
                        CheckForNextSetRetrivalTaskCompletion();

                        PrepareNextData();

                        break;
                    }

                case DataSelection.Previous:
                    {
                        CheckForPreviousSetRetrivalTaskCompletion();

                        PreparePreviousData();

                        break;
                    }
            }
            ZenmeRexLogger.Logger.LogDebug("RetrieveData  End");
        }

       

        /// <summary>
        /// Busy-waits on the calling thread in steps of 100 ms. The loop ends once the task has
        /// completed, faulted or been cancelled.
        /// </summary>
        private void CheckForNextSetRetrivalTaskCompletion()
        {
            if (_nextDataSetRetrivalTask != null)
            {
                while (!_nextDataSetRetrivalTask.IsCompleted)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Same polling wait for the previous-page fetch; a null task means no fetch has started,
        /// and the method returns at once.
        /// </summary>
        private void CheckForPreviousSetRetrivalTaskCompletion()
        {
            if (_previousDataSetRetrivalTask != null)
            {
                while (!_previousDataSetRetrivalTask.IsCompleted)
                {
                    Thread.Sleep(100);
                }
            }
        }

     

        #endregion Methods
    }
}
