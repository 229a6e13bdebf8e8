/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for DividerSelectionUserControl.xaml
    /// </summary>
    public partial class DividerSelectionUserControl : UserControl {
        public DividerSelectionUserControl() {
            InitializeComponent();
        }
    }
}
