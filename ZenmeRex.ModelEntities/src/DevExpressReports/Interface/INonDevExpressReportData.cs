namespace ZenmeRex.ModelEntities.DevExpressReports.Interface
{
    /// <summary>
    /// A report kept outside DevExpress, identified by ReportTypeId.
    /// </summary>
    public interface INonDevExpressReportData : IDevExpressTemplateReportCommonData
    {
        string ReportTypeId { get; set; }

        string OrganizationId { get; set; }

        //This is used only in some cases while downloading a non devxpress report
        //devexpress reports will not have values in it
        string PdfDataFile { get; set; }
    }
}
