/*
 * Declares how a menu view model is created from an id, a title and a visibility flag.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels.Interface
{
    public interface IReportSettingsBaseViewModel
    {
        void CreateMenuViewModel(string Id, string title, bool isVisible);
    }
}
