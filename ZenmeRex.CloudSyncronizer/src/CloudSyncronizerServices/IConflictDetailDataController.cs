/*
 * Stores and reads synchronization conflicts. Pending conflicts are fetched per user id. Inserting
 * one or many conflicts and resolving a conflict are asynchronous and report success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;

namespace ZenmeRex.CloudSyncronizer.CloudSyncronizerServices
{
    public interface IConflictDetailDataController
    {
        IList<ConflictDetail> GetPendingConflicts(string userID);
        Task<bool> Insert(IEnumerable<ConflictDetail> details);
        Task<bool> Insert(ConflictDetail detail);
        Task<bool> ResolveConflict(ConflictDetail detail);
    }
}
