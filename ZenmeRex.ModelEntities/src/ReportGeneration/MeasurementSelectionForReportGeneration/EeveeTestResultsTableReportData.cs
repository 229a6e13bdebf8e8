/*
 * Holds one row of test results as text. Measured capacitance, current, resistance and voltage
 * each have a separate unit string, alongside DAR and PI readings, ramp, duration, end, tag, time
 * limit and a Voltage value. Every member is an auto-property with no conversion, so the caller
 * must join a reading with its unit, and unset members stay null.
 */
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;

namespace ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration
{
    public class EeveeTestResultsTableReportData : IEeveeTestResultsTableReportData
    {
        /// <summary>
        /// Value and unit are stored separately, for example 12.5 with nF, and nothing ties a unit
        /// to its value.
        /// </summary>
        public string MeasuredCapacitance
        {
            get;
            set;
        }

        public string MeasuredCapacitanceUnit
        {
            get;
            set;
        }

        public string MeasuredCurrent
        {
            get;
            set;
        }

        public string MeasuredCurrentUnit
        {
            get;
            set;
        }

        public string MeasuredResistance
        {
            get;
            set;
        }

        public string MeasuredResistanceUnit
        {
            get;
            set;
        }

        public string MeasuredVoltage
        {
            get;
            set;
        }

        public string MeasuredVoltageUnit
        {
            get;
            set;
        }

        public string MeasuremedDAR
        {
            get;
            set;
        }

        public string MeasuremedPI
        {
            get;
            set;
        }

        public string Ramp
        {
            get;
            set;
        }

        public string TestDuration
        {
            get;
            set;
        }

        public string TestEnded
        {
            get;
            set;
        }

        public string TestTag
        {
            get;
            set;
        }

        public string TimeLimit
        {
            get;
            set;
        }

        public string Voltage
        {
            get;
            set;
        }
    }
}
