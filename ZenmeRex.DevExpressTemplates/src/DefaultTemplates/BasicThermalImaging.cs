namespace ZenmeRex.DevExpressTemplates.DefaultTemplates
{
    /// <summary>
    /// System default layout of the basic thermal imaging report.
    /// Its designer layout is not in the sources, so it starts without bands;
    /// DevExpressSystemDefaultTemplates names it and serializes it.
    /// </summary>
    public class BasicThermalImaging : DevExpress.XtraReports.UI.XtraReport
    {
    }
}
