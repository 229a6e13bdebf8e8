using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for ResolveConflictsView.xaml.
    /// </summary>
    public partial class ResolveConflictsView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResolveConflictsView"/> class.
        /// </summary>
        public ResolveConflictsView(ResolveConflictsViewModel viewModel)
            : base(viewModel)
        {
            // The view model goes to the base constructor before InitializeComponent loads the
            // XAML.
            InitializeComponent();
        }
        #endregion
    }
}
