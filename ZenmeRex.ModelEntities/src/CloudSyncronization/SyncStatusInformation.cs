/*
 * Per-user sync progress record: counts, timestamps, task type and data status, keyed by id.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.CloudSyncronization
{
    public class SyncStatusInformation : ISyncStatusInformation
    {
        public SyncStatusInformation(int id, string userID, SyncStatusInfoDataType dataType)
        {
            DataType = dataType;
            UserId = userID;
            Id = id;
        }

        /// <summary>
        /// Runs the three-argument constructor first; UserId and DataType have no setters, so these
        /// constructors are the only place they can be assigned.
        /// </summary>
        public SyncStatusInformation(int id, string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
            : this(id, userID, dataType)
        {
            TaskType = taskType;
            DataStatusType = dataStatusType;
        }


        public int Id { get; set; }

        public string UserId { get; }

        public int TotalDataCount { get; set; }

        /// <summary>
        /// Nothing here bounds it by TotalDataCount.
        /// </summary>
        public int DownloadedDataCount { get; set; }

        public SyncStatusInfoDataType DataType { get; }

        public System.DateTime ModifiedTime { get; set; }

        public System.DateTime CreatedTime { get; set; }

        public TaskType TaskType { get; set; }

        public DataStatusType DataStatusType { get; set; }
    }
}
