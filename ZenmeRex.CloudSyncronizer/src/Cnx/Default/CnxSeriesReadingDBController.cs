/*
 * Local database access for CNX series readings. The constructor resolves a database access
 * factory from the Catel service locator and takes its data access layer. Each public method
 * forwards its arguments unchanged to the matching call on that layer and returns its result.
 * Callers use it to look up measurement detail ids, check whether a reading exists, store live
 * series reading detail, and read or update reading counts per measurement header.
 */
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.CloudSyncronizer.Cnx.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using Catel.IoC;
using System.Collections.Generic;



namespace ZenmeRex.CloudSyncronizer.Cnx.Default
{
    public class CnxSeriesReadingDBController :CloudSyncDatabaseControllor, ICnxSeriesReadingDBController
    {
        private readonly IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// Passes null to the base controller. All work in this class goes through the data access
        /// layer obtained below.
        /// </summary>
        public CnxSeriesReadingDBController():base(null) { 
            // IDatabaseAccessFactory must be registered before this controller is created, or
            // resolution fails inside the constructor.
            IDatabaseAccessFactory factory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = factory.GetDataAccessLayer<IDataAccessLayer>();
        }
        public string GetCnxMeasurementDetailId(string measurementHeaderId){
            return _dataAccessLayer.GetCnxMeasurementDetailId(measurementHeaderId);
        }

        public bool IsSeriesReadingAvailable(string measurementDetailId) {
            return _dataAccessLayer.IsGivenCnxSeriesReadingAvailable(measurementDetailId);
        }

        public bool CreateCnxLiveDataMeasurementDetail(ISeriesReadingComplexData data, string cnxMeasurementDetailId) {
            return _dataAccessLayer.CreateCnxLiveDataMeasurementDetail(data, cnxMeasurementDetailId);
        }

        /// <summary>
        /// Together with GetTotalCnxSeriesReadingCount below, this lets a caller compare downloaded
        /// readings with the total for the same header.
        /// </summary>
        public int GetCnxReadingDownloadedCount(string measurementHeaderId) {
            return _dataAccessLayer.GetCnxReadingDownloadedCount(measurementHeaderId);
        }

        public int GetTotalCnxSeriesReadingCount(string measurementHeaderId) {
            return _dataAccessLayer.GetTotalCnxSeriesReadingCount(measurementHeaderId);
        }

        /// <summary>
        /// Returns the data layer's success flag; this class adds no check on the count passed in.
        /// </summary>
        public bool UpdateTotalMeasurementDetailCount(string measurementHeaderId, int totalMeasurementDetailCount) {
            return _dataAccessLayer.UpdateTotalMeasurementDetailCount(measurementHeaderId, totalMeasurementDetailCount);
        }

        public List<string> GetHeaderIdListFromUserId(string userId) {
            return _dataAccessLayer.GetHeaderIdListFromUserId(userId);
        }
    }
}
