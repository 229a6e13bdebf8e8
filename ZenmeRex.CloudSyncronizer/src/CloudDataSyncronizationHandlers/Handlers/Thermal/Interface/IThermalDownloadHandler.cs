/*
 * Marks download handlers for thermal data, adding nothing to IBaseDownloadHandler.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Interface
{
    public interface IThermalDownloadHandler : IBaseDownloadHandler
    {
    }
}
