// Stand-in for the maker's Phantom camera SDK (a device, not served): a frame as the camera sends it,
// with its IRB header, written to a file as its header palette and pixel grid.
using System.IO;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace Selmetra.Thermography.IRAccess.Phantom
{
    public static partial class PhantomWrapper
    {
        public partial struct VC_IRB_IRDATA_HEADER
        {
            public int Palette;
        }

        /// <summary>The camera numbers its palettes as the image palettes are numbered.</summary>
        public static int OpenAccessPaletteToPhantomPalette(PaletteSchemes palette)
        {
            return (int)palette;
        }
    }

    public partial class IRDataFrame_Phantom : IRDataFrame
    {
        public PhantomWrapper.VC_IRB_IRDATA_HEADER IrbIRHeader { get; set; }

        public void WriteToFile(string fileName)
        {
            using (var writer = new BinaryWriter(File.Create(fileName)))
            {
                int rows = PixelData?.GetLength(0) ?? 0, columns = PixelData?.GetLength(1) ?? 0;
                writer.Write(IrbIRHeader.Palette);
                writer.Write(rows);
                writer.Write(columns);
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < columns; c++)
                        writer.Write(PixelData[r, c]);
            }
        }
    }
}
