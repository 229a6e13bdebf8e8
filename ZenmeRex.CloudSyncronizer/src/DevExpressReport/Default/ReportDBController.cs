using Catel.IoC;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Interface;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface.DevExpressReport;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.DevExpressReport.Default
{
    /// <summary>
    /// Report database controller
    /// </summary>
    public class ReportDBController : CloudSyncDatabaseControllor, IReportDBController, IReportSyncDBController
    {
        private readonly IReportDataAccessLayer _reportDAL;
        private readonly IReportSyncDAL _reportSyncDAL;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDBController"/> class and
        /// resolve database access layer.
        /// </summary>
        public ReportDBController()
            : base(null)
        {
            // The data access layers are resolved through the Catel service locator at
            // construction, so the factory must be registered before any controller is created.
            var dbFactory = this.ResolveType<IDatabaseAccessFactory>();
            _reportDAL = dbFactory.GetDataAccessLayer<IReportDataAccessLayer>();
            // The same layer object serves both report data and sync status. If it does not also
            // implement the sync interface, this leaves the field null and every sync status
            // method below throws NullReferenceException.
            _reportSyncDAL = _reportDAL as IReportSyncDAL;
        }

        /// <summary>
        /// updates report data
        /// </summary>
        /// <param name="reportData">INonDevExpressReportData</param>
        /// <returns>whether operation succeeded on database</returns>
        public bool UpdateNonDevExpressReport(INonDevExpressReportData reportData)
        {
            return _reportDAL.UpdateNonDevExpressReport(reportData);
        }

        /// <summary>
        /// Creates data item
        /// </summary>
        /// <param name="reportData">the data for non dev express report</param>
        /// <returns>whether operation succeeded on database</returns>
        public bool CreateNonDevExpressReport(INonDevExpressReportData reportData)
        {
            return _reportDAL.CreateNonDevExpressReport(reportData);
        }

        /// <summary>
        /// get the data status for non dev express report
        /// </summary>
        /// <param name="reportId">report id</param>
        /// <returns>data status of the report</returns>
        public LocalDataStatus GetDataStatusForNonDevExpressReport(string reportId)
        {
            return _reportDAL.GetDataStatusForNonDevExpressReport(reportId);
        }

        /// <summary>
        /// is non dev express report available in db
        /// </summary>
        /// <param name="reportId">report id</param>
        /// <returns>whether the report is available</returns>
        public bool IsNonDevExpressReportAvailable(string reportId)
        {
            return _reportDAL.IsNonDevExpressReportAvailable(reportId);
        }

        /// <summary>
        /// Get Report sync status information
        /// </summary>
        /// <param name="orgId">organization Id</param>
        /// <param name="taskType">task type</param>
        /// <param name="dataStatusType">data status type</param>
        /// <returns>returns Report sync status information</returns>
        public IReportSyncStatusInformation GetReportSyncStatusInformation(string orgId, TaskType taskType, DataStatusType dataStatusType)
        {
            return _reportSyncDAL.GetReportSyncStatusInformation(orgId, taskType, dataStatusType);
        }

        /// <summary>
        /// Update Report sync status information
        /// </summary>
        /// <param name="data">sync status information</param>
        /// <returns>returns if report status is updated or not</returns>
        public bool UpdateReportSyncStatusInformation(IReportSyncStatusInformation data)
        {
            return _reportSyncDAL.UpdateReportSyncStatusInformation(data);
        }

        /// <summary>
        /// Add Report sync status information
        /// </summary>
        /// <param name="data">sync status information</param>
        /// <returns>returns if report status is updated or not</returns>
        public bool AddReportSyncStatusInformation(IReportSyncStatusInformation data)
        {
            // The creation time is stamped in UTC here, before the insert, so the caller's value
            // is always overwritten and the stored time does not depend on the machine's time
            // zone.
            data.CreatedTime = DateTime.UtcNow;
            var result = _reportSyncDAL.AddReportSyncStatusInformation(data);
            // The id is read back only after a successful insert. On failure the object keeps its
            // previous id.
            if (result)
            {
                ((ReportSyncStatusInformation)data).Id = GetReportSyncStatusInformationId(data);
            }
            return result;
        }

        /// <summary>
        /// Gets report sync status information id
        /// </summary>
        /// <param name="data">(ReportSyncStatusInformation)ReportSyncStatusInformation</param>
        /// <returns>Database id of ReportSyncStatusInformation</returns>
        public int GetReportSyncStatusInformationId(IReportSyncStatusInformation data)
        {
            // The lookup uses only the organization id, so it relies on there being a single sync
            // status row per organization. With duplicates, which row's id comes back depends on
            // the data layer.
            return _reportSyncDAL.GetReportSyncStatusInformationId(data.OrganizationId);
        }

        /// <summary>
        /// Update the report modified offset
        /// </summary>
        /// <param name="offset">modified offset</param>
        /// <param name="orgId">organization id</param>
        /// <returns>returns whether record is updated</returns>
        public bool UpdateModifiedReportOffset(int offset, string orgId)
        {
            // This stores the paging offset for modified reports per organization, so a later sync
            // can continue from this position instead of starting over.
            return _reportSyncDAL.UpdateModifiedReportOffset(offset, orgId);
        }

        /// <summary>
        /// Sets the ISMODIFIEDSINCE in report sync information.
        /// </summary>
        /// <param name="orgID">Organization Id.</param>
        /// <param name="lastModified">last modified date time of the services.</param>
        /// <returns>value indicating whether the report service ISMODIFIEDSINCE value is set in the database.</returns>
        public bool SetIfModifiedSinceInReportSyncStatusInformation(string orgID, DateTime lastModified)
        {
            return _reportSyncDAL.SetIfModifiedSinceInReportSyncStatusInformation(orgID, lastModified);
        }

        /// <summary>
        /// Gets the service last modified time.
        /// </summary>
        /// <param name="orgID">Organization Id</param>
        /// <returns>Report service LastModified time</returns>
        public DateTime GetServiceLastModifiedTime(string orgID)
        {
            // This reads the value written by SetIfModifiedSinceInReportSyncStatusInformation. The
            // two names differ, but they refer to the same stored timestamp.
            return _reportSyncDAL.GetIfModifiedSinceFromReportSyncInfo(orgID);
        }

        /// <summary>
        /// Gets the report modification offset
        /// </summary>
        /// <param name="orgID">organization id</param>
        /// <param name="offset">current report modification offset</param>
        /// <returns>returns whether record exists or not</returns>
        public bool GetUpdateModifiedReportOffset(string orgID, out int offset)
        {
            // The return value says whether a record exists. When it is false, the offset should
            // not be trusted as a resume position.
            return _reportSyncDAL.GetUpdateModifiedReportOffset(orgID, out offset);
        }

        /// <summary>
        /// Update report data state on device
        /// </summary>
        /// <param name="dataStatus">Data status</param>
        /// <param name="reportId">report Id</param>
        /// <returns>representing the success of the operation</returns>
        public bool UpdateNonDevExpressReportDataStatus(LocalDataStatus dataStatus, string reportId)
        {
            return _reportDAL.UpdateNonDevExpressReportDataStatus(dataStatus, reportId);
        }

        /// <summary>
        /// Fetch reports from database on data status
        /// </summary>
        /// <param name="dataStatus">Data status</param>
        /// <param name="orgId">organization Id</param>
        /// <returns>collection of non dev express reports</returns>
        public IList<INonDevExpressReportData> FetchNonDevExpressReportsOnDataStatus(LocalDataStatus dataStatus, string orgId)
        {
            return _reportDAL.FetchNonDevExpressReportsOnDataStatus(dataStatus, orgId);
        }

        /// <summary>
        /// Determines whether reports are modified and available to upload.
        /// </summary>
        /// <param name="orgId">organization id</param>
        /// <returns><c>true</c> if modified reports are availalbe to upload; otherwise, <c>false</c>.</returns>
        public bool IsModifiedReportsAvailableToUpload(string orgId)
        {
            return _reportDAL.IsModifiedReportsAvailableToUpload(orgId);
        }
    }
}
