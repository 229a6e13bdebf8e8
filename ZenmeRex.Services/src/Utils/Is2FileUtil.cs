using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.Utils
{
    /// <summary>
    /// Maps the application's temperature unit to the unit the thermal-image files use.
    /// </summary>
    public class Is2FileUtil
    {
        public TEMP_UNIT GetEquivalentSmartViewTempUnit(TemparatureUnit unit)
        {
            switch (unit)
            {
                case TemparatureUnit.FAHRENHEIT:
                    return TEMP_UNIT.TEMP_UNIT_FAHRENHEIT;
                case TemparatureUnit.KELVIN:
                    return TEMP_UNIT.TEMP_UNIT_KELVIN;
                default:
                    return TEMP_UNIT.TEMP_UNIT_CELSIUS;
            }
        }
    }
}
