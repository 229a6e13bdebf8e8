/*
 * Event payload carrying only a two-dimensional integer pixel grid, with no marker statistics.
 */
using Selmetra.Thermography.IRAccess.OAImageImplementation;
using System;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models
{
    public class VisibleFrameEventArgs : EventArgs
    {
        public int[,] PixelData { get; set; }
    }
}
