/*
 * WPF user control code-behind with no logic beyond construction.
 */
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.UserControls.ReportMeasurementSelection
{
    /// <summary>
    ///     Interaction logic for ThermalReportMeasurementSelection.xaml
    /// </summary>
    public partial class ThermalReportMeasurementSelection: UserControl
    {
        #region Constructors

        public ThermalReportMeasurementSelection()
        {
            // Loads the XAML-defined elements; until this call runs, none of the control's markup
            // content exists.
            InitializeComponent();            
        }

        #endregion

    }
}
