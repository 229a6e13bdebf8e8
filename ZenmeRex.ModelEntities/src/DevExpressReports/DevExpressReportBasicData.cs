/*
 * Carries only the shared template and report metadata, under the IDevExpressReportBasicData
 * interface.
 */
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.ModelEntities.DevExpressReports
{
    public class DevExpressReportBasicData : DevExpressTemplateReportCommonData, IDevExpressReportBasicData
    {
    }
}
