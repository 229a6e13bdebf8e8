/*
 * Gives typed access to a fixed-layout image-info block held in an IS2DataProxy buffer, reading
 * and writing its fields in place through unsafe pointers. Field access goes through
 * GetDataPtr_Common, which yields a pointer only when the embedded size is 0x30 or 0x34; otherwise
 * each accessor falls back to a default or does nothing. Display options are single bits of the
 * ShowAnnotations word, and the unit and language codes are bit fields of DisplayTemperatureUnits.
 * Emissivity, background temperature and transmission live only in fields of this object.
 * PritaraImageInfo_V3 adds the checks run after a load.
 */
namespace Selmetra.Thermography.IS2
{
    using SmartHandles;
    using System;
    using System.Drawing;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.IRData;

    internal abstract class PritaraImageInfoRoot : IS2DataProxy, IIRImageInfoV1
    {
        // Fields
        protected float _emissivity;
        /// <summary>
        /// These three values are never written to the data block; their getters return the
        /// constructor defaults until the matching setter runs.
        /// </summary>
        protected float _bgTempC;
        protected float _transmissionFactor;

        // Methods
        protected PritaraImageInfoRoot(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle imageInfoData) : base(dataHost, tiDeviceFamily, imageInfoData)
        {
            this._emissivity = 0f;
            this._bgTempC = -274f;
            this._transmissionFactor = 0f;
        }

        public virtual unsafe byte GetAlphaLevel()
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if ((tiidv != null) && this.IsBlendingLevelAdjustmentSupported())
            {
                // The level is the low byte of BlendingLevel; the upper 24 bits belong to other
                // data and are left alone.
                byte alphaLevel = (byte) Math.Abs((int) (tiidv->BlendingLevel.UInt32 & 0xff));
                GC.KeepAlive(this);
                return alphaLevel;
            }
            // 0xff is returned both when there is no block and when there is no VL image to blend
            // with.
            return 0xff;
        }

