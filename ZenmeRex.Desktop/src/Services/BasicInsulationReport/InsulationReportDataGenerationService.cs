/*
 * Fills insulation test-result tables for a report. PopulateReportData runs through GetReportData
 * and creates the helper. Then, for every test-results table among the view models, it asks the
 * helper for first-page rows and wraps each row as a table cell. GetExtraPages and GetModel both
 * read the helper and the stored ids, so they work only after GetReportData has run.
 */
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.Desktop.Services.Base;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Helpers;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;

namespace ZenmeRex.Desktop.Services.BasicInsulationReport
{
    public class InsulationReportDataGenerationService : BaseReportDataGenerationService
    {
        #region Properties
        private IBasicInsulationReportHelper _basicInsulationreprotHelper;
        #endregion

        #region Overrides
        protected override void OnDispose()
        {
            base.OnDispose();
        }
        #endregion

        #region Override Functions
        protected override void PopulateReportData()
        {
            _basicInsulationreprotHelper = new BasicInsulationReportHelper();

            // GetModel is called again for each table, so each table gets its own freshly prepared
            // set of rows built from the same ids.
            foreach (var model in _thermalReportMeasurementViewModelData.Values)
            {
                if (model is EeveeReportTestResusltsTableViewModel)
                {
                    var testResulttable = model as EeveeReportTestResusltsTableViewModel;

                    foreach (var EeveeTestResultTableModel in GetModel())
                    {
                        testResulttable.TableCellViewModels.Add(
                            new EeveeReportTestResultsTableCellModel(EeveeTestResultTableModel));
                    }
                }
            }
        }
        #endregion

        #region Public Function
        /// <summary>
        /// Call this function at initial. It will prepare a list of EeveeReportTestResusltsTableViewModel 
        /// Which will consist of the measurement which should be generated on the page 2.
        /// </summary>
        public List<EeveeReportTestResusltsTableViewModel> GetExtraPages()
        {
            // Hands the helper a copy of the stored ids list made by ToList, not the stored list
            // itself.
            return _basicInsulationreprotHelper.PrepareExtraModels(_measurementDetailIds.ToList());
        }

        /// <summary>
        /// Call this function to populate the first page with the values.
        /// </summary>
        public List<IEeveeTestResultsTableReportData> GetModel()
        {
            // Like GetExtraPages, this needs the helper that PopulateReportData creates; before
            // that the helper field is null.
            return _basicInsulationreprotHelper.PrepareFirstPageModel(_measurementDetailIds.ToList());
        }

        #endregion
    }
}
