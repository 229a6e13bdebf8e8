/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for DateSelectionUserControl.xaml
    /// </summary>
    public partial class DateSelectionUserControl : UserControl {
        public DateSelectionUserControl() {
            InitializeComponent();
        }
    }
}
