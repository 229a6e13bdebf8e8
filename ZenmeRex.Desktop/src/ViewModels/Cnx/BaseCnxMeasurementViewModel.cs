/*
 * Wraps one measurement of the Cnx category for display, exposing its test duration, tag, capture
 * date and the resistance, voltage and current readings as strings. Each reading gets a combined
 * property that joins its value and unit with one space. Emailing the measurement and opening a
 * file path are switched off for this category.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using System.Globalization;

namespace ZenmeRex.Desktop.ViewModels.Cnx
{
    public class BaseCnxMeasurementViewModel : BaseMeasurementViewModel
    {
        /// <summary>
        /// A single space goes between value and unit, so value "12.5" with unit "V" gives "12.5
        /// V".
        /// </summary>
        private const string DELIMITER_BETWRRN_VALUE_AND_NIT = " ";
        /// <summary>
        /// The same object is also passed to the base constructor; this copy lets the properties
        /// below read from it.
        /// </summary>
        private readonly IEeVeeMeasurementRequiredOnly _eeVeeMeasurementRequiredOnly;

        public override MeasurementCategory MeasurementCategory => MeasurementCategory.Cnx;

        public BaseCnxMeasurementViewModel(IEeVeeMeasurementRequiredOnly eeVeeMeasurementRequiredOnly) : base(eeVeeMeasurementRequiredOnly)
        {
            _eeVeeMeasurementRequiredOnly = eeVeeMeasurementRequiredOnly;
        }

        public override bool CanEmailMeasurement => false;
        public override bool CanOpenFilePath => false;
        public string TestDuration => _eeVeeMeasurementRequiredOnly.TestDuration;
        public string MeasuredResistanceValue => _eeVeeMeasurementRequiredOnly.MeasuredResistanceValue;
        public string MeasuredResistanceUnit => _eeVeeMeasurementRequiredOnly.MeasuredResistanceUnit;
        public string MeasuredVoltageValue => _eeVeeMeasurementRequiredOnly.MeasuredVoltageValue;
        public string MeasuredVoltageUnit => _eeVeeMeasurementRequiredOnly.MeasuredVoltageUnit;
        public string MeasuredCurrentValue => _eeVeeMeasurementRequiredOnly.MeasuredCurrentValue;
        public string MeasuredCurrentUnit => _eeVeeMeasurementRequiredOnly.MeasuredCurrentUnit;
        /// <summary>
        /// Formatted with the current culture, so the text follows the user's regional date and
        /// time settings.
        /// </summary>
        public string DateCaptured => _eeVeeMeasurementRequiredOnly.DateCaptured.ToString(CultureInfo.CurrentCulture);
        public string TagName => _eeVeeMeasurementRequiredOnly.ReadingTag;
        /// <summary>
        /// If the unit is empty the result ends in a trailing space, for example "12.5 ".
        /// </summary>
        public string MeasuredResistance =>
            $"{MeasuredResistanceValue}{DELIMITER_BETWRRN_VALUE_AND_NIT}{MeasuredResistanceUnit}";
        public string MeasuredVoltage =>
            $"{MeasuredVoltageValue}{DELIMITER_BETWRRN_VALUE_AND_NIT}{MeasuredVoltageUnit}";
        public string MeasuredCurrent =>
            $"{MeasuredCurrentValue}{DELIMITER_BETWRRN_VALUE_AND_NIT}{MeasuredCurrentUnit}";
    }
}
