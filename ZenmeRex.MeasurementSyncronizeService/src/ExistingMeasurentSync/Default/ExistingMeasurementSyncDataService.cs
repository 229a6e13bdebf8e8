/*
 * Forwards the mapped-asset lookup for a set of measurement header ids to the service client. The
 * database controller is only passed on to the base class.
 */
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Interface;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.MeasurementSyncronizeService.ExistingMeasurentSync.Default
{
    public class ExistingMeasurementSyncDataService : BaseDataService, IExistingMeasurementSyncDataService
    {
        private readonly IExistingMeasurementSyncZenmeRexServiceClient _client;

        public ExistingMeasurementSyncDataService(IExistingMeasurementSyncZenmeRexServiceClient client, CloudSyncDatabaseControllor cloudSyncDatabaseControllor) : base(cloudSyncDatabaseControllor)
        {
            _client = client;
        }

        /// <summary>
        /// The id string arrives from the facade already joined with "&amp;mhIds=" separators and
        /// is passed through unchanged.
        /// </summary>
        public AssetMeasurementHeaderAPIResponse GetMappedAssetsForMeasurementIds(string organizationId, string measHedaerIdListString)
        {
            return _client.GetMappedAssetDetail(organizationId, measHedaerIdListString);
        }
    }
}
