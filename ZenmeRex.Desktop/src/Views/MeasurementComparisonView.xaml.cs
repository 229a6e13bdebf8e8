using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for MeasurementComparisonView.xaml.
    /// </summary>
    public partial class MeasurementComparisonView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementComparisonView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public MeasurementComparisonView(MeasurementComparisonViewModel viewModel)
            : base(viewModel)
        {
            // The view model goes to the base constructor before the XAML is loaded.
            InitializeComponent();
        }
        #endregion
    }
}
