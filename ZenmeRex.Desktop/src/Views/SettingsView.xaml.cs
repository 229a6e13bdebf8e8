using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml.
    /// </summary>
    public partial class SettingsView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsView"/> class.
        /// </summary>
        public SettingsView(SettingsViewModel viewModel)
            : base(viewModel)
        {
            // The view model goes to the base constructor before InitializeComponent loads the
            // XAML.
            InitializeComponent();
        }

        #endregion
    }
}
