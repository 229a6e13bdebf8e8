/*
 * Wraps a resistance graph view model for the EEVE report and builds it from measurement ids and
 * the report service.
 */
using System.Collections.Generic;
using System.Linq;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Reports;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// ViewModel for Resitance graph used in EEVE Report
    /// </summary>
    public class EeveeResistanceGrpahViewModel : ReportTemplateUtilizationViewModelBase
    {
        public EeveeResistanceGrpahViewModel(IList<string> measIds, IReportService _reportService)
        {
            // ToList copies the ids, so later changes to the caller's list don't reach the graph;
            // a null list throws here.
            ViewModel = new ResistanceGraphViewModel(measIds.ToList(), _reportService);
        }

        private ResistanceGraphViewModel _vm;

        public ResistanceGraphViewModel ViewModel
        {
            get
            {
                return _vm;
            }
            set
            {
                _vm = value;
                RaisePropertyChanged(nameof(ViewModel));
            }
        }

    }
}
