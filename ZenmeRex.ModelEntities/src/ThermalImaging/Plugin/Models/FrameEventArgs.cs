/*
 * Event payload pairing a two-dimensional integer pixel grid with a MarkerStatistics object; unset
 * properties remain null.
 */
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using System;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    public class FrameEventArgs : EventArgs
    {
        public int[,] PixelData { get; set; }
        public MarkerStatistics MarkerStatistics { get; set; }
    }
}
