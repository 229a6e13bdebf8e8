/*
 * Thin adapter used by the sync facade. Server calls go to the CNX service client, while local
 * queries and upload checks go to the database controller held by the base class, with the data
 * type fixed to Cnx.
 */
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Services.WebApiClients;
using System.Collections.Generic;

namespace ZenmeRex.MeasurementSyncronizeService.Cnx.Default
{
    public class CnxDataService : BaseDataService, ICnxDataService
    {
        private readonly ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;
        public CnxDataService(ICnxZenmeRexServiceClient cnxZenmeRexServiceClient, ICloudSyncDatabaseControllor cloudSyncDatabaseControllor) : base(cloudSyncDatabaseControllor)
        {
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
        }

        /// <summary>
        /// Offset and count pass straight through as the paging window. The facade supplies the
        /// stored offset and a page size of 20.
        /// </summary>
        public MeasurementGroupResponseDto GetNewMeasurementsFromWebService(int offset, int count)
        {
            return _cnxZenmeRexServiceClient.GetNewMeasurements(offset, count);
        }

        /// <summary>
        /// isModifiedSinceTime is the stored ModifiedTime after the facade converts it to Unix
        /// time; offset and count page the results.
        /// </summary>
        public MeasurementGroupResponseDto RetrieveModifiedCnxMeasurementsFromService(long isModifiedSinceTime, int offset, int count)
        {
            return _cnxZenmeRexServiceClient.RetrieveCnxModifiedMeasurements_SC(isModifiedSinceTime, offset, count);
        }

        /// <summary>
        /// The Cnx data type scopes this check to CNX records in the local store.
        /// </summary>
        public bool IsNewMeasurementsAvailableToUpload(string userId)
        {
            return _cloudSyncDatabaseControllor.IsNewMeasurementsAvailableToUpload(userId, SyncStatusInfoDataType.Cnx);
        }

        public bool IsModifiedMeasurementsAvailableToUpload(string userId)
        {
            return _cloudSyncDatabaseControllor.IsModifiedMeasurementsAvailableToUpload(userId, SyncStatusInfoDataType.Cnx);
        }

        /// <summary>
        /// The argument order differs from the client method: activeOnly moves ahead of offset and
        /// count, so keep the mapping aligned when changing either signature.
        /// </summary>
        public MeasurementDetailListResponseDto GetSeriesReadingListFromWebService(string measurementHeaderId, int offset, int count, bool activeOnly)
        {
            return _cnxZenmeRexServiceClient.GetSeriesReadingListFromWebService(measurementHeaderId, activeOnly, offset, count);
        }

        /// <summary>
        /// startElement and pageSize carry the facade's running offset and its block size of 100;
        /// the facade passes status Modified.
        /// </summary>
        public IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveModifiedCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize)
        {
            return _cloudSyncDatabaseControllor.RetrieveModifiedCnxMeasurementsByUserIdAndStatus(userAccountId, sortOrder, status, startElement, pageSize);
        }

        /// <summary>
        /// Same query for new records; the facade passes status New and copies the result with
        /// ToList.
        /// </summary>
        public IList<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> RetrieveNewCnxMeasurementsByUserIdAndStatus(string userAccountId, SortType sortOrder, LocalDataStatus status, int startElement, int pageSize)
        {
            return _cloudSyncDatabaseControllor.RetrieveNewCnxMeasurementsByUserIdAndStatus(userAccountId, sortOrder, status, startElement, pageSize);
        }
    }
}
