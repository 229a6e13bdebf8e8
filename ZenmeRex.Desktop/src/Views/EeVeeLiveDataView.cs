using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for EeVeeLiveDataView.xaml
    /// </summary>
    public partial class EeVeeLiveDataView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EeVeeLiveDataView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public EeVeeLiveDataView(EeVeeLiveDataViewModel viewModel) : base(viewModel)
        {
            // Creates the reading fields, unit labels and the live graph control once the base
            // holds the view model.
            InitializeComponent();
        }
    }
}
