/*
 * Describes one measurement info record tied to a header: its test voltage, time limit, reason for
 * test end, capacitance, resistance, PI, DAR, ramp flag, temperature compensation and humidity.
 */
namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface ICnxInfoMeasurementData
    {
        #region For MeasurementInfo Table in USM database

        string Id { get; set; }

        int TestVoltage { get; set; }

        string TimeLimit { get; set; }

        string ReasonForTestEnd { get; set; }

        string MeasuredCapacitance { get; set; }

        string Comment { get; set; }

        /// <summary>
        /// A double here, while the base header holds its detail count as an int.
        /// </summary>
        double MeasurementDetailCount { get; set; }

        string MeasurementHeaderId { get; set; }

        /// <summary>
        /// PI and DAR are text, unlike the numeric resistance.
        /// </summary>
        string Pi { get; set; }

        string Dar { get; set; }

        bool RampOn { get; set; }

        double MeasuredResistance { get; set; }

        double TemperatureCompensation { get; set; }

        double Humidity { get; set; }

        #endregion For MeasurementInfo Table in USM database
    }
}
