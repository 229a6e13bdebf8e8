/*
 * Connects the synchronizer to the web client and the cloud sync database controller, adding only
 * offset lookup and user selection. New measurements are paged by an offset passed in by the
 * caller, while modified ones use an offset and a last-modified time read from the database on
 * each call. Local queries and the modified-offset lookup use the client's current user id; the
 * upload availability checks take the user id as a parameter and pass the ThermalImage data type.
 */
using System.Collections.Generic;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.MeasurementSyncronizeService.Default
{
    public class MeasurementDataService : BaseDataService, IMeasurementDataService
    {
  
        private readonly IZenmeRexServiceClient _client;
        public MeasurementDataService(IZenmeRexServiceClient client, ICloudSyncDatabaseControllor dbcontroller) : base(dbcontroller)
        {
            _client = client;
        }

        public MeasurementGroupResponseDto GetNewMeasurementsFromWebService(int offset, int count)
        {
            return _client.GetNewMeasurements_SC(offset, count);
        }

        public MeasurementGroupResponseDto GetModifiedMeasurementFromService(int count)
        {
            int offset = 0;
            // The out parameter overwrites the initial zero; because the offset and last-modified
            // time are read on every call, an offset the caller saves between pages takes effect
            // on the next request.
            _cloudSyncDatabaseControllor.GetUpdateModifiedMeasurementOffset(_client.CurrentUserId, SyncStatusInfoDataType.ThermalImage, out offset);
            long relativeModifiedtime = _cloudSyncDatabaseControllor.GetServiceLastModifiedTime(_client.CurrentUserId);
            return _client.GetModifiedMeasurements_SC(relativeModifiedtime, offset, count);
        }

        public bool IsNewMeasurementsAvailableToUpload(string userId)
        {
            return _cloudSyncDatabaseControllor.IsNewMeasurementsAvailableToUpload(userId, SyncStatusInfoDataType.ThermalImage);
        }
        public bool IsModifiedMeasurementsAvailableToUpload(string userId)
        {
            return _cloudSyncDatabaseControllor.IsModifiedMeasurementsAvailableToUpload(userId, SyncStatusInfoDataType.ThermalImage);
        }

        /// <summary>
        /// Returns one page of local measurements starting at startElement, sorted oldest to newest
        /// and limited to the given status and type ids; the new-measurement variant below behaves
        /// the same way.
        /// </summary>
        public IList<IMeasurement> RetrieveModifiedMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {


            return _cloudSyncDatabaseControllor.RetrieveModifiedMeasurementsByUserIdAndStatus(_client.CurrentUserId,
                SortType.OldestToNewest, status, startElement, pageSize, supportedMeasurementTypes);
        }
        public IList<IMeasurement> RetrieveNewMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            return _cloudSyncDatabaseControllor.RetrieveNewMeasurementsByUserIdAndStatus(
                _client.CurrentUserId, SortType.OldestToNewest, status, startElement, pageSize, supportedMeasurementTypes);

        }
    }
}
