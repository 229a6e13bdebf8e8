/*
 * Exposes settable toolbar, settings and info view models, each typed as the shared Catel view
 * model base.
 */
using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels.Interface
{
    public interface IReportBaseViewModel
    {
        ZenmeRexCatelViewModelBase ToolBarViewModel { get; set; }

        ZenmeRexCatelViewModelBase SettingsViewModel { get; set; }

        ZenmeRexCatelViewModelBase InfoViewModel { get; set; }
    }
}
