using System.Drawing;
using Selmetra.Thermography.LibSupport;
using SmartHandles;

namespace Selmetra.Thermography.LibSupport1
{
    public abstract partial class DisposableDataBlock
    {
        /// <summary>Takes over the handle's block: elements of the size given, row by row over the rectangle (one row when it has no area).</summary>
        protected DisposableDataBlock(MemoryBlockHandle memBlock, ushort eltSizeBytes, Rectangle associatedRect)
        {
            _memBlock = new MemoryBlockHandle(memBlock);
            _eltSizeBytes = eltSizeBytes;
            _associatedRect = associatedRect;
            _blockOrganization = (associatedRect.Width > 0 && associatedRect.Height > 0) ? BlockOrganization.DATA_BY_RASTER_ROWS : BlockOrganization.DATA_BY_RASTER_COLUMNS;
        }
    }
}
