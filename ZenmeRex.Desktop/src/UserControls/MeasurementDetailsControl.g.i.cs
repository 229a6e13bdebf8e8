namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// MeasurementDetailsControl
    /// </summary>
    public partial class MeasurementDetailsControl : System.Windows.Controls.UserControl {

        public static System.Windows.DependencyProperty OpenDetailCommandProperty = System.Windows.DependencyProperty.Register("OpenDetailCommand", typeof(System.Windows.Input.ICommand), typeof(MeasurementDetailsControl));

        public MeasurementDetailsControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the OpenDetailCommand property.
        /// </summary>
        public System.Windows.Input.ICommand OpenDetailCommand {
            get {
                return ((System.Windows.Input.ICommand)(base.GetValue(MeasurementDetailsControl.OpenDetailCommandProperty)));
            }
            set {
                base.SetValue(MeasurementDetailsControl.OpenDetailCommandProperty, value);
            }
        }
    }
}
