namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// HelpContentControl
    /// </summary>
    public partial class HelpContentControl : System.Windows.Controls.UserControl {

        public HelpContentControl() {
            InitializeComponent();
        }
    }
}
