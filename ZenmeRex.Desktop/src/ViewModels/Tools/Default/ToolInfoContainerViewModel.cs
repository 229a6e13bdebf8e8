/*
 * Wraps one tool info view model so it can be exposed through the container interface; the
 * reference can be replaced after construction.
 */
using Catel.MVVM;
using ZenmeRex.Desktop.ViewModels.Tools.Interface;

namespace ZenmeRex.Desktop.ViewModels.Tools.Default
{
    public class ToolInfoContainerViewModel : ViewModelBase, IToolInfoContainerViewModel
    {
        public ToolInfoContainerViewModel(ToolInfoViewModel toolInfoViewModel)
        {
            ToolInfoViewModel = toolInfoViewModel;
        }

        public ToolInfoViewModel ToolInfoViewModel { get; set; }
    }
}
