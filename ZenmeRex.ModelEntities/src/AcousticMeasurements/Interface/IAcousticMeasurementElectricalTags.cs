/*
 * Electrical conditions attached to a measurement's tags through IAcousticMeasurementTags;
 * nullable numbers let ambient temperature, humidity and voltage stay unset rather than zero.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementElectricalTags : IDisposable
    {
        string ElectricalTagsId { get; set; }
        double? AmbientTemperature { get; set; }
        string DischargeType { get; set; }
        double? RelativeHumidity { get; set; }
        double? Voltage { get; set; }
        string WeatherNote { get; set; }
        string ManualDischargeType { get; set; }
        string Frequency { get; set; }
        string TemperatureUnit { get; set; }
    }
}
