/*
 * Code-behind for the assets tab; it only builds its XAML-defined controls.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls
{
    public partial class AssetsTabControl : UserControl
    {
        public AssetsTabControl()
        {
            InitializeComponent();
        }
    }
}
