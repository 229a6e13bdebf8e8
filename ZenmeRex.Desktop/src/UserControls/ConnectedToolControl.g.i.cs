namespace ZenmeRex.Desktop.UserControls {
    /// <summary>
    /// ConnectedToolControl
    /// </summary>
    public partial class ConnectedToolControl : System.Windows.Controls.UserControl {

        public static System.Windows.DependencyProperty MoveUpCommandProperty = System.Windows.DependencyProperty.Register("MoveUpCommand", typeof(System.Windows.Input.ICommand), typeof(ConnectedToolControl));

        public static System.Windows.DependencyProperty MoveDownCommandProperty = System.Windows.DependencyProperty.Register("MoveDownCommand", typeof(System.Windows.Input.ICommand), typeof(ConnectedToolControl));

        public ConnectedToolControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the MoveUpCommand property.
        /// </summary>
        public System.Windows.Input.ICommand MoveUpCommand {
            get {
                return ((System.Windows.Input.ICommand)(base.GetValue(ConnectedToolControl.MoveUpCommandProperty)));
            }
            set {
                base.SetValue(ConnectedToolControl.MoveUpCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the MoveDownCommand property.
        /// </summary>
        public System.Windows.Input.ICommand MoveDownCommand {
            get {
                return ((System.Windows.Input.ICommand)(base.GetValue(ConnectedToolControl.MoveDownCommandProperty)));
            }
            set {
                base.SetValue(ConnectedToolControl.MoveDownCommandProperty, value);
            }
        }
    }
}
