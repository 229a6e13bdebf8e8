using Catel.IoC;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using System.Collections.Generic;

namespace ZenmeRex.Services.Reports.Default
{
    /// <summary>
    /// Maps stored template types to report types and passes test-data queries through to the data
    /// access layer.
    /// </summary>
    public class ReportService : IReportService
    {
        private readonly IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// constructor needed to resolve entity service
        /// </summary>
        public ReportService()
        {            
            // The data access layer is resolved through Catel's service locator, so
            // IDatabaseAccessFactory must already be registered when this is constructed.
            var dataAccessFactory = this.GetServiceLocator().ResolveType<ZenmeRex.DAL.Factory.IDatabaseAccessFactory>();
            _dataAccessLayer = dataAccessFactory.GetDataAccessLayer<IDataAccessLayer>();
        }

        /// <summary>
        /// To get the layout name of the report , given the detail id. 
        /// Needed for displaying the proper report name in report manager.        
        /// </summary>
        /// <param name="templateId">template id</param>
        /// <returns>the layout name of the report ,given detail id</returns>
        public ReportType GetReportTypeOnTemplateId(string templateId)
        {
            var templateType = _dataAccessLayer.GetTemplateTypeBasedOnId(templateId);
            // Only template types 5, 6 and 7 get their own report type. Every other value is
            // treated as plain TestResults.
            if (templateType == 5)
            {
                return ReportType.EeveTestResults;
            }
            else if (templateType == 6)
            {
                return ReportType.VoltageDropSummary;
            }
            else if (templateType == 7)
            {
                return ReportType.DNVoltageTestResults;
            }
            else
            {
                return ReportType.TestResults;
            }
        }

        /// <summary>
        /// To get the Test data needed for Test report
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public IList<IEeveeTestResultsTableReportData> GetTestResultsReportDataForEeeve(List<string> detailIds)
        {
            // Passes the query straight through. Behaviour for empty or unknown ids depends on the
            // data access layer.
            return _dataAccessLayer.GetTestResultsReportDataForEeeve(detailIds);
        }

        /// <summary>
        /// To get the Test data needed for Test report
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public List<IResistanceGraphModel> GetResistanceGraphModel(List<string> detailIds)
        {
            return _dataAccessLayer.GetResistanceGraphModel(detailIds);
        }

        /// <summary>
        /// The keys are expected to be the measurement ids passed in. Lookup behaviour for
        /// duplicates or missing ids comes from the data access layer.
        /// </summary>
        public Dictionary<string, MeasurementCategory> RetreiveMeasurementCategoryForMeasurements(IList<string> measurements)
        {
           return _dataAccessLayer.RetreiveMeasurementCategoryForMeasurements(measurements);
        }
    }
}
