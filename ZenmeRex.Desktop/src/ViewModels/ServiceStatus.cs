/*
 * Enumerates sync service states with explicit values 0 to 11.
 */
namespace ZenmeRex.Desktop.ViewModels
{
    public enum ServiceStatus
    {
        SyncConflicts = 0,
        SyncInProgress = 1,
        FilesChangeVerification = 2,
        UnableToConnect = 3,
        DownloadingMeasurementData = 4,
        UploadingMeasurementData = 5,
        MergingMeasurementGroups = 6,
        SyncCompleted = 7,
        SyncFailed = 8,
        SyncCancelled = 9,
        ResolvingConflict = 10,
        /// <summary>
        /// default(ServiceStatus) is 0, which is SyncConflicts, not SyncNotSet.
        /// </summary>
        SyncNotSet = 11
    }
}
