namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// CoverPageControl
    /// </summary>
    public partial class CoverPageControl : System.Windows.Controls.UserControl {

        public CoverPageControl() {
            InitializeComponent();
        }
    }
}
