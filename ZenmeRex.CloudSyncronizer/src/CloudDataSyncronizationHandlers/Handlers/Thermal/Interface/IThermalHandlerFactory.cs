/*
 * Adds a thermal upload handler, for IMeasurement items, to the inherited download handler
 * creation. Both are bound to a cancellation token.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.ModelEntities.Measurements;
using System;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Interface
{
    public interface IThermalHandlerFactory : IBaseHandlerFactory, IDisposable
    {
        IThermalUploadHandler<IMeasurement> CreateUploadHandler(CancellationToken cancellationToken);
    }
}
