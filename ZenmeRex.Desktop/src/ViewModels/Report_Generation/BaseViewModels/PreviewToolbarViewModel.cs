using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.BaseViewModels
{
    /// <summary>
    /// Toolbar of the report preview. Apply and Reset each run the preview's apply-or-reset
    /// command with their own name ("Apply" or "Reset") as the parameter.
    /// </summary>
    public class PreviewToolbarViewModel : ZenmeRexViewModelBase
    {
        public PreviewToolbarViewModel(ICommand applyOrReset)
        {
            Apply = new RelayCommand(o => applyOrReset?.Execute(nameof(Apply)));
            Reset = new RelayCommand(o => applyOrReset?.Execute(nameof(Reset)));
        }

        public ICommand Apply { get; }

        public ICommand Reset { get; }
    }
}
