/*
 * Marks download handlers for Cnx data, adding nothing to IBaseDownloadHandler.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Interface
{
    public interface ICnxDownloadHandler : IBaseDownloadHandler
    {
    }
}
