/*
 * WPF user control code-behind that only builds its XAML content in the constructor and holds no
 * state of its own.
 */
using System.Security;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.UserControls.Settings
{
    /// <summary>
    ///     Interaction logic for PasswordControl.xaml
    /// </summary>
    public partial class PasswordControl : UserControl
    {
        #region Constructors

        public PasswordControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
