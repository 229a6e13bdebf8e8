/*
 * Pages through a model entity's result set with a forward read offset and a backward read offset,
 * like FrameworkModel, but with no short-page tracking. The backward offset is placed two page
 * windows behind the forward one. The constructor stores the sizes and resolves a data access
 * layer by DALEnum from the service locator. RetrieveData with Current resets the offsets, and
 * Next and Previous then move them by whole pages.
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
    public class OptimalFrameworkModel<T> : IOptimalFrameworkModel<T> where T : class
    {
        private int _pageSize = 30;
        /// <summary>
        /// Sets the window used by Next, where the backward offset trails the forward one by 2 *
        /// _pageSize * this value. A change takes effect at the next Next call.
        /// </summary>
        private int _noOfPagesInMemory = 1;

        private int _nextDbRetrivalIndex;
        private int _previousDbRetrivalIndex;

        private readonly IFrameworkReadDataAccessLayer _frameworkReadDataAccessLayer;

        public OptimalFrameworkModel(int pageSize, int noOfPagesInMemory, DALEnum dALEnum)
        {
            _pageSize = pageSize;
            _noOfPagesInMemory = noOfPagesInMemory;

            var databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();

            if (dALEnum == DALEnum.MeasurementsOrReport)
            {
                IDataAccessLayer dataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();

                // Left null when the resolved layer does not implement
                // IFrameworkReadDataAccessLayer, or when DALEnum is neither of the two checked
                // values.
                this._frameworkReadDataAccessLayer = dataAccessLayer as IFrameworkReadDataAccessLayer;
            }
            else if (dALEnum == DALEnum.Asset)
            {
                IAssetDataAccessLayer assetDataAccessLayer = databaseAccessFactory.GetDataAccessLayer<IAssetDataAccessLayer>();

                this._frameworkReadDataAccessLayer = assetDataAccessLayer as IFrameworkReadDataAccessLayer;
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        public int NoOfPagesInMemory
        {
            get { return _noOfPagesInMemory; }
            set { _noOfPagesInMemory = value; }
        }

        public IList<T> RetrieveData(IBaseVirtualizationFrameworkModelEntity model, DataSelection dataSelection)
        {
            switch (dataSelection)
            {
                case DataSelection.Current:
                    var list = _frameworkReadDataAccessLayer.RetrieveData<T>(model, 0, _pageSize);
                    var rowCount = list.Count;
                    // Starts the backward offset at 0. A Previous right after Current therefore
                    // rereads rows 0 to _pageSize - 1 and moves the forward offset to 0 and the
                    // backward offset to -_pageSize.
                    _previousDbRetrivalIndex = 0;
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

            if (page.Count > 0)
            {
                // Advances by a full page even if fewer rows came back. With 30 and 1 page, three
                // Next calls after Current take the forward offset to 120 and the backward offset
                // to 60.
                _nextDbRetrivalIndex += _pageSize;
                _previousDbRetrivalIndex = _nextDbRetrivalIndex - _pageSize * 2 * _noOfPagesInMemory;
                return page;
            }

            return new List<T>();
        }

        private IList<T> RetrievePreviousData(IBaseVirtualizationFrameworkModelEntity model)
        {
            //if we have records in past to retrieve then get them from db
            if (_previousDbRetrivalIndex >= 0)
            {
                var past = _frameworkReadDataAccessLayer.RetrieveData<T>(model, _previousDbRetrivalIndex, _pageSize);

                if (past.Count > 0)
                {
                    // Both offsets step back by one page. An empty read leaves them unchanged and
                    // yields an empty list.
                    _nextDbRetrivalIndex -= _pageSize;
                    _previousDbRetrivalIndex -= _pageSize;

                    return past;
                }
            }
            return new List<T>();
        }

        #endregion Private
    }
}
