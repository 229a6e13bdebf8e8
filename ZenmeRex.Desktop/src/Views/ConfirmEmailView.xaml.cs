using System.Windows;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for ConfirmEmailView.xaml
    /// </summary>
    public partial class ConfirmEmailView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmEmailView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public ConfirmEmailView(ConfirmEmailViewModel viewModel)
            : base(viewModel)
        {
            // The three password boxes and the error text are created here, after the view model
            // has gone to the base.
            InitializeComponent();
        }
    }
}
