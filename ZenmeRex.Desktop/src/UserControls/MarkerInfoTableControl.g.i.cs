namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// MarkerInfoTableControl
    /// </summary>
    public partial class MarkerInfoTableControl : System.Windows.Controls.UserControl {

        public MarkerInfoTableControl() {
            InitializeComponent();
        }
    }
}
