/*
 * Declares handlers for WPF preview left-button-down, mouse-up and mouse-move events on a canvas.
 */
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces
{
    public interface ICanvasEditor
    {
        void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e);

        void OnPreviewMouseUp(MouseButtonEventArgs e);

        void OnPreviewMouseMove(MouseEventArgs e);
    }
}
