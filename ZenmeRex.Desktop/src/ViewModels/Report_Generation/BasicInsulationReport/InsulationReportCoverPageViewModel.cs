/*
 * Provides a cover-page view model that adds no behaviour of its own to its base; its dispose
 * override only hands the disposing flag to the base class.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BasicInsulationReport
{
    using ZenmeRex.Base.Default;
    using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;

    public class InsulationReportCoverPageViewModel : CoverPageBaseViewModel
    {
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
    }
}
