/*
 * Tracks generic sync progress for one user: total and downloaded counts, times, task type, data
 * status type and the kind of data.
 */
using ZenmeRex.Utils;

using System;

namespace ZenmeRex.ModelEntities.CloudSyncronization
{
    public interface ISyncStatusInformation
    {
        int Id { get; set; }
        /// <summary>
        /// UserId and DataType have only getters, so the implementation fixes them.
        /// </summary>
        string UserId { get; }
        int TotalDataCount { get; set; }
        int DownloadedDataCount { get; set; }
        SyncStatusInfoDataType DataType { get; }
        DateTime ModifiedTime { get; set; }
        DateTime CreatedTime { get; set; }
        TaskType TaskType { get; set; }
        DataStatusType DataStatusType { get; set; }
    }
}
