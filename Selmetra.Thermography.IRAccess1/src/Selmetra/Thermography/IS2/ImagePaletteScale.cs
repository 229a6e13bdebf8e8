/*
 * Holds an image's palette scale settings in fields, fills them from the fixed 20-byte record
 * nested in the image information and writes them back in the same layout. The fields are exposed
 * through the IIRPaletteData read and write accessors. Loading and serializing both pass the float
 * and 32-bit fields through the image-type-specific serializer, while the single-byte fields are
 * read and written directly. Until a record is loaded, the field defaults stand.
 */
using System;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    /// <summary>
    /// The palette scale of an image, stored with the image information as one of its standard
    /// annotations (20 bytes): palette scheme (byte), automatic scaling (byte), range minimum and
    /// maximum (float, C), saturation colour choice (byte), custom colours below and above the
    /// range (32-bit 0xBBGGRR) and ultra contrast (byte).
    /// </summary>
    internal class ImagePaletteScale : DataSegment, IIRPaletteData
    {
        /// <summary>These images use 256-colour palettes.</summary>
        protected const uint PaletteSize = 256;
        /// <summary>The narrowest span a palette may show, in either scaling mode.</summary>
        protected const float MinPaletteSpanC = 0.1f;

        /// <summary>
        /// The scheme byte is widened to int here. Writing back keeps only its low 8 bits, so a
        /// scheme above 255 is not saved as set.
        /// </summary>
        protected int m_paletteScheme;
        /// <summary>
        /// The defaults for a segment made without data are automatic scaling on, the standard
        /// saturation colour and a zero range.
        /// </summary>
        protected bool m_autoScale = true;
        protected float m_rangeMinTempC;
        protected float m_rangeMaxTempC;
        /// <summary>
        /// Like the scheme, this choice is saved as a single byte.
        /// </summary>
        protected int m_saturationColorChoice = (int)PaletteSaturationColorChoice.SATURATIONCOLOR_TYPE_STD;
        protected uint m_customMinColor;
        protected uint m_customMaxColor;
        protected bool m_ultraContrast;

        public ImagePaletteScale(DemandLoad_Interface loader)
            : base(loader)
        {
        }

        /// <summary>
        /// Always true, because the fields hold usable defaults even before LoadFromNestedData
        /// runs.
        /// </summary>
        public override bool IsInitialized()
        {
            return true;
        }

        /// <summary>
        /// The size is the same for every fileOffset, which is why the callers below pass -1.
        /// </summary>
        public override int GetSegmentSize(int fileOffset)
        {
            return 20;
        }

        public override IIRRelatedData GetDataInterface()
        {
            return this;
        }

        public override unsafe int LoadFromNestedData(void* dataBuffer, int bufferSizeBytes, ref int err)
        {
            // A null or short buffer fails with err 13 before any field changes, so a failed load
            // leaves the previous values in place. Bytes past the 20th are ignored, and the return
            // of 20 tells the caller how far to advance.
            if (dataBuffer == null || bufferSizeBytes < GetSegmentSize(-1))
            {
                err = 13;
                return -1;
            }
            byte* buf = (byte*)dataBuffer;
            // The multi-byte fields sit at odd offsets (floats at 2 and 6, colours at 11 and 15)
            // and are read through the serializer.
            DataSerializer serializer = GetImageTypeSpecificSerializer();
            m_paletteScheme = buf[0];
            // Any nonzero byte counts as true, and saving writes it back as 1.
            m_autoScale = buf[1] != 0;
            m_rangeMinTempC = serializer.FloatFromBuffer(buf, 2);
            m_rangeMaxTempC = serializer.FloatFromBuffer(buf, 6);
            m_saturationColorChoice = buf[10];
            m_customMinColor = serializer.U32FromBuffer(buf, 11);
            m_customMaxColor = serializer.U32FromBuffer(buf, 15);
            m_ultraContrast = buf[19] != 0;
            err = 0;
            return GetSegmentSize(-1);
        }

        public override unsafe MemoryBlock GetSerializedSegmentData(int fileOffset, ref int err)
        {
            // The handle frees the block on every early return. Only release, after all 20 bytes
            // are written, hands the block to the caller. When allocation reports a nonzero err,
            // the method returns null.
            using (MemoryBlockHandle block = new MemoryBlockHandle(AllocateMemForSerialization(fileOffset, ref err)))
            {
                if (err != 0)
                    return null;
                byte* buf = (byte*)block.op_MemberSelection().GetMemoryPtrDirect();
                DataSerializer serializer = GetImageTypeSpecificSerializer();
                buf[0] = (byte)m_paletteScheme;
                buf[1] = (byte)(m_autoScale ? 1 : 0);
                serializer.FloatToBuffer(buf, 2, m_rangeMinTempC);
                serializer.FloatToBuffer(buf, 6, m_rangeMaxTempC);
                buf[10] = (byte)m_saturationColorChoice;
                serializer.U32ToBuffer(buf, 11, m_customMinColor);
                serializer.U32ToBuffer(buf, 15, m_customMaxColor);
                buf[19] = (byte)(m_ultraContrast ? 1 : 0);
                return block.release();
            }
        }

        /// <summary>
        /// Palette size and the minimum spans are constants, not part of the record. Both scaling
        /// modes share the 0.1 C minimum.
        /// </summary>
        public virtual uint ReadPaletteSizeField() { return PaletteSize; }
        public virtual float ReadMinPaletteSpanCForManualScaleMode() { return MinPaletteSpanC; }
        public virtual float ReadMinPaletteSpanCForAutoScaleMode() { return MinPaletteSpanC; }
        public virtual bool ReadAutoScaleModeField() { return m_autoScale; }
        /// <summary>
        /// The writers store values as given, with no range check; a minimum above the maximum, for
        /// example, is accepted.
        /// </summary>
        public virtual void WriteAutoScaleModeField(bool autoScaleMode) { m_autoScale = autoScaleMode; }
        public virtual int ReadPaletteSchemeField() { return m_paletteScheme; }
        public virtual void WritePaletteSchemeField(int palScheme) { m_paletteScheme = palScheme; }
        public virtual float ReadPaletteRangeMinTempCField() { return m_rangeMinTempC; }
        public virtual void WritePaletteRangeMinTempCField(float rangeMinTempC) { m_rangeMinTempC = rangeMinTempC; }
        public virtual float ReadPaletteRangeMaxTempCField() { return m_rangeMaxTempC; }
        public virtual void WritePaletteRangeMaxTempCField(float rangeMaxTempC) { m_rangeMaxTempC = rangeMaxTempC; }
        public virtual int ReadSaturationColorChoiceField() { return m_saturationColorChoice; }
        public virtual void WriteSaturationColorChoiceField(int saturationColorChoice) { m_saturationColorChoice = saturationColorChoice; }
        public virtual uint ReadCustomMinSaturationColorRGB32Field() { return m_customMinColor; }
        public virtual void WriteCustomMinSaturationColorRGB32Field(uint rgbColorValue) { m_customMinColor = rgbColorValue; }
        public virtual uint ReadCustomMaxSaturationColorRGB32Field() { return m_customMaxColor; }
        public virtual void WriteCustomMaxSaturationColorRGB32Field(uint rgbColorValue) { m_customMaxColor = rgbColorValue; }
        public virtual bool ReadUltraContrastModeField() { return m_ultraContrast; }
        public virtual void WriteUltraContrastModeField(bool ultraContrastMode) { m_ultraContrast = ultraContrastMode; }
        /// <summary>
        /// Ultra contrast is reported as unsupported and has no parameters, yet its flag is still
        /// loaded and saved.
        /// </summary>
        public virtual bool ReadUltraContrastModeSupported() { return false; }
        public virtual IRomulusUltracontrastParameters GetUltracontrastParameters() { return null; }
    }
}
