/*
 * Pairs a display name with a PaletteSaturationType; both are set once in the constructor and are
 * read-only from outside.
 */
using Selmetra.Thermography.SmartView.Components;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    public class Saturation
    {
        public string Name { get; private set; }
        public PaletteSaturationType Type { get; private set; }

        public Saturation(string name, PaletteSaturationType type)
        {
            Name = name;
            Type = type;
        }
    }
}
