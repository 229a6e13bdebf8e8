/*
 * Declares report write operations for sync status records and non-DevExpress report records. Each
 * runs on a caller-supplied SQLiteCommand and returns a bool.
 */
using System;
using System.Data.SQLite;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// The IReportDataManager interface
    /// </summary>
    public interface IReportDataManager
    {
        bool AddReportSyncStatusInformation(
            SQLiteCommand cmd,
            IReportSyncStatusInformation data);

        bool UpdateReportSyncStatusInformation(
            SQLiteCommand cmd,
            IReportSyncStatusInformation data);

        /// <summary>
        /// Takes a numeric offset and an organization id instead of a whole sync status object.
        /// </summary>
        bool UpdateSyncReportUpdatedStatus(
            SQLiteCommand cmd,
            int offset,
            string orgId);

        /// <summary>
        /// Stores the given time against an organization's sync status record.
        /// </summary>
        bool SetIfModifiedSinceInReportSyncStatusInformation(
            SQLiteCommand cmd,
            string orgID,
            DateTime time);

        bool CreateNonDevExpressReport(
           SQLiteCommand cmd,
           INonDevExpressReportData reportData);

        bool UpdateNonDevExpressReport(
            SQLiteCommand cmd,
            INonDevExpressReportData reportData);

        /// <summary>
        /// Takes the shared DevExpress template data type rather than INonDevExpressReportData.
        /// </summary>
        bool UpdateNonDevExpressReportToDeleteState(
            SQLiteCommand cmd,
            IDevExpressTemplateReportCommonData reportData);

        /// <summary>
        /// Sets a LocalDataStatus on one report, identified by its string id.
        /// </summary>
        bool UpdateNonDevExpressReportDataStatus(
            SQLiteCommand cmd,
            ModelEntities.LocalDataStatus dataStatus,
            string reportId);
    }
}
