/*
 * Extends the WPF Image so that left-button press, left-button release and mouse movement are
 * forwarded to bindable ICommand properties instead of being handled in code-behind. Each override
 * reads the pointer position relative to the image, truncates it to whole pixels and packs it into
 * a Windows Forms MouseEventArgs, which becomes the command parameter.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml.Serialization;

namespace ThermalImaging.Plugin.Controls
{
    public class ExtendedImageControl : System.Windows.Controls.Image
    {
        /// <summary>
        /// Registered without metadata, so each command defaults to null and the overrides then
        /// skip execution through the null-conditional call.
        /// </summary>
        private static DependencyProperty MouseDownCommandProperty =
          DependencyProperty.Register("MouseDownCommand", typeof(ICommand), typeof(ExtendedImageControl));

        private static DependencyProperty MouseUpCommandProperty =
          DependencyProperty.Register("MouseUpCommand", typeof(ICommand), typeof(ExtendedImageControl));

        private static DependencyProperty MouseMoveCommandProperty =
         DependencyProperty.Register("MouseMoveCommand", typeof(ICommand), typeof(ExtendedImageControl));

        public ICommand MouseDownCommand
        {
            get => (ICommand) GetValue(MouseDownCommandProperty);
            set => SetValue(MouseDownCommandProperty, value);
        }

        public ICommand MouseUpCommand
        {
            get => (ICommand)GetValue(MouseUpCommandProperty);
            set => SetValue(MouseUpCommandProperty, value);
        }

        public ICommand MouseMoveCommand
        {
            get => (ICommand)GetValue(MouseMoveCommandProperty);
            set => SetValue(MouseMoveCommandProperty, value);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The position is relative to this control, and the int casts below truncate it, so an
            // X of 12.7 is passed as 12.
            System.Windows.Point clickPoint = e.GetPosition(this);
            // Click count and wheel delta are fixed at zero, so only the button and the
            // coordinates carry information to the command.
            var mouseEventArgs = new System.Windows.Forms.MouseEventArgs(
                System.Windows.Forms.MouseButtons.Left, 0,
                (int)clickPoint.X, (int)clickPoint.Y, 0);
            MouseDownCommand?.Execute(mouseEventArgs);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            System.Windows.Point clickPoint = e.GetPosition(this);
            var mouseEventArgs = new System.Windows.Forms.MouseEventArgs(
                System.Windows.Forms.MouseButtons.Left, 0,
                (int)clickPoint.X, (int)clickPoint.Y, 0);
            MouseUpCommand?.Execute(mouseEventArgs);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            System.Windows.Point clickPoint = e.GetPosition(this);
            // Movement always reports MouseButtons.None, even while a button is held, because no
            // WPF button state is copied into the arguments.
            var mouseEventArgs = new System.Windows.Forms.MouseEventArgs(
               System.Windows.Forms.MouseButtons.None, 0,
               (int)clickPoint.X, (int)clickPoint.Y, 0);
            MouseMoveCommand?.Execute(mouseEventArgs);
        }
    }
}
