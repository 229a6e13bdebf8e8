/*
 * Plain holder for electrical tags. Ambient temperature, humidity and voltage are nullable
 * doubles, so an unset reading stays null rather than 0. Discharge type, weather note, frequency
 * and temperature unit are strings. Its Dispose does nothing.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementElectricalTags : IAcousticMeasurementElectricalTags
    {
        public string ElectricalTagsId { get; set; }

        public Double? AmbientTemperature { get; set; }

        public string DischargeType { get; set; }

        public Double? RelativeHumidity { get; set; }

        public Double? Voltage { get; set; }

        public string WeatherNote { get; set; }

        public string ManualDischargeType { get; set; }

        public string Frequency { get; set; }

        public string TemperatureUnit { get; set; }

        public void Dispose()
        {
        }
    }
}
