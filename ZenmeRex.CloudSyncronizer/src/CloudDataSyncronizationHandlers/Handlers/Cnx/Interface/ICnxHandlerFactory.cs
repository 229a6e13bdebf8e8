/*
 * Adds a Cnx upload handler, for groups of headers holding IEeVeeMeasurementDetail items, to the
 * inherited download handler creation.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using System;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Interface
{
    public interface ICnxHandlerFactory : IBaseHandlerFactory, IDisposable
    {
        ICnxUploadHandler<IMeasurementGroup<IMeasurementHeader<IEeVeeMeasurementDetail>>> CreateUploadHandler(CancellationToken cancellationToken);
    }
}
