namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// Class to hold values for Test Details
    /// </summary>
    public class EeveeReportTestDetailsTableViewModel : ReportTemplateUtilizationViewModelBase
    {
        /// <summary>
        /// Test details table section; all values come from the base class.
        /// </summary>
        public EeveeReportTestDetailsTableViewModel() { }
    }
}
