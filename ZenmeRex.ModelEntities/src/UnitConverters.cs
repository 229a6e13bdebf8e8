/*
 * Converts lengths between meters and feet, and temperatures among Celsius, Fahrenheit and Kelvin.
 * LengthConverter rewrites the value and the unit string in place through ref parameters,
 * according to the configured unit system. TemperatureConverter returns a converted value and
 * leaves its input alone.
 */
using System;
using System.Linq;

namespace ZenmeRex.ModelEntities
{
    public class LengthConverter : ILengthConverter
    {
        /// <summary>
        /// Convert distance length to specified unit
        /// </summary>
        /// <param name="settingsLengthUnit">specified unit to convert to</param>
        /// <param name="distanceToSourceUnit">distance source unit in String format</param>
        /// <param name="distanceToSourceValue">distance source unit in Double value</param>
        public void ConvertLength(LengthUnit settingsLengthUnit, ref string distanceToSourceUnit, ref double distanceToSourceValue)
        {
            //Metric  - Meter
            if (settingsLengthUnit == LengthUnit.Metric && !(distanceToSourceUnit.ToLower().StartsWith("Metric".ToLower()) || (distanceToSourceUnit.ToLower().StartsWith("METER".ToLower()))))
            {
                // Any unit that doesn't start with metric or meter (case-insensitive) is treated
                // as feet: 10 becomes 3.048 and the unit becomes METER. distanceToSourceUnit must
                // not be null, since ToLower is called on it.
                distanceToSourceValue = distanceToSourceValue * .3048;
                distanceToSourceUnit = "METER";
            }

            //Imperial   - Feet
            if (settingsLengthUnit == LengthUnit.Imperial)
            {
                // For imperial, only metric values are converted, and other units are left as
                // given: 3 meters becomes about 9.84 feet.
                if (distanceToSourceUnit.ToLower().StartsWith("Metric".ToLower()) || distanceToSourceUnit.ToLower().StartsWith("METER".ToLower()))
                {
                    distanceToSourceValue = distanceToSourceValue * 3.28084;
                    distanceToSourceUnit = "FEET";
                }
            }
        }
    }

    public class TemperatureConverter : ITemperatureConverter
    {
        public TemperatureConverter() { }

        public double ConvertTemperatureUnits(TemparatureUnit toConvert, TemparatureUnit from, double value)
        {
            // Stays 0 when no case below matches the pair of units.
            double returnValue = 0;

            // no conversion needed
            if (toConvert == from)
            {
                return value;
            }

            switch(toConvert)
            {
                case TemparatureUnit.FAHRENHEIT:
                    switch(from)
                    {
                        case TemparatureUnit.CELSIUS:
                            // 100 °C gives 212 °F.
                            returnValue = ((value * 9.0 / 5.0) + 32);
                            break;
                        case TemparatureUnit.KELVIN:
                            // Shifts Kelvin to Celsius first: 300 K gives 26.85 × 1.8 + 32 = 80.33
                            // °F.
                            returnValue = (((1.8 * (value - 273.15))) + 32);
                            break;
                        default:
                            break;
                    }

                    break;
                case TemparatureUnit.KELVIN:
                    switch (from)
                    {
                        case TemparatureUnit.FAHRENHEIT:
                            // Adds 459.67, then scales by 5/9: 32 °F gives 491.67 × 5 / 9 = 273.15
                            // K.
                            returnValue = (((value + 459.67) * 5.0) / 9.0);
                            break;
                        case TemparatureUnit.CELSIUS:
                            returnValue = value + 273.15;
                            break;
                        default:
                            break;
                    }
                    break;
                case TemparatureUnit.CELSIUS:
                    switch (from)
                    {
                        case TemparatureUnit.FAHRENHEIT:
                            // 212 °F gives 180 × 5 / 9 = 100 °C.
                            returnValue = (value - 32) * 5.0 / 9.0;
                            break;
                        case TemparatureUnit.KELVIN:
                            returnValue = value - 273.15;
                            break;
                    }
                    break;
            }

            return returnValue;
        }
    }
}
