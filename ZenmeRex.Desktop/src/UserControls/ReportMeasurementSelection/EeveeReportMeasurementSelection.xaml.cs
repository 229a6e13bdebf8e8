/*
 * Code-behind for a WPF user control; the constructor only builds the element tree described in
 * its XAML, with no handlers or state added here.
 */
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.UserControls.ReportMeasurementSelection
{
    /// <summary>
    ///     Interaction logic for EeveeReportMeasurementSelection.xaml
    /// </summary>
    public partial class EeveeReportMeasurementSelection:UserControl
    {
        #region Constructors

        public EeveeReportMeasurementSelection()
        {
            InitializeComponent();
        }
        #endregion

    }
}
