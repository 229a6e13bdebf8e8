namespace ZenmeRex.UserControls.Views
{
    using CustomControls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for ProgressDialogView.xaml
    /// </summary>
    public partial class ProgressDialogView
        : StyledWindow
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressDialogView" /> class.
        /// </summary>
        public ProgressDialogView(ProgressDialogViewModel viewModel) : base(viewModel)
        {
            // The view model goes to the base window, which is expected to set it as the
            // DataContext for the XAML bindings.
            InitializeComponent();
        }

        #endregion
    }
}
