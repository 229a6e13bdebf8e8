namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface
{
    /// <summary>
    /// Cover page of a report.
    /// </summary>
    public interface ICoverPageBaseViewModel
    {
    }
}
