/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for MeasurementSelectionControl.xaml
    /// </summary>
    public partial class MeasurementSelectionControl : UserControl {
        public MeasurementSelectionControl() {
            InitializeComponent();
        }
    }
}
