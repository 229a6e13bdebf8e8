/*
 * Declares template extraction from widget style view models over ReportPageBase, either as a
 * string or as an AdvanceReportBasic composite. It also declares a generic Serialize for types
 * with a parameterless constructor.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services
{
    public interface ITemplateExtractorService
    {
        string GenerateTemplate(IEnumerable<IWidgetStyleInfo<ReportPageBase>> viewModels);
        AdvanceReportBasic GenerateCompositeTemplate(IEnumerable<IWidgetStyleInfo<ReportPageBase>> viewModels);
        string Serialize<T>(T data) where T : new();
    }
}
