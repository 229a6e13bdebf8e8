/*
 * Presents one insulation-test measurement as a selectable report row. Each property reads
 * straight from the measurement data, apart from a device-name fallback and combined "value unit"
 * strings. The same data object is passed to the base class, which handles grouping, selection and
 * the ids.
 */
namespace ZenmeRex.Desktop.ViewModels.Report_Generation.ReportMeasurementSelection
{
    using System;
    using ZenmeRex.Base.Default;
    using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
    using GalaSoft.MvvmLight;
    using ZenmeRex.ModelEntities.ReportGeneration.Default;
    using ZenmeRex.ModelEntities;
    using System.Diagnostics.CodeAnalysis;
    using Catel.Data;
    using System.Text;
    using System.Globalization;

    public class EeveeReportSelectionViewModel : ReportSelectionBaseViewModel
    {
        private readonly IEeveeReportMeasurementData _eeveeMeas;

        private const string DELIMITER_BETWRRN_VALUE_AND_NIT = " ";
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }

        /// <summary>
        /// One instance is kept twice: here through the insulation-specific interface, and in the
        /// base through the base data interface.
        /// </summary>
        public EeveeReportSelectionViewModel (IEeveeReportMeasurementData eeveeReportMeasurement) : base(eeveeReportMeasurement)
        {
            _eeveeMeas = eeveeReportMeasurement;
        }
       /// <summary>
       /// A null or empty model name shows the translated UNKNOWN_DEVICE text, not the base class's
       /// original file name.
       /// </summary>
       public override string MeasurementFileName
        {
            get {
                if (string.IsNullOrEmpty(_eeveeMeas.ModelName))
                {
                    return ZenmeRex.Language.LanguageLookup.GetString("UNKNOWN_DEVICE");
                }
                else
                {
                    return _eeveeMeas.ModelName; 
                }
            }
        }
        
        public string TestDuration
        {
            get
            {
                return _eeveeMeas.TestDuration;
            }
        }
        public string MeasuredResistanceValue
        {
            get
            {
                return _eeveeMeas.MeasuredResistanceValue;
            }
        }
        public string MeasuredResistanceUnit
        {
            get
            {
                return _eeveeMeas.MeasuredResistanceUnit;
            }
        }
        public string MeasuredVoltageValue
        {
            get
            {
                return _eeveeMeas.MeasuredVoltageValue;
            }
        }
        public string MeasuredVoltageUnit
        {
            get
            {
                return _eeveeMeas.MeasuredVoltageUnit;
            }
        }
        public string MeasuredCurrentValue
        {
            get
            {
                return _eeveeMeas.MeasuredCurrentValue;
            }
        }
        public string MeasuredCurrentUnit
        {
            get
            {
                return _eeveeMeas.MeasuredCurrentUnit;
            }
        }
        public string DateCaptured
        {
            get
            {
                // Formatted with the user's current culture, so the text differs between locales.
                return _eeveeMeas.CaptureDate.ToString(CultureInfo.CurrentCulture);
            }
        }

        public string TagName
        {
            get
            {
                return _eeveeMeas.ReadingTag;
            }
        }
        /// <summary>
        /// The value and unit are joined with one space; null parts concatenate as empty, so with
        /// both missing the result is a single space.
        /// </summary>
        public string MeasuredResistance
        {
            get
            {
                return MeasuredResistanceValue + " " + MeasuredResistanceUnit;
            }
        }

        /// <summary>
        /// For example, value "500" and unit "V" give "500 V".
        /// </summary>
        public string MeasuredVoltage
        {
            get
            {
                return MeasuredVoltageValue + " " + MeasuredVoltageUnit;
            }
        }
        public string MeasuredCurrent
        {
            get
            {
                return MeasuredCurrentValue + " " + MeasuredCurrentUnit;
            }
        }

        /// <summary>
        /// Read live through the insulation interface, while the base GroupingDate comes from a
        /// snapshot taken at construction.
        /// </summary>
        public override DateTime ModifiedDate
        {
            get
            {
                return _eeveeMeas.DateModified;
            }
        }
    }
}
