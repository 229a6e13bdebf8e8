/*
 * Supplies the acoustic synchronizer with its data. Cloud pages come from the acoustic service
 * client, while local upload rows, stored offsets and timestamps come from the base class's
 * cloud-sync database controller. Queries that need a user take it from the client's
 * CurrentUserId, except the two upload checks, which use the id passed in.
 */
using System.Collections.Generic;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;

namespace ZenmeRex.MeasurementSyncronizeService.Acoustic.Default
{
    /// <summary>
    /// AcousticMeasDataService
    /// </summary>
    public class AcousticDataService : BaseDataService, IAcousticDataService
    {
        private readonly IAcousticZenmeRexServiceClient _acousticZenmeRexServiceClient;

        public AcousticDataService(IAcousticZenmeRexServiceClient acousticZenmeRexServiceClient,
            ICloudSyncDatabaseControllor cloudSyncDatabaseControllor) : base(cloudSyncDatabaseControllor)
        {
            _acousticZenmeRexServiceClient = acousticZenmeRexServiceClient;
        }

        public bool IsNewMeasurementsAvailableToUpload(string userId)
        {
            return _cloudSyncDatabaseControllor.IsNewMeasurementsAvailableToUpload(userId, SyncStatusInfoDataType.Acoustic);
        }

        public bool IsModifiedMeasurementsAvailableToUpload(string userId)
        {
            return _cloudSyncDatabaseControllor.IsModifiedMeasurementsAvailableToUpload(userId, SyncStatusInfoDataType.Acoustic);
        }

        /// <summary>
        /// Offset and count pass straight through; the caller supplies the stored downloaded count
        /// as the offset.
        /// </summary>
        public MeasurementGroupResponseDto GetNewMeasurementsFromService(int offset, int count)
        {
            return _acousticZenmeRexServiceClient.GetNewMeasurementsFromService(offset, count);
        }

        public MeasurementGroupResponseDto GetModifiedMeasurementsFromService(int count)
        {
            int offset = 0;
            // The offset starts at 0 and stays 0 if the controller does not change it through the
            // out parameter.
            _cloudSyncDatabaseControllor.GetUpdateModifiedMeasurementOffset(
                _acousticZenmeRexServiceClient.CurrentUserId, SyncStatusInfoDataType.Acoustic, out offset);
            // The window for changes starts at the last-modified time that
            // ProcessModifiedMeasurementsDownload saves after a short page, and the offset is the
            // one it saves after each full page.
            var lastModifiedLoginTime = _cloudSyncDatabaseControllor.GetServiceLastModifiedTime(_acousticZenmeRexServiceClient.CurrentUserId);
            return _acousticZenmeRexServiceClient.GetModifiedMeasurementsFromService(lastModifiedLoginTime, offset, count);
        }

        /// <summary>
        /// Rows come oldest first, so the startElement cursor in the upload loop walks a stable
        /// order between calls.
        /// </summary>
        public IList<IAcousticMeasurementGroup> GetNewMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement, int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            return _cloudSyncDatabaseControllor.GetNewAcousticMeasurementsByUserIdAndStatus(
                _acousticZenmeRexServiceClient.CurrentUserId, SortType.OldestToNewest, status,
                startElement, pageSize, supportedMeasurementTypes);
        }

        public IList<IAcousticMeasurementGroup> GetModifiedMeasurementsByUserIdAndStatus(LocalDataStatus status, int startElement,
            int pageSize, IEnumerable<string> supportedMeasurementTypes)
        {
            // Same paging and ordering as the new-measurement query, using the controller's
            // modified-measurement query with the given status.
            return _cloudSyncDatabaseControllor.GetModifiedAcousticMeasurementsByUserIdAndStatus(
                _acousticZenmeRexServiceClient.CurrentUserId, SortType.OldestToNewest, status,
                startElement, pageSize, supportedMeasurementTypes);
        }
    }
}
