using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels.Interface
{
    /// <summary>
    /// Report screen made of toolbar, settings and info parts.
    /// </summary>
    public interface IReportBaseViewModel
    {
        TelvaZa ToolBarViewModel { get; set; }

        TelvaZa SettingsViewModel { get; set; }

        TelvaZa InfoViewModel { get; set; }
    }
}
