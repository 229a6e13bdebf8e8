/*
 * Names synchronization states: never run, unreachable, conflicting, in progress, completed, unset
 * and waiting.
 */
namespace ZenmeRex.UserControls.Helpers
{
    public enum SyncStatusEnum
    {
        NoSyncPerformedYet,
        UnableToConnect,
        SyncConflicts,
        SyncInProgress,
        SyncCompleted,
        SyncNotSet,
        SyncWaiting
    }
}
