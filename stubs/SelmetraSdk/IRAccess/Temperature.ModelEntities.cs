// Stand-in for the maker's thermal-image SDK (not served): temperatures built from a unit,
// temperature spans (differences) and the level and span of a range.
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess
{
    public partial class Temperature
    {
        public Temperature(TemperatureUnit unit, double value)
            : this(TemperatureMath.ConvertTemperatureUnits(value, unit, TemperatureUnit.Celsius))
        {
        }

        public static Temperature operator +(Temperature temperature, TemperatureSpan span)
        {
            return new Temperature(temperature.Celsius + span.Celsius);
        }

        /// <summary>The value in the unit, formatted; outside the accurate range it is marked "~",
        /// outside the approximate range too "?".</summary>
        public string ToString(TemperatureUnit unit, TemperatureRange accurateRange, TemperatureRange approximateRange, bool withUnit, string format)
        {
            string text = GetAs(unit).ToString(format);
            if (approximateRange != null && !approximateRange.Contains(this))
            {
                text = "?" + text;
            }
            else if (accurateRange != null && !accurateRange.Contains(this))
            {
                text = "~" + text;
            }
            if (withUnit)
            {
                text += unit == TemperatureUnit.Fahrenheit ? " °F" : unit == TemperatureUnit.Kelvin ? " K" : " °C";
            }
            return text;
        }
    }

    /// <summary>A temperature difference, kept in Celsius degrees.</summary>
    public partial class TemperatureSpan
    {
        public TemperatureSpan(double celsiusDegrees)
        {
            Celsius = celsiusDegrees;
        }

        public double Celsius { get; }

        /// <summary>A difference: the same in Celsius and Kelvin, 9/5 of it in Fahrenheit.</summary>
        public double GetAs(TemperatureUnit unit)
        {
            return unit == TemperatureUnit.Fahrenheit ? Celsius * 9.0 / 5.0 : Celsius;
        }

        public static TemperatureSpan operator /(TemperatureSpan span, double divisor)
        {
            return new TemperatureSpan(span.Celsius / divisor);
        }
    }

    public partial class TemperatureRange
    {
        /// <summary>An empty range (no Min or Max).</summary>
        public TemperatureRange()
        {
        }

        public TemperatureSpan Span => new TemperatureSpan(Max.Celsius - Min.Celsius);

        /// <summary>The middle of the range.</summary>
        public Temperature Level => new Temperature((Min.Celsius + Max.Celsius) / 2.0);

        public bool Contains(Temperature temperature)
        {
            return Min != null && Max != null && temperature.Celsius >= Min.Celsius && temperature.Celsius <= Max.Celsius;
        }
    }

    public static partial class TemperatureUnitConversion
    {
        public static double GetAs(this Temperature temperature, TEMP_UNIT unit)
        {
            return temperature.GetAs(unit.ToTemperatureUnit());
        }

        public static double GetBackgroundTemp(this EmissivityBGTempTransmission ebt, TEMP_UNIT unit)
        {
            return ebt.GetBackgroundTemp(unit.ToTemperatureUnit());
        }

        public static double SetBackgroundTemp(this EmissivityBGTempTransmission ebt, double value, TEMP_UNIT unit)
        {
            return ebt.SetBackgroundTemp(value, unit.ToTemperatureUnit());
        }
    }
}
