/*
 * Chooses a sorting strategy from the report type fixed at construction. The three thermal types
 * share the thermal sorting, while basic acoustic and basic insulation each get their own.
 */
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.DevExpressReports.Reports.Sorting;

namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public class ReportSortingService : IReportSortingService
    {
        private ReportType _reportType;

        public ReportSortingService(ReportType reportType)
        {
            this._reportType = reportType;
        }

        public IReportSorting GetReportSorting()
        {
            switch (_reportType)
            {
                case ReportType.DevExpress_BASIC_THERMAL:
                case ReportType.MultiDispThermalReport:
                case ReportType.MultiTspThermalReport:
                    return new BasicThermalReportSorting();

                case ReportType.DevExpress_BASIC_ACOUSTIC:
                    return new BasicAcousticReportSorting();

                case ReportType.DevExpress_BASIC_INSULATION:
                    return new BasicInsulationReportSorting();

                default:
                    // Any other report type gets no sorter, so callers must check for null before
                    // calling DoSorting. A new instance is returned on each call.
                    return null;
            }
        }
    }
}
