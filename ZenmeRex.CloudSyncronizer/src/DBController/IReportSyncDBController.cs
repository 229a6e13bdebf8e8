using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.CloudSyncronizer.DBController
{
    /// <summary>
    /// This Interface is used to Abstracted the DataBase Actions With The Report Syncronizer DB Controller
    /// </summary>
    public interface IReportSyncDBController
    {
        #region Report Sync Data
        /// <summary>
        /// This Method will Get the Report Sync Status Information from Database
        /// </summary>
        /// <param name="orgId">Organisation Id</param>
        /// <param name="taskType">Task Type</param>
        /// <param name="dataStatusType">Data Status Type</param>
        /// <returns>Report Sync Status Information(Local object)</returns>
        IReportSyncStatusInformation GetReportSyncStatusInformation(string orgId, TaskType taskType, DataStatusType dataStatusType);

        /// <summary>
        /// This Method will Update the Report Sync Status Information to Database
        /// </summary>
        /// <param name="data">Report Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool UpdateReportSyncStatusInformation(IReportSyncStatusInformation data);

        /// <summary>
        /// This Method will Add the Report Sync Status Information to Database
        /// </summary>
        /// <param name="data">Report Sync Status Information</param>
        /// <returns>Returns True for Success and False if Fails</returns>
        bool AddReportSyncStatusInformation(IReportSyncStatusInformation data);

        /// <summary>
        /// This Method will Get the Report Sync Status ID from Database
        /// </summary>
        /// <param name="data">Report Sync Status Information</param>
        /// <returns>Returns the Report Sync Status ID</returns>
        int GetReportSyncStatusInformationId(IReportSyncStatusInformation data);
        #endregion

        #region Report Data Synchronization Support
        /// <summary>
        /// This Method will Update the Modified Report Offset
        /// </summary>
        /// <param name="offset">Offset</param>
        /// <param name="orgId">Organisation Id</param>
        /// <returns>Returns True for Success and False if Failed</returns>
        bool UpdateModifiedReportOffset(int offset, string orgId);

        /// <summary>
        /// This Method will Get the Last Modified Time for the Report Service
        /// </summary>
        /// <param name="orgID">Organisation Id</param>
        /// <returns>Returns last modified time for report service</returns>
        DateTime GetServiceLastModifiedTime(string orgID);

        /// <summary>
        /// This Method will Get the Modified Report Offset
        /// </summary>
        /// <param name="orgID">Organisation Id</param>
        /// <param name="offset">Offset</param>
        /// <returns>Returns True for Success and False if Failed</returns>
        bool GetUpdateModifiedReportOffset(string orgID, out int offset);

        /// <summary>
        /// Sets the last Modified time into the ReportSyncStatus table
        /// </summary>
        /// <param name="orgID">Organization Id</param>
        /// <param name="lastModified">Date time for modified change</param>
        /// <returns>Returns the boolean value</returns>
        bool SetIfModifiedSinceInReportSyncStatusInformation(string orgID, DateTime lastModified);
        #endregion
    }
}
