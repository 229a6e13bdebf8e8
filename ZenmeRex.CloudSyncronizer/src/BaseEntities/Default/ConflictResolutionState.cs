/*
 * Lists the states a synchronization conflict's resolution can be in.
 */
namespace ZenmeRex.CloudSyncronizer.BaseEntities.Default
{
    public enum ConflictResolutionState
    {
        Pending,
        Success,
        Failed
    }
}
