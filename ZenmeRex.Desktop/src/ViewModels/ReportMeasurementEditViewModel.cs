using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ReportMeasurementEditViewModel : ZenmeRexCatelViewModelBase
    {
        /// <summary>
        /// For binding each generic view model to this specialized view model;
        /// </summary>
        public BaseMeasurementViewModel MeasurementViewModel { get; set; }

        /// <summary>
        /// The measurement view model is assigned by the caller after construction.
        /// </summary>
        public ReportMeasurementEditViewModel() : base()
        {

        }
    }
}
