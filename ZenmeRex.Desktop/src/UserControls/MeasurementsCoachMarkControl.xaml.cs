/*
 * Code-behind for the measurements coach mark. Its only work is loading the XAML in the
 * constructor, with no properties or handlers of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;


namespace ZenmeRex.Desktop.UserControls
{
    /// <summary>
    /// Interaction logic for MeasurementsCoachMarkControl.xaml
    /// </summary>
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in camel case", Justification = "Control name should indicate feature")]
    public partial class MeasurementsCoachMarkControl : UserControl
    {
        public MeasurementsCoachMarkControl()
        {
            InitializeComponent();
        }
    }
}
