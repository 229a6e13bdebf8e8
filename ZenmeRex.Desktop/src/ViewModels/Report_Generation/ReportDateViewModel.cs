/*
 * Text widget for a report date whose saved tag item is marked as a date selection.
 */
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportDateViewModel : ReportTextViewModel
    {
        public ReportDateViewModel(string textFontFamily,
            string brushName, string textDecorator)
            : base(textFontFamily, brushName, textDecorator)
        {
        }

        public ReportDateViewModel()
        {
        }

        /// <summary>
        /// Copies the base tag item, then the initializer overwrites Value with the displayed text,
        /// Type with TEXT and SelectionType with DATE.
        /// </summary>
        public override AdvanceReportTagItem GetWidgetInfo()
        {

            return new AdvanceReportTagItem(base.GetWidgetInfo())
            {              
                Value = this.DisplatText,
                Type = "TEXT",
                SelectionType = "DATE"
            };
        }
    }
}
