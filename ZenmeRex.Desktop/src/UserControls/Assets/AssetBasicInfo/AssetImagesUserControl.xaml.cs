/*
 * Code-behind for a WPF user control that only creates its content from the XAML markup when it is
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for AssetImagesUserControl.xaml
    /// </summary>
    public partial class AssetImagesUserControl : UserControl
    {
        public AssetImagesUserControl()
        {
            InitializeComponent();
        }
    }
}
