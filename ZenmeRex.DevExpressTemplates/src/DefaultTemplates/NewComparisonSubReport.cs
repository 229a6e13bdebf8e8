namespace ZenmeRex.DevExpressTemplates.DefaultTemplates
{
    /// <summary>
    /// Layout NewComparisonReport uses as the ReportSource of its two comparison sub-reports, one
    /// for each compared measurement. Its designer layout is not in the sources, so it starts
    /// without bands.
    /// </summary>
    public class NewComparisonSubReport : DevExpress.XtraReports.UI.XtraReport
    {
    }
}
