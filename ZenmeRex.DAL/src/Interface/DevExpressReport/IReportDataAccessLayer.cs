using ZenmeRex.ModelEntities;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.DevExpressReports;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;

namespace ZenmeRex.DAL.Interface.DevExpressReport
{
    /// <summary>
    /// Data access for reports that are not DevExpress template reports, kept in the local store
    /// with a LocalDataStatus so they can be synchronised. The create, update, delete-state and
    /// data-status methods change that status, and FetchNonDevExpressReportsOnDataStatus and
    /// IsModifiedReportsAvailableToUpload read it back per organisation to choose what to upload.
    /// Deletion is expressed as a state change through UpdateNonDevExpressReportToDeleteState
    /// rather than a row removal, so a deleted report still exists locally until sync handles it.
    /// GetPdfFilePathFromReportId gives the stored path of the rendered file for a report id.
    /// </summary>
    public interface IReportDataAccessLayer
    {
        /// <summary>
        /// Gets the data status for nonall Express report.
        /// </summary>
        /// <param name="reportId">The report identifier.</param>
        /// <returns>Returns the local data status of the given report</returns>
        LocalDataStatus GetDataStatusForNonDevExpressReport(string reportId);

        /// <summary>
        /// Determines whether [is non dev express report available] [the specified report identifier].
        /// </summary>
        /// <param name="reportId">The report identifier.</param>
        /// <returns>Returns true if given non all express report is available</returns>
        bool IsNonDevExpressReportAvailable(string reportId);

        /// <summary>
        /// Creates the non dev express report.
        /// </summary>
        /// <param name="reportData">The report data.</param>
        /// <returns>Returns true if non express report is created for given report file</returns>
        bool CreateNonDevExpressReport(INonDevExpressReportData reportData);

        /// <summary>
        /// Updates the non dev express report.
        /// </summary>
        /// <param name="reportData">The report data.</param>
        /// <returns>Returns true if non dev express report is updated,Otherwise false</returns>
        bool UpdateNonDevExpressReport(INonDevExpressReportData reportData);

        /// <summary>
        /// Updates the non dev express report to delete state.
        /// </summary>
        /// <param name="reportData">The report data.</param>
        /// <returns>Returns true if non Exoress report is deleted successfully,Otherwise false</returns>
        bool UpdateNonDevExpressReportToDeleteState(IDevExpressTemplateReportCommonData reportData);

        /// <summary>
        /// Updates the non dev express report data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="reportId">The report identifier.</param>
        /// <returns>Returns true if non Express report data status is updated ,Otherwise false</returns>
        bool UpdateNonDevExpressReportDataStatus(LocalDataStatus dataStatus, string reportId);

        /// <summary>
        /// Fetches the non dev express reports on data status.
        /// </summary>
        /// <param name="dataStatus">The data status.</param>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Returns the list of non all express report based on data status</returns>
        IList<INonDevExpressReportData> FetchNonDevExpressReportsOnDataStatus(LocalDataStatus dataStatus, string orgId);

        /// <summary>
        /// Determines whether [is modified reports available to upload] [the specified org identifier].
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is modified reports available to upload] [the specified org identifier]; otherwise, <c>false</c>.
        /// </returns>
        bool IsModifiedReportsAvailableToUpload(string orgId);

        /// <summary>
        /// Gets the pdf path.
        /// </summary>
        /// <param name="reportId">The report identifier.</param>
        /// <returns>Returns the path of pdf file</returns>
        string GetPdfFilePathFromReportId(string reportId);
    }
}
