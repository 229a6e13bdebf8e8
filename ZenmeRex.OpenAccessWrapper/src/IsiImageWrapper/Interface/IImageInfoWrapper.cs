/*
 * Gives access to an image's metadata, mostly as display strings: capture time, model, serial,
 * severity, calibration range and humidity. It also gives distance, GPS and compass readings per
 * frame. Comments is the only writable member.
 */
using System;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IImageInfoWrapper : IDisposable
    {
        DateTime ImageTime { get; }
        string Comments { get; set; }
        string Model { get; }
        string GetFormattedCalRange(TemperatureUnit unit);
        /// <summary>
        /// Each Valid check takes a frameIndex like the string getter for the same reading.
        /// </summary>
        bool GetDistanceMeasurementValid(int frameIndex);
        string GetDistanceMeasurementInMillimetersString(int frameIndex, MeasurementUnitSystem? units);
        string GetRelativeHumidityString();
        bool GetGPSReadingValid(int frameIndex);
        string GetGPSReadingString(int frameIndex);
        bool GetCompassReadingValid(int frameIndex);
        string GetCompassBearingString(int frameIndex);
        string Severity { get; }
        string SerialNumber { get; }
        /// <summary>
        /// Takes the protocol-buffer TEMP_UNIT, whereas GetFormattedCalRange takes TemperatureUnit.
        /// </summary>
        IThermalImageInfoDetails GetThermalImageInfoDetails(TEMP_UNIT temperatureUnit);
    }
}
