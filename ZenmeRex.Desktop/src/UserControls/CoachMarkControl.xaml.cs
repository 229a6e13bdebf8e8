/*
 * Exposes an OK command, an end command and a string parameter as dependency properties, so the
 * coach mark's XAML and its host can bind to them. The code-behind itself runs no command and only
 * loads the markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for CoachMarkControl.xaml
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
    public partial class CoachMarkControl : UserControl
    {
        /// <summary>
        /// Backing store for OkCommand. Its default is null, so the property holds no command until
        /// one is set or bound.
        /// </summary>
        public static readonly DependencyProperty OkCommandProperty =
          DependencyProperty.Register("OkCommand", typeof(ICommand), typeof(CoachMarkControl), new PropertyMetadata(null));

        public ICommand OkCommand
        {
            get { return (ICommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }

        /// <summary>
        /// Backing store for EndCommand. Like OkCommand, it defaults to null.
        /// </summary>
        public static readonly DependencyProperty EndCommandProperty =
           DependencyProperty.Register("EndCommand", typeof(ICommand), typeof(CoachMarkControl), new PropertyMetadata(null));

        public ICommand EndCommand
        {
            get { return (ICommand)GetValue(EndCommandProperty); }
            set { SetValue(EndCommandProperty, value); }
        }

        /// <summary>
        /// A string parameter that is stored next to the two commands. Its default is null.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
           DependencyProperty.Register("CommandParameter", typeof(string), typeof(CoachMarkControl), new PropertyMetadata(null));

        public string CommandParameter
        {
            get { return (string)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public CoachMarkControl()
        {
            InitializeComponent();
        }

    }
}
