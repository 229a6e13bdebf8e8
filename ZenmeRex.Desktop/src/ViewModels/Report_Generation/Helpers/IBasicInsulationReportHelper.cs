using System.Collections.Generic;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.Helpers
{
    /// <summary>
    /// Builds the insulation test tables of a basic insulation report from measurement ids.
    /// </summary>
    public interface IBasicInsulationReportHelper
    {
        /// <summary>
        /// Will retrun the EeveeReportTestResusltsTableViewModel list for first page
        /// </summary>
        /// <param name="measIds"></param>
        /// <returns></returns>
        List<IEeveeTestResultsTableReportData> PrepareFirstPageModel(List<string> measIds);

        /// <summary>
        /// Will create a viewMoedel for Reports Insulation Test section.
        /// </summary>
        /// <param name="measIds"></param>
        /// <returns></returns>
        List<EeveeReportTestResusltsTableViewModel> PrepareExtraModels(List<string> measIds);
    }
}
