/*
 * Non-thermal video variant of the measurement info panel; its only addition is the heading, set
 * to the localized NON_IR_VIDEO text, with all behaviour inherited.
 */
using ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.NonThermalMeasurementInfoViewModels;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.NonThermalMeasurementInfoViewModels
{
    public class NonThermalMeasurementVideoInfoControlViewModel : NonThermalMeasurementInfoControlViewModel
    {
        #region Constructors

        public NonThermalMeasurementVideoInfoControlViewModel(MeasurementViewModel measurementViewModel)
            : base(measurementViewModel)
        {
            MeasurementHeading = LanguageLookup.GetString("NON_IR_VIDEO");
        }

        #endregion Constructors
    }
}
