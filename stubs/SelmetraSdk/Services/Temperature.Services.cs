// Stand-in for the maker's thermal-image SDK (not served): the name of a temperature unit as the
// services' exports print it.
namespace Selmetra.Thermography.IRAccess
{
    public partial class Temperature
    {
        public static string GetUnitName(TemperatureUnit unit)
        {
            switch (unit)
            {
                case TemperatureUnit.Fahrenheit:
                    return "°F";
                case TemperatureUnit.Kelvin:
                    return "K";
                default:
                    return "°C";
            }
        }
    }
}
