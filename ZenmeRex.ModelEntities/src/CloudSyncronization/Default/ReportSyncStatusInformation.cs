/*
 * Tracks total and downloaded counts plus timestamps of a report sync for one organization.
 */
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.CloudSyncronization.Default
{
    public class ReportSyncStatusInformation : IReportSyncStatusInformation
    {
        public ReportSyncStatusInformation(int id , string orgId)
        {
            OrganizationId = orgId;
            Id = id;
        }

        /// <summary>
        /// Chains to the two-argument constructor first, so id and organization are set before task
        /// type and data status; with the shorter constructor those two keep their enum defaults.
        /// </summary>
        public ReportSyncStatusInformation(int id, string orgId, TaskType taskType, DataStatusType dataStatusType)
            : this(id, orgId)
        {
            TaskType = taskType;
            DataStatusType = dataStatusType;
        }

        public int Id { get; set; }

        public string OrganizationId { get; set; }

        public int TotalDataCount { get; set; }

        public int DownloadedDataCount { get; set; }

        public System.DateTime ModifiedTime { get; set; }

        public System.DateTime CreatedTime { get; set; }

        public TaskType TaskType { get; set; }

        public DataStatusType DataStatusType { get; set; }
    }
}
