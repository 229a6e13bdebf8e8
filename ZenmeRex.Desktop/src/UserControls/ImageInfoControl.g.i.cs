namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// ImageInfoControl
    /// </summary>
    public partial class ImageInfoControl : System.Windows.Controls.UserControl {

        public ImageInfoControl() {
            InitializeComponent();
        }
    }
}
