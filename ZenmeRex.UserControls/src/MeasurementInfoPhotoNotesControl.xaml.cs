/*
 * Code-behind for a WPF user control whose only work is loading its XAML-defined layout.
 */
namespace ZenmeRex.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MeasurementInfoPhotoNotesControl.xaml
    /// </summary>
    public partial class MeasurementInfoPhotoNotesControl : UserControl
    {
        public MeasurementInfoPhotoNotesControl()
        {
            // Builds the control's element tree from its markup, including named elements.
            InitializeComponent();
        }
    }
}
