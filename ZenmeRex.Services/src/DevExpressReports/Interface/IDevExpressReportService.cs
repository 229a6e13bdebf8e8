using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Services.DevExpressReports.Interface
{
    /// <summary>
    /// interface to exploit DevExpress Report processing.
    /// </summary>
    public interface IDevExpressReportService
    {
        /// <summary>
        /// Method to create new Report.
        /// </summary>
        /// <param name="measureementIds">Id's for measurements to included in report.</param>
        /// <param name="templateId">Report Template Id.</param>
        IDevExpressReport CreateDevExpressReport(IList<string> measureementIds, string templateId);

        /// <summary>
        /// Method to save a Report.
        /// </summary>
        /// <param name="report"></param>
        /// <returns>true if report was saved successfully.</returns>
        bool SaveReport(IDevExpressReport report);

        /// <summary>
        /// Method to fetch active and archived DevExpress reports
        /// </summary>
        IEnumerable<IDevExpressTemplateReportCommonData> FetchActiveReportsForCurrentUser();
        
        /// <summary>
        /// Method to fetch templates
        /// </summary>
        IEnumerable<IDevExpressTemplateReportCommonData> FetchDevExpressTemplates();

        /// <summary>
        /// Method to Delete a report.
        /// </summary>
        /// <param name="reportData"></param>
        /// <returns></returns>
        bool DeleteReport(IDevExpressTemplateReportCommonData reportData);

        /// <summary>
        /// Method to delete a template.
        /// </summary>
        /// <param name="templateData"></param>
        /// <returns></returns>
        bool DeleteTemplate(IDevExpressTemplateReportCommonData templateData);

        /// <summary>
        /// Method to open a report given its identifier.
        /// </summary>
        IDevExpressReport OpenReport(string reportId);

        /// <summary>
        /// Method to download a report as either PDF/Excel/Word/Image file.
        /// </summary>
        /// <param name="reportId"></param>
        /// <param name="path"></param>
        /// <param name="exportFormat"></param>
        void DownloadReport(string reportId, string path, ReportExportOptions exportFormat);

        /// <summary>
        /// Retrieve pdf path from a report id
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        string GetPdfFilePathFromReportId(string reportId);

        /// <summary>
        /// Save the custom report as a template to the databse
        /// </summary>
        /// <param name="report"></param>
        /// <param name="name"></param>
        void SaveAsTemplate(IDevExpressReport report, string name);
        
        /// <summary>
        /// Save the Prexisting custom Template
        /// </summary>
        /// <param name="report"></param>
        /// <param name="reportType"></param>
        /// <param name="name"></param>
        void SaveCustomTemplate(DevExpress.XtraReports.UI.XtraReport report, ModelEntities.ReportGeneration.ReportType reportType, string name);

        /// <summary>
        /// Event to represent whether a new Report has been added in IDevExpressTemplateReportCommonData format.
        /// </summary>
        event EventHandler<IDevExpressTemplateReportCommonData> OnDevExpressReportAddition;

        /// <summary>
        /// Event to represent whether a Report has been updated in IDevExpressTemplateReportCommonData format.
        /// </summary>
        event EventHandler<IDevExpressTemplateReportCommonData> OnDevExpressReportUpdation;

        /// <summary>
        /// Event to represent whether a new Template has been added.
        /// </summary>
        event EventHandler OnDevExpressTemplateAddition;

    }
}
