/*
 * Splits test-result rows across report pages. PrepareFirstPageModel fetches the rows for the
 * given measurement ids through IReportService, caches them, sets the first-page capacity and
 * returns the first page's slice. PrepareExtraModels then cuts the remaining cached rows into
 * full-page tables. It ignores its own measIds argument and relies on that earlier call: without
 * it, the cache is empty, the capacity is 0, and it returns an empty list.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation.Helpers
{
    using Catel.IoC;
    using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
    using ZenmeRex.Services.Reports;
    using System.Collections.Generic;
    using System.Linq;

    public class BasicInsulationReportHelper : IBasicInsulationReportHelper
    {
        private readonly IReportService _reportService;
        List<IEeveeTestResultsTableReportData> _testResulttableDataList;
        /// <summary>
        /// Set only by PrepareFirstPageModel; stays 0 until then.
        /// </summary>
        private int _maximunRowsInFirstPage;
        private int _maximumRowsInFullPage;


        private bool IsExtraPageRequired()
        {
            if (_testResulttableDataList.Count > _maximunRowsInFirstPage)
            {
                return true;
            }
            return false;
        }

        private void SetMaximumRowsInFullPage()
        {
            // 760 / 45 ≈ 16.89, and Convert.ToInt32 rounds to the nearest whole number, giving 17
            // rows per full page.
            _maximumRowsInFullPage = System.Convert.ToInt32(760d / 45d);
        }



        public BasicInsulationReportHelper()
        {
            // The report service is resolved from Catel's default ServiceLocator once, at
            // construction.
            _reportService = (IReportService)ServiceLocator.Default.ResolveType(typeof(IReportService));
            _testResulttableDataList = new List<IEeveeTestResultsTableReportData>();
            this.SetMaximumRowsInFullPage();
        }
        public List<IEeveeTestResultsTableReportData> PrepareFirstPageModel(List<string> measIds)        
        {
            // Replaces any previously cached rows, so calling this again with other ids changes
            // what PrepareExtraModels will page.
            _testResulttableDataList = _reportService.GetTestResultsReportDataForEeeve(measIds).ToList();

            double appariBoardHeight = System.Convert.ToInt32(335d);

            //max row in first page
            _maximunRowsInFirstPage = System.Convert.ToInt32(appariBoardHeight / 45);

            if(_testResulttableDataList.Count> _maximunRowsInFirstPage)
            {
                return _testResulttableDataList.Take(_maximunRowsInFirstPage).ToList();
            }
            else
            {
                return _testResulttableDataList;
            }
        }

        /// <summary>
        /// Example with 30 cached rows: the first page holds rows 0–6; this loop then starts at
        /// index 7, takes rows 7–23 (17 rows), then rows 24–29 (6 rows), and stops at index 41,
        /// giving two extra tables.
        /// </summary>
        public List<EeveeReportTestResusltsTableViewModel> PrepareExtraModels(List<string> measIds)
        {
            List<EeveeReportTestResusltsTableViewModel> extraPageTableViewModels = new List<EeveeReportTestResusltsTableViewModel>();
            int minIndex=_maximunRowsInFirstPage;
            if (IsExtraPageRequired())
            { 
            while (minIndex < _testResulttableDataList.Count)
            {
                List<IEeveeTestResultsTableReportData> eeveeTestResultsTable
                       = _testResulttableDataList.Skip(minIndex).Take(_maximumRowsInFullPage).ToList();

                EeveeReportTestResusltsTableViewModel eeveeReportTestResusltsTableViewModel
                        = new EeveeReportTestResusltsTableViewModel(false);
           
                // Every extra table uses the same fixed full-page size and position.
                eeveeReportTestResusltsTableViewModel.Height = 835;
                eeveeReportTestResusltsTableViewModel.Width =680;
                eeveeReportTestResusltsTableViewModel.X = 3;
                eeveeReportTestResusltsTableViewModel.Y = 0;
            

                foreach (IEeveeTestResultsTableReportData data in eeveeTestResultsTable)
                {
                    eeveeReportTestResusltsTableViewModel.TableCellViewModels.Add(new EeveeReportTestResultsTableCellModel(data));
                }

                extraPageTableViewModels.Add(eeveeReportTestResusltsTableViewModel);
                    minIndex= minIndex+ _maximumRowsInFullPage;
                }
            }

            return extraPageTableViewModels;
        }
    }
}
