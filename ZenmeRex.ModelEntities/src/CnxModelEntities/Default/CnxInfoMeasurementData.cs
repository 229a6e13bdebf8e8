/*
 * A plain property bag for one CNX info measurement. It holds the test voltage, time limit, end
 * reason, capacitance, PI and DAR text, ramp flag, humidity, resistance and temperature
 * compensation, and links to its header through MeasurementHeaderId.
 */
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class CnxInfoMeasurementData : ICnxInfoMeasurementData
    {
        public string Id { get; set; }
        public int TestVoltage { get; set; }
        public string TimeLimit { get; set; }
        public string ReasonForTestEnd { get; set; }
        public string MeasuredCapacitance { get; set; }
        public string Comment { get; set; }
        public double MeasurementDetailCount { get; set; }
        public string MeasurementHeaderId { get; set; }
        public string Pi { get; set; }
        public string Dar { get; set; }
        public bool RampOn { get; set; }
        public double Humidity { get; set; }
        public double MeasuredResistance { get; set; }

        public double TemperatureCompensation { get; set; }
    }
}
