/*
 * Upload handler that processes a list of items of T1 and returns an int result.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface
{
    public interface IBaseUploadHandler<T1> : IDisposable where T1 : class
    {
        int ProcessUploadMeasurements(IList<T1> measurements);
    }
}
