/*
 * Declares what a canvas editor needs from its host: actual size, children and a parent input
 * element. It also covers drag permissions both overall and per element, a settable cursor, and a
 * way to bring an element to the front or not.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces
{
    public interface IAccessControl
    {
        double ActualWidth { get; }
        double ActualHeight { get; }
        bool AllowDragOutOfView { get; }
        UIElementCollection Children { get; }
        IInputElement ParentControl { get; }
        bool AllowDragging { get; }

        bool GetCanBeDragged(UIElement uiElement);

        void BringToFront(UIElement element, bool bringToFront);

        Cursor Cursor { get; set; }
    }
}
