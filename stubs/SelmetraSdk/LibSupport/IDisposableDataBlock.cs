// Stand-in for the maker's thermal-image SDK (not served): a block of unmanaged pixel data.
using System;
using System.Drawing;

namespace Selmetra.Thermography.LibSupport
{
    public enum BlockOrganization
    {
        DATA_BY_RASTER_ROWS,
        DATA_BY_RASTER_COLUMNS
    }

    public partial interface IDisposableDataBlock : IDisposable
    {
        int GetBlockSizeBytes();
        int GetElementSizeBytes();
        int GetNumElements();
        BlockOrganization GetBlockOrganization();
        IntPtr GetDataPtrDirectCLI();
        Rectangle GetAssociatedRectangle();
    }
}
