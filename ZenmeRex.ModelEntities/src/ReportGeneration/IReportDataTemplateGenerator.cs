/*
 * Builds a WPF DataTemplate for each advance report section, namely cover page, table of contents,
 * summary and measurements, each from that section's own model object.
 */
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Windows;

namespace ZenmeRex.ModelEntities.ReportGeneration
{
    public interface IReportDataTemplateGenerator
    {
        DataTemplate GetCoverPageTemplate(AdvanceReportCoverPage coverPage);
        
        DataTemplate GetTableOfConentsTemplate(AdvanceReportTOC tableOfConents);

        DataTemplate GetSummaryTemplate(AdvanceReportSummary summary);

        DataTemplate GetMeasurmentsTemplate(AdvanceReportMeasurement measurements);
    }
}
