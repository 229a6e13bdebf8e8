/*
 * Chooses the view model that shows measurement details for a report, based on the measurement's
 * category. For Cnx, the measurement view model itself is reused with its toolbar off and extra
 * data added. Image and AcousticMeasurement get a dedicated info control view model with the
 * toolbar disabled. Any other category leaves the property null.
 */
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.AcousticMeasurementInfoViewModels;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.MeasurementInfoBaseViewModel;
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.NonThermalMeasurementInfoViewModels;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ReportMeasurementInfoViewModel : ZenmeRexCatelViewModelBase
    {
        private object _measurementInfoControlViewModel;
        private MeasurementCategory _measurementCategory;

        /// <summary>
        /// Calls CloseViewModel(true) after the base close handling has run.
        /// </summary>
        protected override void OnClosed(bool? result)
        {
            base.OnClosed(result);
            CloseViewModel(true);
        }

        public ReportMeasurementInfoViewModel(BaseMeasurementViewModel measurementViewModel) : base()
        {
            _measurementCategory = measurementViewModel.MeasurementCategory;
            MeasurementInfoControlBaseViewModel measurementDependentControl = null;

            switch (measurementViewModel.MeasurementCategory)
            {
                case MeasurementCategory.Cnx:
                    (measurementViewModel as Cnx.CnxMeasurementViewModel).IsToolBarApplicable = false;
                    measurementViewModel.AddUpExtraData();
                    MeasurementInfoControlViewModel = measurementViewModel;
                    // Returns early because the measurement is already assigned and its toolbar is
                    // already off.
                    return;
                case MeasurementCategory.Image:
                    measurementDependentControl = new NonThermalMeasurementImageInfoControlViewModel(measurementViewModel as MeasurementViewModel);
                    break;
                case MeasurementCategory.AcousticMeasurement:
                    measurementDependentControl = new AcousticMeasurementInfoControlViewModel(measurementViewModel);
                    break;
            }

            // Null for categories not handled above, and the property is then set to null.
            if (measurementDependentControl != null)
            {
                measurementDependentControl.IsToolBarApplicable = false;
            }

            MeasurementInfoControlViewModel = measurementDependentControl;
        }

        /// <summary>
        /// Typed as object because it holds either a BaseMeasurementViewModel (for Cnx) or a
        /// MeasurementInfoControlBaseViewModel.
        /// </summary>
        public object MeasurementInfoControlViewModel
        {
            get
            {
                return _measurementInfoControlViewModel;
            }
            set
            {
                _measurementInfoControlViewModel = value;
                RaisePropertyChanged("MeasurementInfoControlViewModel");
            }
        }
    }
}
