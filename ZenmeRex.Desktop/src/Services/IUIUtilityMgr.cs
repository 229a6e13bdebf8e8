/*
 * Declares a helper that finds a FrameworkElement under a DependencyObject for a canvas, plus a
 * delegate carrying a page string.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.Services
{
    public interface IUIUtilityMgr
    {
        FrameworkElement FindCanvasChild(DependencyObject depObj, ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces.IAccessControl canvas);
    }
    public delegate void OnItemStatusChanged(string page);
}
