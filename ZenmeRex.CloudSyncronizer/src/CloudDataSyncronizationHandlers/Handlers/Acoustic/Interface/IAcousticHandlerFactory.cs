/*
 * Adds an acoustic upload handler, for acoustic measurement groups, to the download handler
 * inherited from IBaseHandlerFactory. Both are created with the caller's cancellation token.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using System;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Interface
{
    public interface IAcousticHandlerFactory : IBaseHandlerFactory, IDisposable
    {
        IAcousticUploadHandler<IAcousticMeasurementGroup> CreateUploadHandler(CancellationToken cancellationToken);
    }
}
