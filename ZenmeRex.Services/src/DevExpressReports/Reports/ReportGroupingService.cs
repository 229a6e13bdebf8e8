/*
 * Chooses a grouping strategy from the report type fixed at construction. The three thermal types
 * share the thermal grouping and basic acoustic has its own. Any other type, including basic
 * insulation, yields null.
 */
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public class ReportGroupingService : IReportGroupingService
    {
        private ReportType _reportType;

        public ReportGroupingService(ReportType reportType)
        {
            this._reportType = reportType;
        }

        public IReportGrouping GetReportGrouping()
        {
            switch (_reportType)
            {
                case ReportType.DevExpress_BASIC_THERMAL:
                case ReportType.MultiDispThermalReport:
                case ReportType.MultiTspThermalReport:
                    // A new instance is returned on each call.
                    return new BasicThermalReportGrouping();

                case ReportType.DevExpress_BASIC_ACOUSTIC:
                    return new BasicAcousticReportGrouping();
                default:
                    return null;
            }
        }
    }
}
