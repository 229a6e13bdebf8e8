using System.Windows;
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.UserControls.CustomControls;
using ZenmeRex.UserControls.UserControls;


namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for StartView.xaml.
    /// </summary>
    public partial class StartView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StartView"/> class.
        /// </summary>
        public StartView(StartViewModel viewModel)
            : base(viewModel)
        {
            // The view model goes to the base constructor before InitializeComponent loads the
            // XAML.
            InitializeComponent();
        }

        #endregion

    }
}
