using ZenmeRex.Desktop.ViewModels;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for MeasurementAlreadyExistsView.xaml
    /// </summary>
    public partial class MeasurementAlreadyExistsView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementAlreadyExistsView"/> class.
        /// </summary>
        public MeasurementAlreadyExistsView(MeasurementAlreadyExistsViewModel viewModel)
            : base(viewModel)
        {
            // The Catel base constructor receives the view model first, so bindings resolve once
            // the XAML loads.
            InitializeComponent();
        }
        #endregion
    }
}
