/*
 * Declares report read queries keyed by organization or report id. They cover sync status records,
 * non-DevExpress reports filtered by LocalDataStatus, and PDF path lookup.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// The IReportReadDataManager interface
    /// </summary>
    public interface IReportReadDataManager
    {
        LocalDataStatus GetDataStatusForNonDevExpressReport(
            string reportId);

        bool IsNonDevExpressReportAvailable(string reportId);

        /// <summary>
        /// A lookup needs all three values: the organization id, a TaskType and a DataStatusType.
        /// </summary>
        IReportSyncStatusInformation GetReportSyncStatusInformation(
            string orgId,
            TaskType taskType,
            DataStatusType dataStatusType);

        int GetReportSyncStatusInformationId(string orgId);

        /// <summary>
        /// Delivers the offset through the out parameter together with a bool result, so one call
        /// yields both values.
        /// </summary>
        bool GetUpdateModifiedReportOffset(
            string orgId,
            out int _offset);

        DateTime GetIfModifiedSinceFromReportSyncInfo(
            string orgId);

        /// <summary>
        /// Filters by both a LocalDataStatus and an organization id.
        /// </summary>
        IList<INonDevExpressReportData> FetchNonDevExpressReportsOnDataStatus(
            LocalDataStatus dataStatus, string orgId);

        bool IsModifiedReportsAvailableToUpload(string orgId);

        string GetPdfFilePathFromReportId(
            string reportId);
    }
}
