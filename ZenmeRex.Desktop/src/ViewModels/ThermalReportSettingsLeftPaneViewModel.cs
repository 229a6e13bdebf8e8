/*
 * Left settings pane of a thermal report preview; it builds one ThermalReportSettingsViewModel
 * titled with the localized report-content text and disposes it along with itself.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.ReportGeneration;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ThermalReportSettingsLeftPaneViewModel : ReportSettingsLeftPaneBaseViewModel
    {
        protected override void OnDispose(bool disposing)
        {
            // The inner settings view model is disposed before base cleanup; the null check skips
            // it when none was set.
            ViewModel?.Dispose();
            base.OnDispose(disposing);
        }

        public ThermalReportSettingsLeftPaneViewModel(IList<string> thermalMeasurementDetailIds, IList<string> nonThermalMeasurementDetailIds, string templateSelected, ReportType reportType, bool isForTestProcess = false)
        {
            ViewModel = new ThermalReportSettingsViewModel(LanguageLookup.GetString("REPORT_CONTENT"), thermalMeasurementDetailIds, nonThermalMeasurementDetailIds, templateSelected, reportType, isForTestProcess);
        }
    }
}
