namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface
{
    /// <summary>
    /// Middle pane of the report settings screen.
    /// </summary>
    public interface IReportSettingsMiddlePaneBaseViewModel
    {
    }
}
