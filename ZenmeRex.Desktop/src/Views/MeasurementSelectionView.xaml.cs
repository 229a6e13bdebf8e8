namespace ZenmeRex.Desktop.Views
{
    /// <summary>
    /// Interaction logic for MeasurementSelectionView.xaml.
    /// </summary>
    public partial class MeasurementSelectionView
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementSelectionView"/> class.
        /// </summary>
        public MeasurementSelectionView()
        {
            // There is no view model parameter, so the DataContext comes from outside this
            // constructor.
            InitializeComponent();
        }
        #endregion
    }
}
