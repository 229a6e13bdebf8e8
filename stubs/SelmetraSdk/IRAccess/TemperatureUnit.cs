// Stand-in for the maker's thermal-image SDK (not served): temperature units and their conversion.
using System;

namespace Selmetra.Thermography.IRAccess
{
    public enum TemperatureUnit
    {
        Celsius = 0,
        Fahrenheit = 1,
        Kelvin = 2,
        UnknownTempUnit = 3,
        C = Celsius,
        CELSIUS = Celsius,
        F = Fahrenheit,
        FAHRENHEIT = Fahrenheit,
        K = Kelvin,
        KELVIN = Kelvin,
        celsius = Celsius,
        fahrenheit = Fahrenheit,
        kelvin = Kelvin,
        Celcius = Celsius,
        Celsius_unit = Celsius
    }

    public static partial class TemperatureMath
    {
        /// <summary>Converts a temperature between Celsius, Fahrenheit and Kelvin.</summary>
        public static double ConvertTemperatureUnits(double value, TemperatureUnit fromUnit, TemperatureUnit toUnit)
        {
            if (fromUnit == toUnit)
            {
                return value;
            }
            double celsius;
            switch (fromUnit)
            {
                case TemperatureUnit.Celsius: celsius = value; break;
                case TemperatureUnit.Fahrenheit: celsius = (value - 32.0) * 5.0 / 9.0; break;
                case TemperatureUnit.Kelvin: celsius = value - 273.15; break;
                default: throw new ArgumentException("fromUnit");
            }
            switch (toUnit)
            {
                case TemperatureUnit.Celsius: return celsius;
                case TemperatureUnit.Fahrenheit: return celsius * 9.0 / 5.0 + 32.0;
                case TemperatureUnit.Kelvin: return celsius + 273.15;
                default: throw new ArgumentException("toUnit");
            }
        }
    }
}
