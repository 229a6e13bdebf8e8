/*
 * Marks download handlers for acoustic data, adding nothing to IBaseDownloadHandler.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Interface
{
    public interface IAcousticDownloadHandler : IBaseDownloadHandler
    {
    }
}
