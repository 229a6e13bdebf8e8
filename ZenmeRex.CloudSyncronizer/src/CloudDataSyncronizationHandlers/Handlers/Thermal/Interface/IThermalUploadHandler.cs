/*
 * Marks thermal upload handlers of class type T1, adding no members to IBaseUploadHandler.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Interface
{
    public interface IThermalUploadHandler<T1> : IBaseUploadHandler<T1> where T1 : class
    {
    }
}
