/*
 * Contract for converting a temperature and returning the result; the target unit is passed first
 * and the source unit second.
 */
namespace ZenmeRex.ModelEntities
{
    public interface ITemperatureConverter
    {
        double ConvertTemperatureUnits(TemparatureUnit toConvert, TemparatureUnit from, double value);
    }
}
