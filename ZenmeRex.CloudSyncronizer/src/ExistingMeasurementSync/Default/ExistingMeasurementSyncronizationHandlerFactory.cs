/*
 * Builds download handlers for existing-measurement sync. The same service client is passed to the
 * base factory and also kept here. Each GetDownloadHandler call combines that client with the
 * caller's cancellation token and with what the base factory's helpers return.
 */
using ZenmeRex.CloudSyncronizer.Base.Default;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.ExistingMeasurementSync;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.ExistingMeasurementSync.Interface;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.WebApiClients;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.ExistingMeasurementSync.Default
{
    /// <summary>
    /// ExistingMeasurementSyncronizationHandlerFactory contain all handlers for existing measurement sync
    /// </summary>
    public class ExistingMeasurementSyncronizationHandlerFactory : BaseSyncronizationHandlerFactory,
        IExistingMeasurementSyncronizationHandlerFactory
    {
        /// <summary>
        /// Held with its own interface type so it can be passed to
        /// MappedAssetDetailDownloadHandler; the base factory receives the same instance.
        /// </summary>
        private readonly IExistingMeasurementSyncZenmeRexServiceClient _zenmeRexClient;

        /// <summary>
        /// initialize ExistingMeasurementSyncronizationHandlerFactory
        /// </summary>
        public ExistingMeasurementSyncronizationHandlerFactory(IExistingMeasurementSyncZenmeRexServiceClient zenmeRexClient)
            : base(zenmeRexClient)
        {
            _zenmeRexClient = zenmeRexClient;
        }

        /// <summary>
        /// gets mapped asset detail download handler
        /// </summary>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>mapped asset detail download handler</returns>
        public ICloudDataDownloadHandler<object, AssetMeasurementHeaderDTO, IMappedAssetDetail> GetDownloadHandler(CancellationToken cancellationToken)
        {
            var databaseControllor = GetDatabaseControllor();

            // The converter and S3 plugin are fetched from the base helpers at call time, so each
            // call builds its handler from whatever those helpers return then.
            return new MappedAssetDetailDownloadHandler(cancellationToken, _zenmeRexClient, databaseControllor, GetDataConverter(), GetAmazonS3Plugin());
        }
    }
}
