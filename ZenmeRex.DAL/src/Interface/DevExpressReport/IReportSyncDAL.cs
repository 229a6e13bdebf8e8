using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.Utils;

namespace ZenmeRex.DAL.Interface.DevExpressReport
{
    /// <summary>
    /// Keeps per-organisation progress of report synchronisation: a row id, an offset into the
    /// modified report list and an if-modified-since time. Get, Add and Update work on the whole
    /// status record keyed by organisation, task type and data status type, while the offset and
    /// time methods change single fields of that record. GetUpdateModifiedReportOffset follows the
    /// try pattern: it returns false when no usable offset is stored, and the out value should then
    /// not be relied on. The offset and the if-modified-since time together let a paged download
    /// resume where it stopped.
    /// </summary>
    public interface IReportSyncDAL
    {
        /// <summary>
        /// Gets the report synchronize status information.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="taskType">Type of the task.</param>
        /// <param name="dataStatusType">Type of the data status.</param>
        /// <returns>Returns IReportSyncStatusInformation isntance</returns>
        IReportSyncStatusInformation GetReportSyncStatusInformation(string orgId, TaskType taskType, DataStatusType dataStatusType);

        /// <summary>
        /// Updates the report sync status information.
        /// </summary>
        /// <param name="reportSyncStatusInfo">The report synchronize status information.</param>
        /// <returns>Returns true if IReportSyncInformation is created,otherwise false</returns>
        bool UpdateReportSyncStatusInformation(IReportSyncStatusInformation reportSyncStatusInfo);

        /// <summary>
        /// Adds the report sync status information.
        /// </summary>
        /// <param name="reportSyncStatusInfo">The report synchronize status information.</param>
        /// <returns>Returns true if report sync information added,otherwise false</returns>
        bool AddReportSyncStatusInformation(IReportSyncStatusInformation reportSyncStatusInfo);

        /// <summary>
        /// Gets the report synchronize status information identifier.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Returns the sync information ID</returns>
        int GetReportSyncStatusInformationId(string orgId);

        /// <summary>
        /// Updates the modified report offset.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Returns true if offset offset is upadted based on org,otherwise false</returns>
        bool UpdateModifiedReportOffset(int offset, string orgId);

        /// <summary>
        /// Gets if modified since from report sync information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <returns>Returns the time in timestamp based on report info</returns>
        System.DateTime GetIfModifiedSinceFromReportSyncInfo(string orgID);

        /// <summary>
        /// Gets the update modified report offset.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="offset">The offset.</param>
        /// <returns>Returns true if valid offset is based of org id</returns>
        bool GetUpdateModifiedReportOffset(string orgID, out int offset);

        /// <summary>
        /// Sets if modified since in report sync status information.
        /// </summary>
        /// <param name="orgID">The org identifier.</param>
        /// <param name="time">The time.</param>
        /// <returns>Returns true if time is updated in sync informaion</returns>
        bool SetIfModifiedSinceInReportSyncStatusInformation(string orgID, System.DateTime time);
    }
}
