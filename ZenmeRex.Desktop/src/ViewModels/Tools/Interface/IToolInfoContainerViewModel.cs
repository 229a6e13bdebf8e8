/*
 * Exposes a settable tool info view model for a container.
 */
using ZenmeRex.Desktop.ViewModels.Tools.Default;

namespace ZenmeRex.Desktop.ViewModels.Tools.Interface
{
    public interface IToolInfoContainerViewModel
    {
        ToolInfoViewModel ToolInfoViewModel { get; set; }
    }
}
