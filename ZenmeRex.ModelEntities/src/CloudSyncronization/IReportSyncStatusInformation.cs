/*
 * Tracks report sync progress for one organization: total and downloaded counts, creation and
 * modification times, task type and data status type.
 */
using ZenmeRex.Utils;

using System;

namespace ZenmeRex.ModelEntities.CloudSyncronization
{
    public interface IReportSyncStatusInformation
    {
        int Id { get; }
        string OrganizationId { get; set; }
        int TotalDataCount { get; set; }
        int DownloadedDataCount { get; set; }
        DateTime ModifiedTime { get; set; }
        DateTime CreatedTime { get; set; }
        TaskType TaskType { get; set; }
        DataStatusType DataStatusType { get; set; }
    }
}
