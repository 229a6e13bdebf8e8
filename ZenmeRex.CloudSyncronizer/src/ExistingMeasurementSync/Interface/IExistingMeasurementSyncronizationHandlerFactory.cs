using ZenmeRex.CloudSyncronizer.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Services.WebApiClients;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.ExistingMeasurementSync.Interface
{
    /// <summary>
    /// This Interface will Abstract the Creation of Measurement Synchronization Handlers
    /// </summary>
    public interface IExistingMeasurementSyncronizationHandlerFactory : IBaseSyncronizationHandlerFactory
    {
        /// <summary>
        /// This Method will Return the Measrurement download Handler
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>Returns an Instance of Measurement download Handler</returns>
        ICloudDataDownloadHandler<object, AssetMeasurementHeaderDTO, IMappedAssetDetail> GetDownloadHandler(CancellationToken cancellationToken);
    }
}
