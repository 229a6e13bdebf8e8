/*
 * Code-behind whose constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    public partial class CnxAssetAnalysisGraphUserControl : UserControl
    {
        public CnxAssetAnalysisGraphUserControl()
        {
            this.InitializeComponent();
        }
    }
}
