/*
 * Pairs a display name with a ColorAlarmMode as a Catel model; both values are set only in the
 * constructor.
 */
using Catel.Data;
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    public class TemperatureAlarm : ModelBase
    {
        public TemperatureAlarm(string name, ColorAlarmMode mode)
        {
            Name = name;
            Mode = mode;
        }

        public string Name { get; private set; }
        public ColorAlarmMode Mode { get; private set; }
    }
}
