namespace ZenmeRex.ModelEntities.DevExpressReports.Interface
{
    /// <summary>
    /// Report metadata without the template and rendered content.
    /// </summary>
    public interface IDevExpressReportBasicData : IDevExpressTemplateReportCommonData
    {
    }
}
