/*
 * Code-behind for a WPF user control whose only work is loading its XAML-defined layout.
 */
namespace ZenmeRex.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MeasurementInfoNotesControl.xaml
    /// </summary>
    public partial class MeasurementInfoNotesControl : UserControl
    {
        public MeasurementInfoNotesControl()
        {
            // Builds the control's element tree from its markup.
            InitializeComponent();
        }
    }
}
