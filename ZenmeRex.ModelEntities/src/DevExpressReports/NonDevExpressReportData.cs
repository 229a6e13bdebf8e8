/*
 * A report entry that does not come from a DevExpress report. It adds a report type id, an
 * organization id and a PDF data file as strings to the shared metadata.
 */
using ZenmeRex.ModelEntities.DevExpressReports.Interface;

namespace ZenmeRex.ModelEntities.DevExpressReports
{
    public class NonDevExpressReportData : DevExpressTemplateReportCommonData, INonDevExpressReportData
    {
        public string ReportTypeId { get; set; }
        public string OrganizationId { get; set; }
        public string PdfDataFile { get; set; }
    }
}
