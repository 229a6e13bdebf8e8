/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for IrImageSelectionUserControl.xaml
    /// </summary>
    public partial class IrImageSelectionUserControl : UserControl {
        public IrImageSelectionUserControl() {
            InitializeComponent();
        }
    }
}
