/*
 * Creates the left settings pane for insulation reports by wrapping an
 * InsulationReportSettingsViewModel titled with the translated REPORT_CONTENT text. The
 * test-process flag passes straight through, and disposal disposes that inner view model before
 * the base.
 */
using System.Text;
using ZenmeRex.UserControls;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BasicInsulationReport
{
    public class InsulationReportSettingsLeftPaneViewModel : ReportSettingsLeftPaneBaseViewModel
    {
        protected override void OnDispose(bool disposing)
        {
            this.ViewModel.Dispose();
            base.OnDispose(disposing);
        }
        public InsulationReportSettingsLeftPaneViewModel(bool isTestProcess)
        {
            this.ViewModel = new InsulationReportSettingsViewModel(LanguageLookup.GetString("REPORT_CONTENT"), isTestProcess);
        }
    }
}
