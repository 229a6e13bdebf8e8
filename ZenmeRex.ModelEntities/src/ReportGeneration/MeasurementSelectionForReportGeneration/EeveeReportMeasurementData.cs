using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration
{
    /// <summary>
    /// An Eevee measurement as offered for report selection. It adds current, resistance and
    /// voltage readings to the identity fields of ReportMeasurementsBaseData.
    /// </summary>
    public class EeveeReportMeasurementData : ReportMeasurementsBaseData, IEeveeReportMeasurementData
    {
        #region Contructor
        public EeveeReportMeasurementData()
            : base()
        {

        }
        #endregion Contructor

        #region Properties

        /// <summary>
        ///  Gets or setst the Date when the Capture of the data occured.
        /// </summary>
        public DateTime CaptureDate
        {
            // Left unset, CaptureDate is DateTime.MinValue, not null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measured current unit for an Eevee measurement.
        /// </summary>
        public string MeasuredCurrentUnit
        {
            // Each reading is stored as a value string plus a separate unit string. Nothing here
            // parses or checks either one, so a value and its unit should be set together.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measured current for an Eevee measurement.
        /// </summary>
        public string MeasuredCurrentValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measured resistance unit for an Eevee measurement.
        /// </summary>
        public string MeasuredResistanceUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measured resistance for an Eevee measurement.
        /// </summary>
        public string MeasuredResistanceValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measured voltage unit for an Eevee measurement.
        /// </summary>
        public string MeasuredVoltageUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measured voltage for an Eevee measurement.
        /// </summary>
        public string MeasuredVoltageValue
        {
            get;
            set;
        }

        /// <summary>
        ///  Gets or sets the Measurement model name.
        /// </summary>
        public string ModelName
        {
            get;
            set;
        }

        /// <summary>
        ///  Gets or sets the Reading Tag.
        /// </summary>
        public string ReadingTag
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the measurement Duration.
        /// </summary>
        public string TestDuration
        {
            // The duration is text as well and has no unit field of its own.
            get;
            set;
        }



        #endregion Properties
    }
}
