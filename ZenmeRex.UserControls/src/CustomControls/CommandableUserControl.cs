/*
 * A UserControl base that gives derived views two bindable ICommand dependency properties,
 * OpenDetailCommand and EditDetailCommand, so bindings can pass open and edit actions in; nothing
 * in the class executes either command.
 */
using System.Windows.Input;

namespace ZenmeRex.UserControls.CustomControls
{
    public class CommandableUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Registered without metadata, so the value defaults to null and changes run no callback.
        /// </summary>
        public static System.Windows.DependencyProperty OpenDetailCommandProperty =
            System.Windows.DependencyProperty.Register("OpenDetailCommand", typeof(ICommand), typeof(CommandableUserControl));

        public static readonly System.Windows.DependencyProperty EditDetailCommandProperty =
            System.Windows.DependencyProperty.Register("EditDetailCommand", typeof(ICommand), typeof(CommandableUserControl));

        public CommandableUserControl()
        {
            
        }

        public ICommand OpenDetailCommand
        {
            get { return (ICommand)GetValue(OpenDetailCommandProperty); }
            set { SetValue(OpenDetailCommandProperty, value); }
        }

        public ICommand EditDetailCommand
        {
            get { return (ICommand)GetValue(EditDetailCommandProperty); }
            set { SetValue(EditDetailCommandProperty, value); }
        }
    }
}
