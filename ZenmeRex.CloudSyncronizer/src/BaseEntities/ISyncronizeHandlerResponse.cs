/*
 * Describes one handler result: the entity, a success flag and any conflicts added for it.
 * HasConflict reports whether there are any. SetSucess returns a response, so calls can be
 * chained.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.BaseEntities
{
    public interface ISyncronizeHandlerResponse<T> where T : class
    {
        ISyncronizeHandlerResponse<T> SetSucess(bool sucess);

        T Entity { get; }
        bool IsSuccess { get; }

        void AddConflict(ConflictDetail conflict);

        IEnumerable<ConflictDetail> ConflictDetails { get; }

        bool HasConflict { get; }
    }
}
