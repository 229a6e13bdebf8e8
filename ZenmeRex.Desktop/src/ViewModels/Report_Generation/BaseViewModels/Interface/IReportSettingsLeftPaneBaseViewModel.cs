namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface
{
    /// <summary>
    /// Left pane of the report settings screen.
    /// </summary>
    public interface IReportSettingsLeftPaneBaseViewModel
    {
    }
}
