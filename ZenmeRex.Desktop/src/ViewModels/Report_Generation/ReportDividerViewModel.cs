/*
 * Divider widget that saves as a tag item typed DIVIDER.
 */
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportDividerViewModel:ReportTemplateUtilizationViewModelBase
    {
        public ReportDividerViewModel() { }
        public override AdvanceReportTagItem GetWidgetInfo()
        {
            var advanceReportTagItem=new AdvanceReportTagItem(base.GetWidgetInfo());
            // Chained assignment sets both Type and SelectionType to DIVIDER; other fields stay as
            // copied from the base item.
            advanceReportTagItem.Type = advanceReportTagItem.SelectionType = "DIVIDER";
            return advanceReportTagItem;
                       
        }
    }
}
