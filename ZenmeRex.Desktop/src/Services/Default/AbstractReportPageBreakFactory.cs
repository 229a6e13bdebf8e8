/*
 * Base IReportPageBreakFactory whose GetReportPages returns an empty list, so subclasses must
 * override it to produce pages. WidgetsOrder is never set here and stays null until assigned.
 */
using ZenmeRex.Desktop.ViewModels;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services.Default
{
    public abstract class AbstractReportPageBreakFactory : IReportPageBreakFactory
    {
        #region constructors

        public AbstractReportPageBreakFactory() { }

        #endregion

        #region Properties

        public virtual Dictionary<string, List<string>> WidgetsOrder { get; set; }


        #endregion
        public virtual List<ThermalReportPreviewContentBaseViewModel> GetReportPages(string id, Dictionary<string, ViewModels.Report_Generation.ReportTemplateUtilizationViewModelBase> reportData)
        {
            return new List<ThermalReportPreviewContentBaseViewModel>();
        }
    }
}
