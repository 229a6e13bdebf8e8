namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// Class to hold values for table environment details
    /// </summary>
    public class EeveReportEnvironmentDetailsTableViewModel : ReportTemplateUtilizationViewModelBase
    {
        /// <summary>
        /// Environment details table section of the report; it holds no values of its own.
        /// </summary>
        public EeveReportEnvironmentDetailsTableViewModel() { }

    }
}
