using System.Drawing;

namespace Selmetra.Thermography.IRAccess
{
    internal partial class RasterizedIRMarkerIteratorImpl
    {
        /// <summary>Walks a marker raster (row, columns, -1 for each row; -1 at the end), which it takes over.</summary>
        internal RasterizedIRMarkerIteratorImpl(Selmetra.Thermography.LibSupport1.MemoryBlock raster, Rectangle irSensorAreaOverlap)
        {
            _raster = new SmartHandles.MemoryBlockHandle(raster);
            _irSensorAreaOverlap = irSensorAreaOverlap;
            Reset();
        }
    }
}
