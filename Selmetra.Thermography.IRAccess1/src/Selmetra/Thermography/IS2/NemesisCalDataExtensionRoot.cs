using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// The calibration extension of a Nemesis file: after version and size, the number of distinct
    /// palette colours (offset 8) and, per palette, the smallest temperature span (C) automatic
    /// scaling may use in linear mode (offset 12, one float per palette).
    /// </summary>
    internal abstract class NemesisCalDataExtensionRoot : IS2DataProxy, INemesisCalDataExtension
    {
        protected const int MaxDistinctPaletteColorsOffset = 8;
        protected const int MinAutoSpanTableOffset = 12;

        protected NemesisCalDataExtensionRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle data)
            : base(dataHost, tiDeviceFamily, data)
        {
        }

        public virtual uint GetMaxDistinctPaletteColors()
        {
            return ReadUInt32Field(MaxDistinctPaletteColorsOffset, 0);
        }

        /// <summary>The smallest span for the palette; 0 when the table has no entry for it.</summary>
        public virtual unsafe float GetMinAutoSpanForLinearPaletteMode(IR_PALETTE irPalette)
        {
            int offset = MinAutoSpanTableOffset + 4 * (int)irPalette;
            if ((int)irPalette < 0 || !IsValidIS2DataOffset(offset + 4))
                return 0f;
            return *(float*)(GetIS2DataPtr() + offset);
        }
    }
}
