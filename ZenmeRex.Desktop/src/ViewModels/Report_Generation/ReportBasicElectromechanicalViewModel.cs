/*
 * Electromechanical report widget that reuses every building diagnostic pass-through property
 * unchanged.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportBasicElectromechanicalViewModel : ReportBasicBuildingDiagnosticViewModel
    {
       
        public ReportBasicElectromechanicalViewModel()
        {
        }
    }
}
