/*
 * Code-behind for a XAML control; its constructor only loads the markup from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class RegisterControl
    {
        public RegisterControl()
        {
            InitializeComponent();
        }
    }
}
