/*
 * Extends the base synchronization factory with a cancellable download handler for Cnx series
 * readings. The handler's parent type is plain object, and it turns MeasurementDetailDto items
 * into ISeriesReadingComplexData.
 */
using ZenmeRex.CloudSyncronizer.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.WebApiClients;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.Cnx.Interface
{
    public interface ICnxSyncronizationHandlerFactory : IBaseSyncronizationHandlerFactory
    {
        ICloudDataDownloadHandler<object, MeasurementDetailDto, ISeriesReadingComplexData> GetCnxSeriesReadingDownloadHandler(CancellationToken cancellationToken);
    }
}
