using ZenmeRex.Desktop.ViewModels;

namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// MeasurementRename view
    /// </summary>
    public partial class MeasurementRenameView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementRenameView"/> class.
        /// </summary>
        /// <param name="measurementRenameViewModel">The measurement rename view model.</param>
        public MeasurementRenameView(MeasurementRenameViewModel measurementRenameViewModel) : base(measurementRenameViewModel)
        {
            // The view model goes to the StyledWindow base before this call, so the rename text
            // box and the rename and cancel buttons are built once the window already holds its
            // model.
            InitializeComponent();
        }
    }
}
