/*
 * Header or footer text widget that saves as a combo selection tag item.
 */
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportHeaderFooterViewModel:ReportTextViewModel
    {
        public ReportHeaderFooterViewModel(string textFontFamily,
            string brushName, string textDecorator = null)
            : base(textFontFamily, brushName, textDecorator)
        {
        }

        public int FooterType { get; set; }
       
        /// <summary>
        /// Unlike the date widget, Type comes from the widget's Id rather than a fixed string;
        /// FooterType is not written into the item by this override.
        /// </summary>
        public override AdvanceReportTagItem GetWidgetInfo()
        {
            return new AdvanceReportTagItem(base.GetWidgetInfo())
            {
                Value = this.DisplatText,
                Type = this.Id,
                SelectionType = "COMBO"
            };
        }
    }
}
