/*
 * Base factory that creates download handlers, each bound to the caller's cancellation token.
 */
using System;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface
{
    public interface IBaseHandlerFactory : IDisposable
    {
        IBaseDownloadHandler CreateDownloadHandler(CancellationToken cancellationToken);
    }
}
