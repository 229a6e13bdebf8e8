#region Using Directives

using ZenmeRex.Desktop.ViewModels;

#endregion

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    ///     Interaction logic for SendEmailView.xaml.
    /// </summary>
    public partial class SendEmailView
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SendEmailView" /> class.
        /// </summary>
        public SendEmailView(SendEmailViewModel viewModel)
            : base(viewModel)
        {
            // The view model goes to the base constructor before InitializeComponent loads the
            // XAML.
            InitializeComponent();
        }

        #endregion
    }
}
