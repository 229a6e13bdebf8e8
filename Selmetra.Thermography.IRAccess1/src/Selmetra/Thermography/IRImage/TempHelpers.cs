using System;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// Checks and conversions of the radiometric values: temperatures (kept in Celsius inside the
    /// library), emissivity and the transmission correction coefficient.
    /// </summary>
    internal static unsafe class TempHelpers
    {
        public const double AbsoluteZeroC = -273.15;
        public const float MinEmissivity = 0.01f;
        public const float MaxEmissivity = 1.0f;
        /// <summary>Transmission coefficients at or below this do not describe a usable window.</summary>
        public const float MinTransmissionCorrectionCoefficient = 0.25f;
        public const float MaxTransmissionCorrectionCoefficient = 1.0f;

        public static bool IsValidTempC(double tempC)
        {
            return !double.IsNaN(tempC) && !double.IsInfinity(tempC) && tempC >= AbsoluteZeroC;
        }

        /// <summary>
        /// An absolute temperature is valid at or above absolute zero in its unit; a temperature
        /// difference (absoluteTemp false) only has to be a finite number.
        /// </summary>
        public static bool IsValidTemp(bool absoluteTemp, double temp, TemperatureUnit units)
        {
            if (double.IsNaN(temp) || double.IsInfinity(temp))
                return false;
            if (!absoluteTemp)
                return true;
            if (ConvertTemp(ref temp, units, TemperatureUnit.Celsius) != 0)
                return false;
            return temp >= AbsoluteZeroC - 1e-9;
        }

        public static bool IsValidEmissivity(double emissivity)
        {
            return !double.IsNaN(emissivity) && emissivity >= MinEmissivity && emissivity <= MaxEmissivity;
        }

        /// <summary>
        /// Rounds to two decimals and brings the value into 0.01..1.0. Returns 0 when the value was
        /// in range, 87 when it had to be clamped and 13 (left as is) when it is not a number.
        /// </summary>
        public static int NormalizeEmissivity(ref float emissivity)
        {
            double e = emissivity;
            int err = NormalizeEmissivity(ref e);
            emissivity = (float)e;
            return err;
        }

        public static int NormalizeEmissivity(ref double emissivity)
        {
            if (double.IsNaN(emissivity) || double.IsInfinity(emissivity))
                return 13;
            double rounded = Math.Round(emissivity, 2);
            int err = IsValidEmissivity(rounded) ? 0 : 87;
            emissivity = Math.Max(MinEmissivity, Math.Min(MaxEmissivity, rounded));
            return err;
        }

        public static bool IsValidTransmissionCorrectionCoefficient(double coefficient)
        {
            return !double.IsNaN(coefficient) && coefficient > MinTransmissionCorrectionCoefficient && coefficient <= MaxTransmissionCorrectionCoefficient;
        }

        /// <summary>Rounds a valid coefficient to three decimals and returns 0; an invalid one is left as is (87).</summary>
        public static int NormalizeTransmissionCorrectionCoefficient(ref float coefficient)
        {
            if (!IsValidTransmissionCorrectionCoefficient(coefficient))
                return 87;
            coefficient = (float)Math.Round(coefficient, 3);
            return 0;
        }

        /// <summary>Converts a temperature between units in place; 87 for an unknown unit.</summary>
        public static int ConvertTemp(ref double temp, TemperatureUnit fromUnits, TemperatureUnit toUnits)
        {
            if (fromUnits == toUnits)
                return 0;
            if (!IsKnownUnit(fromUnits) || !IsKnownUnit(toUnits))
                return 87;
            temp = TemperatureMath.ConvertTemperatureUnits(temp, fromUnits, toUnits);
            return 0;
        }

        public static int ConvertTemp(ref float temp, TemperatureUnit fromUnits, TemperatureUnit toUnits)
        {
            double t = temp;
            int err = ConvertTemp(ref t, fromUnits, toUnits);
            temp = (float)t;
            return err;
        }

        /// <summary>
        /// Converts count Celsius values in place. Temperature differences (deltas true) only
        /// scale: a difference of 1 C is 1 K and 1.8 F.
        /// </summary>
        public static int ConvertTemperaturesFromCToSpecified(double* temps, int count, TemperatureUnit toUnits, bool deltas)
        {
            if (temps == null || count < 0 || !IsKnownUnit(toUnits))
                return 87;
            for (int i = 0; i < count; i++)
            {
                if (!deltas)
                    ConvertTemp(ref temps[i], TemperatureUnit.Celsius, toUnits);
                else if (toUnits == TemperatureUnit.Fahrenheit)
                    temps[i] *= 1.8;
            }
            return 0;
        }

        public static int ConvertTemperaturesFromCToSpecified(float* temps, int count, TemperatureUnit toUnits, bool deltas)
        {
            if (temps == null || count < 0 || !IsKnownUnit(toUnits))
                return 87;
            for (int i = 0; i < count; i++)
            {
                if (!deltas)
                    ConvertTemp(ref temps[i], TemperatureUnit.Celsius, toUnits);
                else if (toUnits == TemperatureUnit.Fahrenheit)
                    temps[i] *= 1.8f;
            }
            return 0;
        }

        private static bool IsKnownUnit(TemperatureUnit units)
        {
            return units == TemperatureUnit.Celsius || units == TemperatureUnit.Fahrenheit || units == TemperatureUnit.Kelvin;
        }
    }
}
