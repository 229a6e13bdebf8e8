/*
 * Pairs a display name with a StreamMode; the name is fixed at construction, while Mode has a
 * public setter.
 */
using Selmetra.Thermography.IRAccess.Streaming;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    public class StreamingMode
    {
        public StreamingMode(string name, StreamMode mode)
        {
            Name = name;
            Mode = mode;
        }

        public StreamMode Mode { get; set; }

        public string Name { get; private set; }
    }
}
