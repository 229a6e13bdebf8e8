/*
 * Gathers the per-item handler responses for one batch, along with settable cloud and processed
 * counts and an error flag. SetHasError returns the wrapper type, so calls can be chained.
 */
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.BaseEntities
{
    public interface ISyncronizeHandlerResponseWrapper<T> where T : class
    {
        int DataCountCloud { get; set; }
        int DataCountProcessed { get; set; }
        IList<ISyncronizeHandlerResponse<T>> HandlerResults { get; }

        void AddHandlerResponse(ISyncronizeHandlerResponse<T> response);

        bool HasError { get; }

        ISyncronizeHandlerResponseWrapper<T> SetHasError(bool haserror);
    }
}
