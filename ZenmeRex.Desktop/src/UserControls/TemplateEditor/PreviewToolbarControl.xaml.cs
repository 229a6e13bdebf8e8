/*
 * Code-behind for a WPF user control whose constructor just loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for PreviewToolbarControl.xaml
    /// </summary>
    public partial class PreviewToolbarControl : UserControl {
        public PreviewToolbarControl() {
            InitializeComponent();
        }
    }
}
