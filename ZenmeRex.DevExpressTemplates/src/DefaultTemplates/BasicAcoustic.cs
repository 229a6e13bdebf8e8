namespace ZenmeRex.DevExpressTemplates.DefaultTemplates
{
    /// <summary>
    /// System default layout of the basic acoustic imaging report.
    /// Its designer layout is not in the sources, so it starts without bands;
    /// DevExpressSystemDefaultTemplates names it and serializes it.
    /// </summary>
    public class BasicAcoustic : DevExpress.XtraReports.UI.XtraReport
    {
    }
}
