// Stand-in for the maker's thermal-image SDK (not served): a temperature kept in Celsius and read
// in any unit, and a range of two of them.
namespace Selmetra.Thermography.IRAccess
{
    public partial class Temperature
    {
        public Temperature()
        {
        }

        public Temperature(double celsius)
        {
            Celsius = celsius;
        }

        public double Celsius { get; set; }

        public double Fahrenheit
        {
            get { return GetAs(TemperatureUnit.Fahrenheit); }
            set { Celsius = TemperatureMath.ConvertTemperatureUnits(value, TemperatureUnit.Fahrenheit, TemperatureUnit.Celsius); }
        }

        public double Kelvin
        {
            get { return GetAs(TemperatureUnit.Kelvin); }
            set { Celsius = TemperatureMath.ConvertTemperatureUnits(value, TemperatureUnit.Kelvin, TemperatureUnit.Celsius); }
        }

        public double GetAs(TemperatureUnit unit)
        {
            return TemperatureMath.ConvertTemperatureUnits(Celsius, TemperatureUnit.Celsius, unit);
        }
    }

    public partial class TemperatureRange
    {
        public TemperatureRange(Temperature min, Temperature max)
        {
            Min = min;
            Max = max;
        }

        public Temperature Min { get; }

        public Temperature Max { get; }

        /// <summary>"min - max" in the unit, one decimal, e.g. "-20.0 - 120.0 °C".</summary>
        public string Format(TemperatureUnit unit)
        {
            string symbol = unit == TemperatureUnit.Fahrenheit ? "°F" : unit == TemperatureUnit.Kelvin ? "K" : "°C";
            return Min.GetAs(unit).ToString("N1") + " - " + Max.GetAs(unit).ToString("N1") + " " + symbol;
        }
    }
}
