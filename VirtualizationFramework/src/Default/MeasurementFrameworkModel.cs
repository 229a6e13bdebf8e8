/*
 * Pages through measurements from the database for a caller that keeps a sliding window of pages
 * on screen, tracking two offsets: where the next page starts and where the page just before the
 * window starts. Current reads from offset 0 and resets both offsets. Next reads forward and moves
 * the window on. Previous reads backward and moves the window back. The window is one page wider
 * than the maxPagesToMaintainInMemory value given.
 */
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using System.Collections.Generic;
using VirtualizationFramework.Interface;

namespace VirtualizationFramework.Default
{
    /// <summary>
    /// Pages through measurements in the same way as FrameworkModel, but only from the Application
    /// data layer. For any other DALEnum the reader stays null.
    /// </summary>
    public class MeasurementFrameworkModel : IMeasurementFrameworkModel
    {
        /// <summary>
        /// These defaults are always replaced by the constructor arguments.
        /// </summary>
        private readonly int _maxPagesToMaintainInMemory = 3;
        private int _pageSize = 30;
        private string _searchText = string.Empty;

        private readonly IFrameworkReadDataAccessLayer _frameworkReadDataAccessLayer;

        private int _nextDbRetrivalIndex;
        private int _previousDbRetrivalIndex;
        private int _lessRecords;

        /// <summary>
        /// Only MeasurementsOrReport sets the reader. For any other value, or a layer that does not
        /// implement IFrameworkReadDataAccessLayer, it stays null and every RetrieveData call
        /// throws.
        /// </summary>
        public MeasurementFrameworkModel(int pageSize, int maxPagesToMaintainInMemory, DALEnum dALEnum)
        {
            _pageSize = pageSize;
            _maxPagesToMaintainInMemory = maxPagesToMaintainInMemory;

            var databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();

            if (dALEnum == DALEnum.MeasurementsOrReport)
            {
                IDataAccessLayer dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();

                this._frameworkReadDataAccessLayer = dataAccessLayer as IFrameworkReadDataAccessLayer;
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        /// <summary>
        /// Current must be requested first, because Next and Previous rely on the offsets it sets.
        /// </summary>
        public IList<IMeasurementBaseData> RetrieveData(IBaseVirtualizationFrameworkModelEntity model, DataSelection dataSelection)
        {
            switch (dataSelection)
            {
                case DataSelection.Current:
                    var list = _frameworkReadDataAccessLayer.RetrieveData<IMeasurementBaseData>(model, 0, _pageSize);
                    var rowCount = list.Count;
                    _lessRecords = 0;
                    // With page size 30 and 3 pages, a full first page gives 30 - 120 = -90, so
                    // Previous finds nothing before the window.
                    _previousDbRetrivalIndex = rowCount - _pageSize * (_maxPagesToMaintainInMemory + 1);
                    _nextDbRetrivalIndex = rowCount;
                    return list;
                case DataSelection.Next:
                    return RetrieveNextData(model);
                case DataSelection.Previous:
                    return RetrievePreviousData(model);
                default:
                    return new List<IMeasurementBaseData>();
            }
        }

        #region Private

        private IList<IMeasurementBaseData> RetrieveNextData(IBaseVirtualizationFrameworkModelEntity model)
        {
            var page = _frameworkReadDataAccessLayer.RetrieveData<IMeasurementBaseData>(model, _nextDbRetrivalIndex, _pageSize);

            var rowsRetrieved = page.Count;
            if (rowsRetrieved > 0)
            {
                if (rowsRetrieved < _pageSize)
                {
                    // A short page marks the end of the data. Its size is kept so that Previous
                    // can later step back by exactly that many rows.
                    _lessRecords = rowsRetrieved;
                }

                // This advances by the rows read, so the offset stays exact after a short page.
                _nextDbRetrivalIndex += rowsRetrieved;

                // The window here is one page wider than in FrameworkModel. For example, with page
                // size 30 and 3 pages, at row 150 the index is 150 - 120 = 30.
                _previousDbRetrivalIndex = _nextDbRetrivalIndex - _pageSize * (_maxPagesToMaintainInMemory + 1);

                return page;
            }

            return new List<IMeasurementBaseData>();
        }

        private IList<IMeasurementBaseData> RetrievePreviousData(IBaseVirtualizationFrameworkModelEntity model)
        {
            IList<IMeasurementBaseData> past;
            //if we have records in past to retrieve then get them from db
            if (_previousDbRetrivalIndex >= 0)
            {
                // If this read is empty, both offsets stay as they are and an empty list is
                // returned.
                past = _frameworkReadDataAccessLayer.RetrieveData<IMeasurementBaseData>(model, _previousDbRetrivalIndex, _pageSize);
                var rowsRetrieved = past.Count;

                if (rowsRetrieved > 0)
                {
                    // Both offsets move back by a full page, even when the last page read forward
                    // was short.
                    _nextDbRetrivalIndex -= _pageSize;
                    _previousDbRetrivalIndex -= _pageSize;

                    return past;
                }
            }
            else if (_lessRecords > 0 && _nextDbRetrivalIndex > _pageSize* _maxPagesToMaintainInMemory)
            {
                // With 100 rows, page size 30 and 3 pages, three Next calls reach offset 100 with
                // a 10-row page. Previous then reads 10 rows from 0, moving the next offset to 90
                // and the previous offset to -30.
                past = _frameworkReadDataAccessLayer.RetrieveData<IMeasurementBaseData>(model, 0, _lessRecords);
                var rowsRetrieved = past.Count;

                if (rowsRetrieved > 0)
                {
                    _nextDbRetrivalIndex -= _lessRecords;
                    _previousDbRetrivalIndex -= _lessRecords;
                    _lessRecords = 0;

                    return past;
                }
            }

            // An empty list is returned when nothing lies before the window or the read came back
            // empty.
            return new List<IMeasurementBaseData>();
        }

        #endregion Private
    }
}
