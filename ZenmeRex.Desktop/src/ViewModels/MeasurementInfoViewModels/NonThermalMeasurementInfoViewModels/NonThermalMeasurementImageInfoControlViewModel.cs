/*
 * Non-thermal image variant of the measurement info panel; it only sets the heading to the
 * localized NON_THERMAL_IMAGE text and inherits everything else.
 */
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.NonThermalMeasurementInfoViewModels
{
    public class NonThermalMeasurementImageInfoControlViewModel : NonThermalMeasurementInfoControlViewModel
    {
        #region Constructors

        public NonThermalMeasurementImageInfoControlViewModel(MeasurementViewModel measurementViewModel)
            : base(measurementViewModel)
        {
            MeasurementHeading = LanguageLookup.GetString("NON_THERMAL_IMAGE");
        }

        #endregion Constructors
    }
}
