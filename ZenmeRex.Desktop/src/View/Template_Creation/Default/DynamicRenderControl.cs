using System.Windows.Controls;

namespace ZenmeRex.Desktop.View.Template_Creation.Default
{
    /// <summary>
    /// Base of the template editor's canvas views; the view's DataContext is its
    /// DynamicRenderControlViewModel.
    /// </summary>
    public class DynamicRenderControl : UserControl
    {
    }
}
