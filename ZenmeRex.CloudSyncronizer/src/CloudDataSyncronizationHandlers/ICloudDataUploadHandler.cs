/*
 * Mirrors the download contract for uploads. ProcessUploadAsync takes a list under a parent and
 * returns a wrapper, and SaveDataAsync saves one item. Both return their results directly, not as
 * tasks.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers
{
    public interface ICloudDataUploadHandler<TParentObject, TData> where TParentObject : class
                                                                   where TData : class
    {
        ISyncronizeHandlerResponseWrapper<TData> ProcessUploadAsync(TParentObject parentObject, IList<TData> data, bool cascadeToChildren = false);

        ISyncronizeHandlerResponse<TData> SaveDataAsync(TParentObject parentObject, TData data);
    }

    /// <summary>
    /// None is zero, so an unset command defaults to None.
    /// </summary>
    public enum SaveCommandType
    {
        None    = 0,

        Insert  = 1,

        Update  = 2
    }
}
