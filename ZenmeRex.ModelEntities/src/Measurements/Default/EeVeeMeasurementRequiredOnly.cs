/*
 * Adds one reading to the inherited measurement data and keeps each measured value and its unit as
 * separate strings, so no number is parsed or checked here.
 */
namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class EeVeeMeasurementRequiredOnly : MeasurementBaseData, IEeVeeMeasurementRequiredOnly
    {
        public string ReadingTag { get; set; }
        public string TestDuration { get; set; }
        public string MeasuredResistanceValue { get; set; }
        public string MeasuredResistanceUnit { get; set; }
        public string MeasuredVoltageValue { get; set; }
        public string MeasuredVoltageUnit { get; set; }
        public string MeasuredCurrentValue { get; set; }
        public string MeasuredCurrentUnit { get; set; }
    }
}
