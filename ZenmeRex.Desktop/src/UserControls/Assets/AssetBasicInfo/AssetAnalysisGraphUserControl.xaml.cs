/*
 * Code-behind for a WPF user control whose constructor builds its visual tree from XAML; this part
 * declares no handlers or state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for AssetAnalysisGraphUserControl.xaml
    /// </summary>
    public partial class AssetAnalysisGraphUserControl : UserControl
    {
        public AssetAnalysisGraphUserControl()
        {
            InitializeComponent();
        }
    }
}
