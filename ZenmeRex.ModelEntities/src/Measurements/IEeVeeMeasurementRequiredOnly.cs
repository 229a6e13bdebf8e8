/*
 * Base measurement data plus a reading tag, a test duration, and string value and unit pairs for
 * resistance, voltage and current.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IEeVeeMeasurementRequiredOnly : IMeasurementBaseData
    {
        #region Public Properties

        string ReadingTag { get; set; }

        string TestDuration { get; set; }

        /// <summary>
        /// Value and unit are kept as separate strings, not as parsed numbers.
        /// </summary>
        string MeasuredResistanceValue { get; set; }

        string MeasuredResistanceUnit { get; set; }

        string MeasuredVoltageValue { get; set; }

        string MeasuredVoltageUnit { get; set; }

        string MeasuredCurrentValue { get; set; }

        string MeasuredCurrentUnit { get; set; }

        #endregion Public Properties
    }
}
