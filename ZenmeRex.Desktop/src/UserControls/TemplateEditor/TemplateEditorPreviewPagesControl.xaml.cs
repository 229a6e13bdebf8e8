/*
 * Code-behind for a WPF user control; its constructor does nothing beyond loading the control's
 * XAML markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for TemplateEditorPreviewPagesControl.xaml
    /// </summary>
    public partial class TemplateEditorPreviewPagesControl : UserControl {
        public TemplateEditorPreviewPagesControl() {
            InitializeComponent();
        }
    }
}
