/*
 * Sets up the insulation report settings pane by storing the title and the test-process flag. It
 * hides the collapse button for each measurement menu item passed to it. On dispose it detaches
 * the item-selected handler from every entry in ViewModels before the base class disposes.
 */
using DevExpress.Mvvm;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BasicInsulationReport
{
    public class InsulationReportSettingsViewModel : ReportSettingsBaseViewModel
    {
        protected override void OnDispose(bool disposing)
        {
            foreach (var vm in ViewModels)
            {
                vm.OnItemSelected -= ThermalReportMenuViewModel_OnItemSelected;
            }
            base.OnDispose(disposing);
        }

        protected override void HandleCollpaseVisibility(ThermalReportMeasurementMenuViewModel measVm)
        {
            measVm.CollapseButtonVisibility = false;
        }

        public InsulationReportSettingsViewModel(string title, bool isForTestProcess)
        {
            Title = title;
            _isForTestProcess = isForTestProcess;
        }
    }
}
