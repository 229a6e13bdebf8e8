/*
 * Returns the IReportSorting implementation that callers use for report sorting.
 */
namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public interface IReportSortingService
    {
         IReportSorting GetReportSorting();
    }
}
