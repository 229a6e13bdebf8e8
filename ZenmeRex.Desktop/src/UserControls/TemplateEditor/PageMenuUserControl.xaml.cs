/*
 * Code-behind for a WPF user control whose constructor just loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for PageMenuUserControl.xaml
    /// </summary>
    public partial class PageMenuUserControl : UserControl {
        public PageMenuUserControl() {
            InitializeComponent();
        }
    }
}
