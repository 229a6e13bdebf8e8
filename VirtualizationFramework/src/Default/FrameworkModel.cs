/*
 * Serves a model entity's result set one page at a time, moving a forward read offset and a
 * backward read offset as callers ask for the current, next or previous page. The constructor
 * resolves a data access layer from the service locator according to DALEnum and keeps it as an
 * IFrameworkReadDataAccessLayer. Every read goes through that layer's RetrieveData with an offset
 * and a row count. A Current request must come first, because it resets both offsets and the
 * short-page count that Next and Previous then advance or step back.
 */
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.DAL.Interface.Assets;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using System.Collections.Generic;
using VirtualizationFramework.Interface;

namespace VirtualizationFramework.Default
{
    public class FrameworkModel<T> : IFrameworkModel<T> where T : class
    {
        /// <summary>
        /// Number of pages that the backward offset trails the forward offset by. It is readonly,
        /// so only the four-argument constructor can change it.
        /// </summary>
        private readonly int _maxPagesToMaintainInMemory = 3;
        private int _pageSize = 30;
        private string _searchText = string.Empty;

        private int _nextDbRetrivalIndex;
        private int _previousDbRetrivalIndex;
        /// <summary>
        /// Row count of the last short page (fewer than _pageSize rows) read by Next, or zero when
        /// there is none. Only a Current request or the short step back in RetrievePreviousData
        /// clears it.
        /// </summary>
        private int _lessRecords;

        private IFrameworkReadDataAccessLayer _frameworkReadDataAccessLayer;

        public FrameworkModel(int pageSize, DALEnum dALEnum)
        {
            var databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();

            if (dALEnum == DALEnum.MeasurementsOrReport)
            {
                IDataAccessLayer dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();

                // The as cast leaves the field null if the resolved layer does not implement
                // IFrameworkReadDataAccessLayer. It is also left unset for any DALEnum value other
                // than the two checked here.
                _frameworkReadDataAccessLayer = dataAccessLayer as IFrameworkReadDataAccessLayer;
            }
            else if (dALEnum == DALEnum.Asset)
            {
                IAssetDataAccessLayer assetDataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IAssetDataAccessLayer>();

                _frameworkReadDataAccessLayer = assetDataAccessLayer as IFrameworkReadDataAccessLayer;
            }

            _pageSize = pageSize;
        }

        /// <summary>
        /// Chains to the main constructor first, then replaces the default of three pages kept in
        /// memory.
        /// </summary>
        public FrameworkModel(int pageSize, DALEnum dALEnum, int maxPagesToMaintainInMemory) : this(pageSize, dALEnum)
        {
            _maxPagesToMaintainInMemory = maxPagesToMaintainInMemory;
        }

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        public IList<T> RetrieveData(IBaseVirtualizationFrameworkModelEntity model, DataSelection dataSelection)
        {
            switch (dataSelection)
            {
                case DataSelection.Current:
                    var list = _frameworkReadDataAccessLayer.RetrieveData<T>(model, 0, _pageSize);
                    var rowCount = list.Count;
                    _lessRecords = 0;
                    // With a page size of 30 and three pages this gives 30 - 90 = -60, so Previous
                    // finds nothing behind the first page until Next has moved further on.
                    _previousDbRetrivalIndex = rowCount - _pageSize * _maxPagesToMaintainInMemory;
                    _nextDbRetrivalIndex = rowCount;
                    return list;
                case DataSelection.Next:
                    return RetrieveNextData(model);
                case DataSelection.Previous:
                    return RetrievePreviousData(model);
                default:
                    return new List<T>();
            }
        }

        #region Private

        private IList<T> RetrieveNextData(IBaseVirtualizationFrameworkModelEntity model)
        {
            var page = _frameworkReadDataAccessLayer.RetrieveData<T>(model, _nextDbRetrivalIndex, _pageSize);

            var rowsRetrieved = page.Count;
            if (rowsRetrieved > 0)
            {
                if (rowsRetrieved < _pageSize)
                {
                    _lessRecords = rowsRetrieved;
                }

                // Advances by the rows actually returned, so a short last page leaves the offset
                // at the true end of the data.
                _nextDbRetrivalIndex += rowsRetrieved;

                // Example with 30 and 3: after Current and three full Next pages the forward
                // offset is 120 and this is 30, so the next Previous reads rows 30 to 59.
                _previousDbRetrivalIndex = _nextDbRetrivalIndex - _pageSize * _maxPagesToMaintainInMemory;

                return page;
            }

            // Past the end both offsets stay as they were, so repeated Next calls keep asking at
            // the same offset.
            return new List<T>();
        }

        private IList<T> RetrievePreviousData(IBaseVirtualizationFrameworkModelEntity model)
        {
            IList<T> past;
            //if we have records in past to retrieve then get them from db
            if (_previousDbRetrivalIndex >= 0)
            {
                past = _frameworkReadDataAccessLayer.RetrieveData<T>(model, _previousDbRetrivalIndex, _pageSize);
                var rowsRetrieved = past.Count;

                if (rowsRetrieved > 0)
                {
                    // Both offsets step back one whole page together, keeping the gap of pageSize
                    // * pages between them.
                    _nextDbRetrivalIndex -= _pageSize;
                    _previousDbRetrivalIndex -= _pageSize;

                    return past;
                }
            }
            else if (_lessRecords > 0 && _nextDbRetrivalIndex > _pageSize * (_maxPagesToMaintainInMemory - 1))
            {
                // This branch is reached when the backward offset is negative, the last Next read
                // a short page, and the forward offset is past pageSize * (pages - 1). Example
                // with 30 and 3: Current reads 30, Next reads 30, Next reads 12, giving forward 72
                // and backward -18. Rows 0 to 11 are then read and the offsets drop to 60 and -30.
                past = _frameworkReadDataAccessLayer.RetrieveData<T>(model, 0, _lessRecords);
                var rowsRetrieved = past.Count;

                if (rowsRetrieved > 0)
                {
                    _nextDbRetrivalIndex -= _lessRecords;
                    _previousDbRetrivalIndex -= _lessRecords;
                    _lessRecords = 0;

                    return past;
                }
            }

            return new List<T>();
        }

        #endregion Private
    }
}