        public virtual unsafe byte SetAlphaLevel(byte alphaLevel)
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if ((tiidv != null) && this.IsBlendingLevelAdjustmentSupported())
            {
                uint flags = tiidv->BlendingLevel.UInt32;
                // Only the low byte changes: a word of 0x12345680 with level 0x40 becomes
                // 0x12345640. The input is returned on success, 0xff when nothing was written.
                tiidv->BlendingLevel.UInt32 = ((byte) Math.Abs((int) alphaLevel)) | (flags & 0xffffff00);
                GC.KeepAlive(this);
                return alphaLevel;
            }
            return 0xff;
        }

        public virtual float GetCenterBoxAverageTemperature()
        {
            // No temperature is stored at this level, so the getter returns -273.15, the setter
            // does nothing and the validity flag reads false.
            return -273.15f;
        }

        public virtual void SetCenterBoxAverageTemperature(float value)
        {
        }

        public virtual uint GetCenterBoxFlags()
        {
            return 0;
        }

        public virtual uint SetCenterBoxFlags(uint value)
        {
            return 0;
        }

        public virtual unsafe Rectangle GetCenterBoxRectangle()
        {
            Rectangle rectangle;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv == null)
            {
                // Without a block the box is centred and half the IR size; with the default 15x15,
                // width and height are 15>>1=7 and left/top are 15>>2=3, giving (3,3,7,7).
                uint height = ((uint) this.GetIRDataHeight()) >> 1;
                uint width = ((uint) this.GetIRDataWidth()) >> 1;
                uint top = ((uint) this.GetIRDataHeight()) >> 2;
                rectangle = new Rectangle(this.GetIRDataWidth() >> 2, (int) top, (int) width, (int) height);
            }
            else
            {
                // The corners are stored as linear pixel indices and turned into (x,y) through the
                // IR width.
                Point upperLeft = this.GetPointCoordinates((uint) tiidv->CenterBoxUpperLeftPixelIndex.Int32);
                Point lowerRight = this.GetPointCoordinates((uint) tiidv->CenterBoxLowerRightPixelIndex.Int32);
                // FromLTRB treats right/bottom as exclusive, so 1 is added to include the
                // lower-right pixel; corners (2,3) and (5,6) give a 4x4 rectangle.
                rectangle = Rectangle.FromLTRB(upperLeft.X, upperLeft.Y, lowerRight.X + 1, lowerRight.Y + 1);
            }
            GC.KeepAlive(this);
            return rectangle;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetCenterBoxTemperatureIsValid()
        {
            return false;
        }

        public virtual void SetCenterBoxTemperatureIsValid([MarshalAs(UnmanagedType.U1)] bool flag)
        {
        }

        public virtual unsafe Point GetCenterpoint(Size* irSensorSize)
        {
            // The size argument is not read; both overloads decode the first centre-point index
            // from the block.
            uint pixelIndex = this.GetFirstCenterPointPixelIndex();
            return this.GetPointCoordinates(pixelIndex);
        }

        public virtual Point GetCenterpoint(int irSensorSize)
        {
            return this.GetPointCoordinates(this.GetFirstCenterPointPixelIndex());
        }

        public virtual byte GetCenterPointWidth()
        {
            return 1;
        }

        public virtual int SetCenterPointWidth(byte cpWidth)
        {
            return 0x32;
        }

        public virtual int GetColdpointPixelIndex()
        {
            return -1;
        }

        public virtual unsafe TemperatureUnit GetDisplayTemperatureUnits()
        {
            int units = 0;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (null != tiidv)
            {
                units = tiidv->DisplayTemperatureUnits.Int32;
            }
            // The unit code is bits 20-22; with no block the word stays 0, so the result is enum
            // value 0.
            return (TemperatureUnit) ((units >> 20) & 7);
        }

        public virtual float GetEmissivity()
        {
            return this._emissivity;
        }

        public virtual float GetBgTempC()
        {
            return this._bgTempC;
        }

        public virtual int SetBgTempC(float bgTempC)
        {
            this._bgTempC = bgTempC;
            return 0;
        }

        public virtual int GetHotpointPixelIndex()
        {
            return -1;
        }

        public virtual ushort GetIRDataWidth()
        {
            // Both IR dimensions are 15 here, and every size-based result in this class (centre
            // box, pixel coordinates) depends on them unless a subclass overrides them.
            return 15;
        }

        public virtual ushort GetIRDataHeight()
        {
            return 15;
        }

        public virtual IRLENS_TYPE GetIRLensType()
        {
            return IRLENS_TYPE.SCANNER_8D_IR_LENS;
        }

        public virtual ADDON_IRLENS_TYPE GetAddOnIRLensType()
        {
            return ADDON_IRLENS_TYPE.ADDON_IRLENS_NONE;
        }

        public virtual string GetIRLensDescription()
        {
            return null;
        }

        public virtual string GetIRLensSerialNumber()
        {
            return null;
        }

        public virtual unsafe long GetImageTimestampInWindowsFormat()
        {
            long result;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (null != tiidv)
            {
                long timestamp = tiidv->ImageTimestamp.Int64;
                // A negative stored timestamp is treated like a missing block and gives -1.
                if (timestamp >= 0L)
                {
                    result = Conversions.GetWindowsFileTime(timestamp);
                    GC.KeepAlive(this);
                    return result;
                }
            }
            GC.KeepAlive(this);
            return -1L;
        }

        public virtual unsafe int GetLanguageCode()
        {
            uint displayUnitsWord = 0;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (null != tiidv)
            {
                displayUnitsWord = tiidv->DisplayTemperatureUnits.UInt32;
            }
            // The language code is bits 8-13 of the same word that holds the display unit; it is 0
            // when there is no block.
            return (int) ((displayUnitsWord >> 8) & 0x3f);
        }

        public virtual unsafe uint GetMaximumCenterBoxHeight()
        {
            // The minimum and maximum box sizes are both half the IR dimensions, so the box size
            // cannot vary between them.
            return ((uint) this.GetIRDataHeight()) >> 1;
        }

        public virtual unsafe uint GetMaximumCenterBoxWidth()
        {
            return ((uint) this.GetIRDataWidth()) >> 1;
        }

        public virtual unsafe uint GetMinimumCenterBoxHeight()
        {
            return ((uint) this.GetIRDataHeight()) >> 1;
        }

        public virtual unsafe uint GetMinimumCenterBoxWidth()
        {
            return ((uint) this.GetIRDataWidth()) >> 1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetPIPMode()
        {
            uint flags = 0;
            // flags stays 0, so this returns false, unless PIP is supported and a block exists.
            if (this.IsPIPModeSupported() && (null != this.GetDataPtr_Common()))
            {
                flags = this.GetDataPtr_Common()->ShowAnnotations.UInt32;
            }
            return 0 != ((flags >> 14) & 1);
        }

        public virtual unsafe int SetPIPMode([MarshalAs(UnmanagedType.U1)] bool pipMode)
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv == null)
            {
                // A missing block is reported as 0x139F before any mode checks run.
                return 0x139F;
            }
            // Asking for the mode already in effect succeeds at once.
            if (this.GetPIPMode() == pipMode)
            {
                return 0;
            }
            bool pipModeSupported = this.IsPIPModeSupported();
            // Asking for PIP off where PIP is unsupported also counts as success.
            if (!pipModeSupported && !pipMode)
            {
                return 0;
            }
            bool pipModeRequired = this.IsPIPModeRequired();
            bool fsModeRequired = this.IsFSModeRequired();
            bool conflict = false;
            if (pipModeRequired)
            {
                // conflict becomes true only when PIP is required and the request is to turn it
                // off.
                conflict = pipMode ? conflict : true;
            }
            // Turning PIP on fails when full-screen mode is required (no VL image), and turning it
            // off fails when PIP is required; otherwise the result follows IsPIPModeSupported.
            if ((fsModeRequired && pipMode) || conflict)
            {
                return 0x32;
            }
            return pipModeSupported ? 0 : 0x32;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetPIPModeFlag()
        {
            // Unlike GetPIPMode, this reads bit 14 without asking IsPIPModeSupported, which lets
            // IsPIPModeSupported call it without recursion.
            uint flags = 0;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (null != tiidv)
            {
                flags = tiidv->ShowAnnotations.UInt32;
            }
            return 0 != ((flags >> 14) & 1);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetShowCenterbox()
        {
            uint flags;
            uint cbfValue;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv == null)
            {
                return false;
            }
            flags = tiidv->ShowAnnotations.UInt32;
            // With bit 18 clear, bit 0 of the centre-box flags is checked before reporting the box
            // as hidden; the base GetCenterBoxFlags returns 0, so this path acts only when a
            // subclass supplies flags.
            if ((flags & 0x40000) == 0)
            {
                cbfValue = this.GetCenterBoxFlags();
                // This could be a legacy image file with CB properties stored elsewhere!
                if ((cbfValue & 1) != 0)
                {
                    this.SetShowCenterbox(true);
                    // Reset the LSB back to zero since we no longer need it.
                    this.SetCenterBoxFlags(cbfValue & ~(uint)1);

                    // Now we can honor the SCB annotations uint32 in the future.
                    flags |= 0x40000;
                }
            }

            // The local copy also gets bit 18 in the migrated case, so this first call already
            // returns true.
            return ( 0 != ( ( flags >> 18 ) & 1 ) ) ? true : false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetShowCenterpoint()
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv == null)
            {
                return false;
            }
            // ShowAnnotations bit positions used by the getters and setters here: 14 PIP, 15
            // coldpoint, 16 hotpoint, 17 centre point, 18 centre box, 19 radiometric annotations.
            return (0 != ((tiidv->ShowAnnotations.UInt32 >> 17) & 1));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetShowColdpoint()
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv == null)
            {
                return false;
            }
            return (0 != ((tiidv->ShowAnnotations.UInt32 >> 15) & 1));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetShowHotpoint()
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv == null)
            {
                return false;
            }
            return (0 != ((tiidv->ShowAnnotations.UInt32 >> 16) & 1));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool GetShowRadiometricAnnotations()
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv == null)
            {
                return false;
            }
            return (0 != ((tiidv->ShowAnnotations.UInt32 >> 19) & 1));
        }

        public virtual float GetTransmissionCorrectionCoefficient()
        {
            return this._transmissionFactor;
        }

        public virtual int SetTransmissionCorrectionCoefficient(float transmissionCoeff)
        {
            this._transmissionFactor = transmissionCoeff;
            return 0;
        }

        public virtual uint GetUserDefinedMarkersCount()
        {
            return 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetUserDefinedMarkerInfo(uint markerIndex, ref string markerName, ref uint markerEnabledFlag, ref uint markerType, ref int markerPixelIndexUL, ref int markerPixelIndexLR, ref float markerEmissivity, ref float markerBackgroundTemp, ref float markerTransmission)
        {
            return false;
        }

        public virtual unsafe ushort GetVLDataHeight()
        {
            ushort height = 0;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (null != tiidv)
            {
                // The stored Int32 is cut to 16 bits, and 0 without a block, which
                // HasAssociatedControlImage treats as no VL image.
                height = (ushort) tiidv->VLImageHeight.Int32;
            }
            return height;
        }

        public virtual unsafe ushort GetVLDataWidth()
        {
            ushort width = 0;
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (null != tiidv)
            {
                width = (ushort) tiidv->VLImageWidth.Int32;
            }
            return width;
        }

        public virtual byte GetZoomFactor()
        {
            return 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsBlendingLevelAdjustmentSupported()
        {
            // Blending, temperature alarms and PIP all depend on a VL image being present.
            return this.HasAssociatedControlImage();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsFSModeRequired()
        {
            // The inverse of HasAssociatedControlImage: without a VL image, full-screen mode is
            // required.
            return (this.HasAssociatedControlImage() ? false : true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsInitialized()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsPIPModeRequired()
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsPIPModeSupported()
        {
            bool pipModeFlag;
            bool associatedControlImage = this.HasAssociatedControlImage();
            // PIP needs a VL image and then either a VL width of exactly 1200 or bit 14 already
            // set; width 640 with bit 14 clear gives false.
            int vlWidthAllowsPIP = (1200 == this.GetVLDataWidth()) ? 1 : 0;
            pipModeFlag = this.GetPIPModeFlag();
            if (!associatedControlImage)
            {
                return false;
            }
            if (vlWidthAllowsPIP == 0)
            {
                if (!pipModeFlag)
                {
                    return false;
                }
            }
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsTempAlarmsSupported()
        {
            return this.HasAssociatedControlImage();
        }

        public virtual int PopulatePropertiesFrom(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData)
        {
            // In this call this object is the target the properties are copied into;
            // PopulatePropertiesTo passes it as the source.
            return IIRImageInfoV1Helpers.PopulatePropertiesFrom(loader, imageInfo, this, cameraAvailablePData, centerboxData);
        }

        public virtual int PopulatePropertiesTo(IS2Loader loader, IIRImageInfo imageInfo, ICameraAvailableIRData cameraAvailablePData, IGladiatorCenterbox centerboxData, [MarshalAs(UnmanagedType.U1)] bool initialPropertiesMigration)
        {
            return IIRImageInfoV1Helpers.PopulatePropertiesTo(loader, this, imageInfo, cameraAvailablePData, centerboxData, initialPropertiesMigration);
        }

        public virtual unsafe int SetDisplayTemperatureUnits(TemperatureUnit dispTU)
        {
            // Kelvin is accepted and returns 0 but writes nothing to the block.
            if (dispTU == TemperatureUnit.Kelvin)
            {
                return 0;
            }
            switch (dispTU)
            {
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Celsius:
                    {
                        THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
                        if (null != tiidv)
                        {
                            // Only bits 20-22 are replaced, so the language code and the other
                            // bits of the word are kept.
                            tiidv->DisplayTemperatureUnits.UInt32 = ((((uint) dispTU) & 7) << 20) | (tiidv->DisplayTemperatureUnits.UInt32 & ~(7u << 20));
                            return 0;
                        }
                        return 0x139F;
                    }
            }

            GC.KeepAlive(this);
            // Any other unit returns 0x57 without touching the block.
            return 0x57;
        }

        public virtual int SetEmissivity(float em)
        {
            this._emissivity = em;
            return 0;
        }

        public virtual unsafe void SetShowCenterbox([MarshalAs(UnmanagedType.U1)] bool showCB)
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv != null)
            {
                uint flags = tiidv->ShowAnnotations.UInt32;
                uint showBit = showCB ? 1u : 0u;
                // The bit is cleared and then set from the flag, so the other annotation bits are
                // preserved; the setters below do the same for their own bits.
                tiidv->ShowAnnotations.UInt32 = (showBit << 18) | (flags & ~(1u << 18));
            }
        }

        public virtual unsafe void SetShowCenterpoint([MarshalAs(UnmanagedType.U1)] bool showCP)
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv != null)
            {
                uint flags = tiidv->ShowAnnotations.UInt32;
                uint showBit = showCP ? 1u : 0u;
                tiidv->ShowAnnotations.UInt32 = (showBit << 17) | (flags & ~(1u << 17));
            }
        }

        public virtual unsafe void SetShowColdpoint([MarshalAs(UnmanagedType.U1)] bool showCold)
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv != null)
            {
                uint flags = tiidv->ShowAnnotations.UInt32;
                uint showBit = showCold ? 1u : 0u;
                tiidv->ShowAnnotations.UInt32 = (showBit << 15) | (flags & ~(1u << 15));
            }
        }

        public virtual unsafe void SetShowHotpoint([MarshalAs(UnmanagedType.U1)] bool showHot)
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv != null)
            {
                uint flags = tiidv->ShowAnnotations.UInt32;
                uint showBit = showHot ? 1u : 0u;
                tiidv->ShowAnnotations.UInt32 = (showBit << 16) | (flags & ~(1u << 16));
            }
        }

        public virtual unsafe void SetShowRadiometricAnnotations([MarshalAs(UnmanagedType.U1)] bool showRA)
        {
            THERMAL_IMAGE_INFO_DATA_V3* tiidv = this.GetDataPtr_Common();
            if (tiidv != null)
            {
                uint flags = tiidv->ShowAnnotations.UInt32;
                uint showBit = showRA ? 1u : 0u;
                tiidv->ShowAnnotations.UInt32 = (showBit << 19) | (flags & ~(1u << 19));
            }
        }

        public virtual int SetZoomFactor(byte zoomFactor)
        {
            return 0;
        }

        protected unsafe THERMAL_IMAGE_INFO_DATA_V3* GetDataPtr_Common()
        {
            // Both accepted sizes share the V3 layout for the common fields, so both are read
            // through the V3 struct.
            if ((this.GetIS2DataEmbeddedSize() != 0x30) && (this.GetIS2DataEmbeddedSize() != 0x34))
            {
                return (THERMAL_IMAGE_INFO_DATA_V3*)0;
            }
            return (THERMAL_IMAGE_INFO_DATA_V3*)this.GetIS2DataPtr();
        }

        protected unsafe THERMAL_IMAGE_INFO_DATA_V3* GetDataPtr_V3()
        {
            // Fields that exist only in the V3 layout are reached through this; a 0x34-byte block
            // gives null here.
            if (this.GetIS2DataEmbeddedSize() != 0x30)
            {
                return (THERMAL_IMAGE_INFO_DATA_V3*)0;
            }
            return (THERMAL_IMAGE_INFO_DATA_V3*)this.GetIS2DataPtr();
        }

        protected unsafe THERMAL_IMAGE_INFO_DATA_V4* GetDataPtr_V4()
        {
            // Only a 0x34-byte block exposes the V4-only fields, such as the interpolation scheme.
            if (this.GetIS2DataEmbeddedSize() != 0x34)
            {
                return (THERMAL_IMAGE_INFO_DATA_V4*)0;
            }
            return (THERMAL_IMAGE_INFO_DATA_V4*)this.GetIS2DataPtr();
        }

        protected unsafe string ExtractIRLensString(int primaryIRLensStringOffset, int addOnIRLensStringOffset)
        {
            if (this.GetDataPtr_Common() == null)
            {
                return string.Empty;
            }
            // Reads a 0x20-length fixed Unicode string at the primary offset; a null result, like
            // a missing block, becomes an empty string.
            string lensString = base.ExtractFixedLengthUnicodeString(this.GetIS2DataPtr(), primaryIRLensStringOffset, 0x20);
            if (null == lensString)
            {
                lensString = string.Empty;
            }
            GC.KeepAlive(this);
            return lensString;
        }

        protected uint GetNumCenterPointPixels()
        {
            return 1;
        }

        protected unsafe uint GetFirstCenterPointPixelIndex()
        {
            if (this.GetDataPtr_V3() != null)
            {
                // Only V3-sized blocks supply this index; for a 0x34-byte block it is 0, which
                // GetPointCoordinates maps to pixel (0,0).
                return (uint)this.GetDataPtr_V3()->CenterPointFirstPixelIndex.Int32;
            }
            return 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool HasAssociatedControlImage()
        {
            // Both VL dimensions must be nonzero for a VL image to count as present.
            return ((this.GetVLDataWidth() != 0) && (this.GetVLDataHeight() != 0));
        }

        protected Point GetPointCoordinates(uint pixelIndex)
        {
            uint width = this.GetIRDataWidth();
            Point point = new Point();
            // Row is index / width and column is the remainder; with width 15, index 47 gives row
            // 3 and column 2, so point (2,3).
            point.Y = (int)(pixelIndex / width);
            point.X = (int)(pixelIndex - (point.Y * width));
            GC.KeepAlive(this);
            return point;
        }

        public virtual unsafe InterpolationScheme GetInterpolationScheme() {
            THERMAL_IMAGE_INFO_DATA_V4* tiidv4;
            // 52 is 0x34, the V4 size; any other size reports linear interpolation.
            if ((this.GetIS2DataEmbeddedSize() == 52)
                && (null != (tiidv4 = this.GetDataPtr_V4()))
            )
            {
                return (InterpolationScheme)tiidv4->InterpolationScheme.UInt16;
            }
            return InterpolationScheme.INTERP_LINEAR;

        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }
    }

    /// <summary>
    /// Adds the post-load validity checks; all data access comes from PritaraImageInfoRoot.
    /// </summary>
    internal class PritaraImageInfo_V3 : PritaraImageInfoRoot
    {
        // Methods
        public PritaraImageInfo_V3(IS2DataHost dataHost, TI_FAMILY tiDeviceFamily, MemoryBlockHandle imageInfoData) : base(dataHost, tiDeviceFamily, imageInfoData)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ChangeEndianess(IO_STAGE ioStage)
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool IsLoadedDataValid()
        {
            bool isValid = false;
            bool versionValid = false;
            uint embeddedVersion = this.GetIS2DataEmbeddedVersion();
            // Each check sets its own flag, and all must hold together at the combined test below.
            if ((3 == embeddedVersion) || (4 == embeddedVersion))
            {
                versionValid = true;
            }
            bool sizeValid = false;
            int dataSizeBytes = (int)this.GetIS2DataSizeBytes();
            if ((0x30 == dataSizeBytes) || (0x34 == dataSizeBytes))
            {
                sizeValid = true;
            }
            ushort vlDataWidth = this.GetVLDataWidth();
            ushort vlDataHeight = this.GetVLDataHeight();
            bool vlSizeValid = false;
            // The VL image must be one of three square sizes; any other width, including 0, fails
            // the check.
            switch (vlDataWidth)
            {
                case 240:
                    vlSizeValid = (vlDataHeight == 240);
                    break;

                case 0x69:
                    vlSizeValid = (vlDataHeight == 0x69);
                    break;

                case 120:
                    vlSizeValid = (vlDataHeight == 120);
                    break;
            }
            // The lens checks pass with the base getters, which return exactly these values.
            if ((((versionValid && sizeValid) && vlSizeValid) && (IRLENS_TYPE.SCANNER_8D_IR_LENS == this.GetIRLensType())) && (ADDON_IRLENS_TYPE.ADDON_IRLENS_NONE == this.GetAddOnIRLensType()))
            {
                long imageTimestamp;
                // 0x18 is the end of the 8-byte timestamp at offset 0x10, so this confirms the
                // whole field lies inside the buffer; otherwise -1 is tested.
                if (!base.IsValidIS2DataOffset(0x18))
                {
                    imageTimestamp = -1;
                }
                else
                {
                    imageTimestamp = *((long*)(this.GetIS2DataPtr() + 0x10));
                }
                if (Conversions.IsValidWindowsFileTime(imageTimestamp))
                {
                    TemperatureUnit temperatureUnits = this.GetDisplayTemperatureUnits();
                    // An unrecognised unit code does not fail the check; it is rewritten to
                    // Celsius in the block.
                    switch (temperatureUnits)
                    {
                        case TemperatureUnit.Celsius:
                        case TemperatureUnit.Fahrenheit:
                        case TemperatureUnit.Kelvin:
                            break;

                        default:
                            this.SetDisplayTemperatureUnits(TemperatureUnit.Celsius);
                            break;
                    }
                    isValid = true;
                }
            }
            return isValid;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
