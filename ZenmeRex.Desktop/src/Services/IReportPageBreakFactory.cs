using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using System.Collections.Generic;


namespace ZenmeRex.Desktop.Services
{
    /// <summary>
    /// Defines the <see cref="IReportPageBreakFactory" />.
    /// </summary>
    internal interface IReportPageBreakFactory
    {
        /// <summary>
        /// Maps a group key to the widget ids in that group. The paginator looks up notes ids here
        /// to decide whether notes continue below other widgets or start a fresh page.
        /// </summary>
        Dictionary<string, List<string>> WidgetsOrder { get; set; }

        /// <summary>
        /// The GetReportPages.
        /// </summary>
        /// <param name="id">The id<see cref="string"/>.</param>
        /// <param name="reportData">The reportData<see cref="Dictionary{string, ReportTemplateUtilizationViewModelBase}"/>.</param>
        /// <returns>The <see cref="List{ThermalReportPreviewContentBaseViewModel}"/>.</returns>
        List<ThermalReportPreviewContentBaseViewModel> GetReportPages(string id, Dictionary<string, ReportTemplateUtilizationViewModelBase> reportData);
    }
}
