/*
 * A left-pane wrapper that exposes a ReportSettingsBaseViewModel through ViewModel. The preview
 * view model subscribes to that inner model's OnItemSelected, so ViewModel must be set before the
 * preview is constructed.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels
{
    public class ReportSettingsLeftPaneBaseViewModel : ZenmeRexViewModelBase, IReportSettingsLeftPaneBaseViewModel
    {
        public ReportSettingsBaseViewModel ViewModel { get; set; }

        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
        public ReportSettingsLeftPaneBaseViewModel() : base()
        {

        }
    }
}
