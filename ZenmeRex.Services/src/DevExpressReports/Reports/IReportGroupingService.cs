/*
 * Returns the IReportGrouping implementation that callers use for report grouping.
 */
namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public interface IReportGroupingService
    {
         IReportGrouping GetReportGrouping();
    }
}
