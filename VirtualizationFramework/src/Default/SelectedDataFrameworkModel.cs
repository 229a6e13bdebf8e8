/*
 * Pages through a fixed list of selected ids held in memory, passing each slice of ids to the
 * virtual RetrieveData(List<string>), which subclasses override to load the matching records. The
 * base version of that method returns an empty list. A forward index into the id list, a backward
 * index and a short-page count are shared by the three Prepare methods. A Current request must
 * come first, because it records the id count and resets the indexes that Next and Previous move
 * afterwards.
 */
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using System.Collections.Generic;
using VirtualizationFramework.Interface;

namespace VirtualizationFramework.Default
{
    public class SelectedDataFrameworkModel : ISelectedDataFrameworkModel
    {
        private readonly int _maxPagesToMaintainInMemory = 3;
        private int _pageSize = 30;
        private string _searchText = string.Empty;

        private int _nextDbRetrivalIndex;
        private int _previousDbRetrivalIndex;
        private int _lessRecords;
        protected IDatabaseAccessFactory _databaseAccessFactory;

        private List<string> _selectedDataIds;
        /// <summary>
        /// Id count captured on each Current request. Until then it is 0, so Next yields nothing.
        /// </summary>
        int _selectedDataCount;

        public SelectedDataFrameworkModel(int pageSize, int maxPagesToMaintainInMemory, List<string> selectedDataIds)
        {
            _pageSize = pageSize;
            _maxPagesToMaintainInMemory = maxPagesToMaintainInMemory;
            _selectedDataIds = selectedDataIds;
            _databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
        }

        protected virtual IList<ISelectedDataFrameworkBaseModel> RetrieveData(List<string> assets)
        {
            return new List<ISelectedDataFrameworkBaseModel>();
        }

        public IList<ISelectedDataFrameworkBaseModel> RetrieveData(DataSelection dataSelection)
        {
            switch (dataSelection)
            {
                case DataSelection.Current:
                    _selectedDataCount = _selectedDataIds.Count;
                    return PrepareCurrentData();
                case DataSelection.Next:
                    return PrepareNextData();
                case DataSelection.Previous:
                    return PreparePreviousData();
                default:
                    return new List<ISelectedDataFrameworkBaseModel>();
            }
        }

        public void Dispose()
        {
            OnDispose();
        }

        #region Private

        /// <summary>
        /// Virtual hook run by Dispose. The base body is empty, and SelectedAssetDataFrameworkModel
        /// does not override it.
        /// </summary>
        protected virtual void OnDispose()
        {
            
        }

        private IList<ISelectedDataFrameworkBaseModel> PreparePreviousData()
        {
            IList<ISelectedDataFrameworkBaseModel> previousData;
            // In the first branch below these values are simply _pageSize and the backward index.
            // The short-page branch uses the clamped start of 0 with _lessRecords ids.
            int currentDataCount = _previousDbRetrivalIndex >= 0 ? _pageSize : (_previousDbRetrivalIndex + _pageSize);
            int indexToStart = (_previousDbRetrivalIndex >= 0) ? _previousDbRetrivalIndex : 0;
            //if we have records in past to retrieve then get them from the database
            if (_previousDbRetrivalIndex >= 0)
            {
                previousData = RetrieveData(_selectedDataIds.GetRange(indexToStart, currentDataCount));

                if (previousData.Count > 0)
                {
                    _nextDbRetrivalIndex -= _pageSize;
                    _previousDbRetrivalIndex -= _pageSize;
                }
                // Unlike the short-page branch, an empty result is returned as is, and the indexes
                // stay where they were.
                return previousData;
            }
            else if (_lessRecords > 0 && _nextDbRetrivalIndex > _pageSize * _maxPagesToMaintainInMemory)
            {
                // Example with 30, 3 and 100 ids: Current and then three Next calls reach forward
                // 100 with 10 short ids and backward -20. Since 100 > 90, ids 0 to 9 are loaded
                // and the indexes drop to 90 and -30.
                previousData = RetrieveData(_selectedDataIds.GetRange(indexToStart, _lessRecords));

                if (previousData.Count > 0)
                {
                    _nextDbRetrivalIndex -= _lessRecords;
                    _previousDbRetrivalIndex -= _lessRecords;
                    _lessRecords = 0;

                    return previousData;
                }
            }

            return new List<ISelectedDataFrameworkBaseModel>();
        }

        private IList<ISelectedDataFrameworkBaseModel> PrepareNextData()
        {
            // Takes a full page when it fits, otherwise the remainder. With 100 ids and a forward
            // index of 90 that is 10; at or past the end it is 0 or less, giving an empty list.
            int currentDataCount = ((_nextDbRetrivalIndex + _pageSize) <= _selectedDataCount) ? _pageSize : (_selectedDataCount - _nextDbRetrivalIndex);
            if (currentDataCount > 0)
            {
                var page = RetrieveData(_selectedDataIds.GetRange(_nextDbRetrivalIndex, currentDataCount));

                var rowsRetrieved = page.Count;
                if (rowsRetrieved > 0)
                {
                    if (rowsRetrieved < _pageSize)
                    {
                        // Kept for the step back in PreparePreviousData. Later full pages do not
                        // clear it.
                        _lessRecords = rowsRetrieved;
                    }

                    // Moves by the rows returned, not by the ids requested, so the index follows
                    // what the layer actually gave back.
                    _nextDbRetrivalIndex += rowsRetrieved;

                    // The backward index trails by _pageSize * (pages + 1). With 30 and 3, a
                    // forward index of 150 gives 30.
                    _previousDbRetrivalIndex = _nextDbRetrivalIndex - _pageSize * (_maxPagesToMaintainInMemory + 1);
                }

                return page;
            }

            return new List<ISelectedDataFrameworkBaseModel>();
        }

        private IList<ISelectedDataFrameworkBaseModel> PrepareCurrentData()
        {
            // Clamps the first slice to the id count, so an empty selection requests an empty
            // slice.
            int currentDataCount = (_pageSize <= _selectedDataCount) ? _pageSize : _selectedDataCount;
            var list = RetrieveData(_selectedDataIds.GetRange(0, currentDataCount));
            _lessRecords = 0;
            _nextDbRetrivalIndex = list.Count;
            _previousDbRetrivalIndex = _nextDbRetrivalIndex - _pageSize * (_maxPagesToMaintainInMemory + 1);
            return list;
        }
        #endregion Private
    }
}
