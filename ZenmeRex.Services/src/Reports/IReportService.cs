/*
 * Report lookups keyed by a template id or by measurement detail ids. It gives the report type for
 * a template, plus test-result data and resistance graph models for a list of detail ids. It also
 * maps each measurement id to its MeasurementCategory.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using System.Collections.Generic;

namespace ZenmeRex.Services.Reports
{
    public interface IReportService
    {
        ReportType GetReportTypeOnTemplateId(string templateId);

        IList<IEeveeTestResultsTableReportData> GetTestResultsReportDataForEeeve(List<string> detailIds);

        List<ModelEntities.CnxModelEntities.Interface.IResistanceGraphModel> GetResistanceGraphModel(List<string> detailIds);

        /// <summary>
        /// Retreive the list of measurements in Cloud and UNR 
        /// </summary>
        /// <param name="measurements"></param>
        /// <returns></returns>
        Dictionary<string, MeasurementCategory> RetreiveMeasurementCategoryForMeasurements(IList<string> measurements);
    }
}
