namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// MeasurementInfoControl
    /// </summary>
    public partial class MeasurementInfoControl : Catel.Windows.Controls.UserControl {

        public static System.Windows.DependencyProperty CloseDetailCommandProperty = System.Windows.DependencyProperty.Register("CloseDetailCommand", typeof(System.Windows.Input.ICommand), typeof(MeasurementInfoControl));

        public MeasurementInfoControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the CloseDetailCommand property.
        /// </summary>
        public System.Windows.Input.ICommand CloseDetailCommand {
            get {
                return ((System.Windows.Input.ICommand)(base.GetValue(MeasurementInfoControl.CloseDetailCommandProperty)));
            }
            set {
                base.SetValue(MeasurementInfoControl.CloseDetailCommandProperty, value);
            }
        }
    }
}
