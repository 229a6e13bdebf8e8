/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent to build the
 * elements declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.Reports.BasicInsulation
{
    /// <summary>
    ///     Interaction logic for InsulationReportCoverPageControl.xaml
    /// </summary>
    public partial class InsulationReportCoverPageControl : UserControl
    {
        #region Constructors

        public InsulationReportCoverPageControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
