/*
 * Pairs a display name with a ColorAlarmRangeSelection as a Catel model; both have private
 * setters, so the pairing stays fixed after construction.
 */
using System;
using Catel.Data;
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    public class TemperatureAlarmRange : ModelBase
    {
        public TemperatureAlarmRange(string name, ColorAlarmRangeSelection range)
        {
            Name = name;
            Range = range;
        }

        public string Name { get; private set; }
        public ColorAlarmRangeSelection Range { get; private set; }
    }
}
