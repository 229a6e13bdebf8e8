/*
 * Code-behind for a WPF user control; this part of the class only loads the control's content from
 * its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Assets.AssetBasicInfo
{
    /// <summary>
    /// Interaction logic for AssetAnalysisAssignedMeasurementsControl.xaml
    /// </summary>
    public partial class AssetAnalysisAssignedMeasurementsControl : UserControl
    {
        public AssetAnalysisAssignedMeasurementsControl()
        {
            InitializeComponent();
        }


    }
}
