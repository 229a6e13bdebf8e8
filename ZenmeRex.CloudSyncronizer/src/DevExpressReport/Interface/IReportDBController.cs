using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using System.Collections.Generic;

namespace ZenmeRex.CloudSyncronizer.DevExpressReport.Interface
{
    /// <summary>
    /// This Interface is used to Abstracted the DataBase Actions With The DBController
    /// </summary>
    public interface IReportDBController
    {
        /// <summary>
        /// This Method will Create the Report Data for NonDevExpressReports
        /// </summary>
        /// <param name="reportData">Report Data</param>
        /// <returns>Returns True for Action Performed Sucessfully else False</returns>
        bool CreateNonDevExpressReport(INonDevExpressReportData reportData);

        /// <summary>
        /// This Method will Update the Report Data for the Non DevExpressReports
        /// </summary>
        /// <param name="reportData">Report Data</param>
        /// <returns>Returns True for Action Performed Sucessfully else False </returns>
        bool UpdateNonDevExpressReport(INonDevExpressReportData reportData);

        /// <summary>
        /// This Method will Get the Data Status for the NonDevExpress Reports
        /// </summary>
        /// <param name="reportId">Report Id</param>
        /// <returns>Local Data Status(New, Modified or Unchanged)</returns>
        LocalDataStatus GetDataStatusForNonDevExpressReport(string reportId);

        /// <summary>
        /// This Method is used to Check if Report is Available in Local DB
        /// </summary>
        /// <param name="reportId">Report Id</param>
        /// <returns>True if Report is Available else False</returns>
        bool IsNonDevExpressReportAvailable(string reportId);

        /// <summary>
        /// This Method will Update the Data Status for the NonDevExpressReports
        /// </summary>
        /// <param name="dataStatus">Data Status</param>
        /// <param name="reportId">Report Id</param>
        /// <returns>Returns True for Action Performed Sucessfully else False</returns>
        bool UpdateNonDevExpressReportDataStatus(LocalDataStatus dataStatus, string reportId);

        /// <summary>
        /// Fetch the NonDevExpressReports based on Data Status.. New, Modified or Unchanged
        /// </summary>
        /// <param name="dataStatus">Data Status(New, Modified or Unchanged)</param>
        /// <param name="orgId">Organization ID</param>
        /// <returns>List of Non DevExpress Reports</returns>
        IList<INonDevExpressReportData> FetchNonDevExpressReportsOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// This method will check if there are any modified reports available to upload
        /// </summary>
        /// <param name="orgId">Organization Id</param>
        /// <returns>True if modified reports are available else False</returns>
        bool IsModifiedReportsAvailableToUpload(string orgId);
    }
}
