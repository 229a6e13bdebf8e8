/*
 * WPF user control whose code-behind loads its XAML and provides a handler that rejects typed text
 * containing any non-digit character.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenmeRex.Desktop.UserControls.Settings
{
    /// <summary>
    ///     Interaction logic for UserProfileControl.xaml
    /// </summary>
    public partial class UserProfileControl : UserControl
    {
        #region Constructors

        public UserProfileControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Helper Methods

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("[^0-9]+");
            // Marking the event handled drops the input, so "5" is accepted while "5a" or "-" is
            // blocked.
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion
    }
}
