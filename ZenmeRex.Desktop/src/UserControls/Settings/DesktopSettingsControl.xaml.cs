/*
 * Code-behind for a WPF user control; construction loads its XAML, and the class adds no fields,
 * handlers or other behavior.
 */
using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.UserControls.Settings
{
    /// <summary>
    ///     Interaction logic for DesktopSettingsControl.xaml
    /// </summary>
    public partial class DesktopSettingsControl : UserControl
    {
        #region Constructors

        public DesktopSettingsControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
