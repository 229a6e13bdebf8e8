/*
 * Code-behind whose constructor only loads the XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for BasicInfoUserControl.xaml
    /// </summary>
    public partial class BasicInfoUserControl : UserControl
    {
        public BasicInfoUserControl()
        {
            this.InitializeComponent();
        }
    }
}
