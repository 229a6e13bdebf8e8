/*
 * Turns DTOs that belong to a parent object into results of the model type TData. ProcessDownload
 * handles a list and returns a wrapper of per-item responses, with cascadeToChildren false by
 * default. ProcessSaveData handles one DTO under an Insert or Update command and returns a single
 * response.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers
{
    public interface ICloudDataDownloadHandler<TParentObject, TDtoObject, TData>   where TParentObject : class
                                                                                    where TDtoObject : class
                                                                                    where TData : class
    {
        ISyncronizeHandlerResponseWrapper<TData> ProcessDownload(TParentObject parentObject, IList<TDtoObject> dto, bool cascadeToChildren = false);

        ISyncronizeHandlerResponse<TData> ProcessSaveData(SaveCommandType cmdType, TParentObject parentObject, TDtoObject dto);
    }
}
