/*
 * Internal grid widget whose behaviour comes entirely from ReportGridViewModel.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    class ReportGridAdditionalViewModel : ReportGridViewModel
    {
        public ReportGridAdditionalViewModel()
        {
        }
    }
}
