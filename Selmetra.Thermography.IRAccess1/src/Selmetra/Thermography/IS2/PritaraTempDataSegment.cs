/*
 * Presents an IS2 temperature-data block, made of a header with magic 3, 4 or 5 followed by a
 * pixel grid, as a data segment with sensor and compass accessors. The block lives in the host
 * segment's cached data, which LoadFromTopLevelData or InitHeaderDataPtr_V3 puts in place. The
 * header accessors read it through the pointer GetIS2DataPtr returns, using the V3 layout for the
 * common fields, so the data must be present before any getter runs. Width and height are worked
 * out by matching the stored byte count against the size a grid one pixel larger would need. Those
 * dimensions then feed the size, identity and initialization checks. SerializeToFile writes the
 * stored block unchanged, and Dispose releases the owned lookup tables and the unpacked-data
 * handle.
 */
using System;
using System.Runtime;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    partial class PritaraTempDataSegment : DataSegment, CompassData, IIRSensorData2
    {
        protected float inMemory_capturedBackgroundTempC;
        protected float inMemory_capturedTransmissionFactor;
        protected float inMemory_capturedEmissivity;

        /// <summary>
        /// Owned by this segment and disposed last in Dispose(true), after both lookup tables.
        /// </summary>
        protected readonly MemoryBlockHandle m_unpackedData;
        
        /// <summary>
        /// Cache for the instance GetSizeOfTDataInMemory. A positive value is returned as is, and
        /// zero or less means the size has not been worked out yet. It is written only when the
        /// computed product is positive.
        /// </summary>
        protected int m_sizeOfTDataInMemory;

        /// <summary>
        /// Both tables are released in Dispose(true), the energy table first and then this one.
        /// </summary>
        protected readonly LookupTable m_TemperatureTable;
        protected readonly LookupTable m_EnergyTable;

        /// <summary>
        /// Returns the expected header-plus-pixels size, not the stored byte count. The helper
        /// signals failure with UInt32.MaxValue, which this int cast turns into -1, for example for
        /// a segment version other than 3, 4 or 5.
        /// </summary>
        public override int GetSegmentSize(int fileOffset)
        {
            if (!IsInitialized())
            {
                return 0;
            }
            else
            {
                return (int)GetWholePritaraTempDataSegmentSerializationSize();
            }

        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            bool result;
            // Initialized means both derived dimensions are nonzero. An unrecognized magic makes
            // both getters return 0, so it also counts as not initialized.
            if (this.GetIRDataWidth() == 0 || this.GetIRDataHeight() == 0)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            // Keeps this object reachable until the pointer reads made by the two getters have
            // finished, so it cannot be collected or finalized partway through.
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Always true: SerializeToFile writes the stored block straight to the output stream
        /// without any conversion.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SupportsDirectToFileSerialization()
        {
            return true;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.IS2_IRIS_T3TABLE_1;
        }

        public override IIRRelatedData GetDataInterface()
        {
            return this;
        }

        public override int GetIdentityPriority()
        {
            return 2;
        }

        /// <summary>
        /// Feeds the raw pixel bytes to the UUID generator, so the identity comes from image
        /// content. Returns error code 5023 when not initialized; otherwise it returns whatever
        /// StartContinueGeneration returns.
        /// </summary>
        public override int FeedIdentityData(UUIDGenerator uuidGenerator)
        {
            int result;
            int feedSize;

            if (!IsInitialized())
            {
                result = 5023;
                return result;
            }

            unsafe
            {
                // Pixels are taken to start 60 bytes in, which is the V3 header size, whatever
                // magic the header carries.
                byte* feedPtr = (byte*)this.GetStoredPixelDataPtr_V3();
                int w, h;
                TI_FAMILY tiDeviceFamily;

                h = Convert.ToInt32(GetIRDataHeight());
                w = Convert.ToInt32(GetIRDataWidth());
                T_DATA_FORMAT dataFormat = GetIRDataFormat();
                uint version = GetSegmentVer32();
                tiDeviceFamily = GetDetectedTIDeviceFamily();
               
                // Bytes per pixel are 2 for the 16-bit formats and for any unlisted value, 4 for
                // float, and 0 for undefined, in which case zero bytes are fed.
                switch (dataFormat)
                {
                    case T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                        feedSize = 0;
                        break;
                    case T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16:
                    case T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16:
                        feedSize = sizeof(UInt16);
                        break;
                    case T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                        feedSize = sizeof(float);
                        break;                     
                    default:
                        feedSize = sizeof(UInt16);
                        break;
                }

                // Example: a 320 x 240 UINT16 image feeds 2 * 240 * 320 = 153600 bytes. The
                // product is computed as UInt32.
                result = uuidGenerator.StartContinueGeneration(feedPtr, Convert.ToUInt32(feedSize) * Convert.ToUInt32(h) * Convert.ToUInt32(w));
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Adopts the handed block only when no data is present yet; existing data is kept and only
        /// revalidated. On success err is set to 0 and the stored size in bytes is returned. On
        /// failure the method returns -1 and leaves err as it was.
        /// </summary>
        public override unsafe int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            DataSegment dh = (DataSegment)(object)this.m_dataHost;

            if (null == this.GetIS2DataPtr())
            {
                // Need to take ownership, or else will die when we delete that cached data
                dh.m_cachedData.op_Assign(data);
                // Offset and cookie are both set to 0 together with the new block, just as
                // InitHeaderDataPtr_V3 does.
                dh.m_cachedDataOffset = 0;
                dh.m_cachedDataCookie = 0;
            }

            if (IsLoadedDataValid())
            {
                err = 0;
                return (int)this.GetIS2DataSizeBytes();
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Writes the whole stored block, header included, at outStreamOffset. A null stream or a
        /// negative offset gives error code 87, and an uninitialized segment gives 5023.
        /// </summary>
        public override int SerializeToFile(BufferedIO outStream, int outStreamOffset, ref int err)
        {
            if (null != outStream && outStreamOffset >= 0)
            {
                if (!IsInitialized())
                {
                    err = 5023;
                    return -1;
                }

                ((DataSegment)(object)this.m_dataHost).GetLoader().GetDataSerializer();

                Int32 amtWritten;
                unsafe
                {
                    // The size comes from the stored block, not from the computed expected size
                    // that GetSegmentSize reports.
                    Int32 size = (int)this.GetIS2DataSizeBytes();

                    amtWritten = outStream.Write(this.GetIS2DataPtr(), size, outStreamOffset, true);
                    err = amtWritten;
                    // The Write result is treated as an error code. Zero means success and the
                    // byte count is returned; any other value is left in err and -1 is returned.
                    if (0 != amtWritten)
                    {
                        GC.KeepAlive(this);
                        return -1;
                    }
                    else
                    {
                        return size;
                    }

                }
            }
            else
            {
                err = 87;
                return -1;
            }
        }

        /// <summary>
        /// The header width is returned one larger when the stored block size matches a grid of
        /// (width + 1) x (height + 1) pixels plus the 60-byte V3 header. Example: width 319, height
        /// 239, UINT16 gives 2 * 320 * 240 + 60 = 153660, so a 153660-byte block yields 320 and any
        /// other size yields 319. An unrecognized magic yields 0.
        /// </summary>
        virtual public UInt16 GetIRDataWidth()
        {
            unsafe
            {

                // The V3 layout is used to read magic, width, height and format, and these fields
                // are read the same way for magics 4 and 5.
                T_DATA_HEADER_V3* dataV3Ptr = (T_DATA_HEADER_V3*)(this.GetIS2DataPtr());

                switch (dataV3Ptr->GetMagicVal())
                {
                    case 3:
                    case 4:
                    case 5:
                        Int32 decrementWidth, returnWidth;

                        decrementWidth = dataV3Ptr->width;
                        returnWidth = decrementWidth;

                        UInt32 extendedSize = (UInt32)(dataV3Ptr->width + 1);
                        UInt32 incrementHeight = (UInt32)(dataV3Ptr->height + 1);

                        UInt32 tdataSz;
                        TI_FAMILY tiDeviceFamily;
                        Int32 dataFormat;

                        tiDeviceFamily = GetDetectedTIDeviceFamily();

                        dataFormat = dataV3Ptr->data_format;
                        switch (dataFormat)
                        {
                            case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                                tdataSz = 0;
                                break;
                            case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16:
                            case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16:
                                {
                                    tdataSz = sizeof(UInt16);
                                }
                                break;
                            case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                                {
                                    tdataSz = sizeof(float);
                                }
                                break;
                            default:
                                tdataSz = sizeof(UInt16);
                                break;
                        }

                        tdataSz *= extendedSize * incrementHeight;
                        // Only the 60-byte V3 header size is tried here, while GetIRDataHeight
                        // also accepts the 64-byte V4 size. So for a block sized for that header
                        // the height is incremented but the width is not.
                        if ((int)this.GetIS2DataSizeBytes() == (int)(tdataSz + GetTDataHeaderSize_V3()))
                            returnWidth = returnWidth + 1;

                        return (UInt16)returnWidth;

                }

                return 0;
            }
        }

        /// <summary>
        /// Applies the same one-larger adjustment as GetIRDataWidth, but a match is accepted
        /// against either the 60-byte V3 header or the 64-byte V4 header. Example: width 319,
        /// height 239, float gives 4 * 320 * 240 = 307200 pixel bytes, so a block of 307260 or
        /// 307264 bytes yields 240.
        /// </summary>
        virtual public UInt16 GetIRDataHeight()
        {
            unsafe
            {
                T_DATA_HEADER_V3* dataV3Ptr = (T_DATA_HEADER_V3*)(this.GetIS2DataPtr());

                Int32 dataFormat;
                switch (dataV3Ptr->GetMagicVal())
                {
                    case 3:
                    case 4:
                    case 5:
                        {
                            Int32 decrementHeight, returnHeight;

                            decrementHeight = dataV3Ptr->height;
                            returnHeight = decrementHeight;

                            UInt32 extendedSize = (UInt32)(dataV3Ptr->width + 1);
                            UInt32 incrementHeight = (UInt32)(dataV3Ptr->height + 1);

                            UInt32 tdataSz;
                            TI_FAMILY tiDeviceFamily;
                            tiDeviceFamily = GetDetectedTIDeviceFamily();

                            dataFormat = dataV3Ptr->data_format;
                            switch (dataFormat)
                            {
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                                    tdataSz = 0;
                                    break;
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16:
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16:
                                    {
                                        tdataSz = sizeof(UInt16);
                                    }
                                    break;
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                                    {
                                        tdataSz = sizeof(float);
                                    }
                                    break;                   
                                default:
                                    tdataSz = sizeof(UInt16);
                                    break;
                            }

                            tdataSz *= extendedSize * incrementHeight;

                            tdataSz = tdataSz + GetTDataHeaderSize_V3();

                            // uSize, tSize and compareSize recompute the same (width + 1), (height
                            // + 1) and element size as above; only the added header size differs.
                            UInt32 tSize, uSize;
                            uSize = (UInt32)(dataV3Ptr->width + 1);
                            tSize = (UInt32)(dataV3Ptr->height + 1);

                            dataFormat = dataV3Ptr->data_format;
                            tiDeviceFamily = GetDetectedTIDeviceFamily();

                            UInt32 compareSize;
                            switch (dataFormat)
                            {
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                                    compareSize = 0;
                                    break;
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16:
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16:
                                    {
                                        compareSize = sizeof(UInt16);
                                    }
                                    break;
                                case (int)T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                                    {
                                        compareSize = sizeof(float);
                                    }
                                    break;      
                                default:
                                    compareSize = sizeof(UInt16);
                                    break;
                            }

                            UInt32 sizePriSorted = compareSize * (uSize * tSize) + GetTDataHeaderSize_V4();

                            // The first test is the V3-sized total; the second is the V4-sized
                            // total, compared after casting both sides to int.
                            if (this.GetIS2DataSizeBytes() == tdataSz || (int)this.GetIS2DataSizeBytes() == (int)sizePriSorted)
                            {
                                returnHeight = returnHeight + 1;
                            }

                            return (UInt16)returnHeight;
                        }
                }

                // We assume that if the Magic does not correspond to something we understand,
                // then we need to return 0.
                return 0;
            }
        }

        /// <summary>
        /// Returns the raw header format code cast to the enum for magics 3 to 5, without checking
        /// that it is a listed value. The size switches in this class map unlisted codes to 2 bytes
        /// per pixel.
        /// </summary>
        virtual public T_DATA_FORMAT GetIRDataFormat()
        {
            unsafe
            {
                T_DATA_HEADER_V3* dataV3Ptr = (T_DATA_HEADER_V3*)(this.GetIS2DataPtr());

                switch (dataV3Ptr->GetMagicVal())
                {
                    case 3:
                    case 4:
                    case 5:
                        {
                            return (T_DATA_FORMAT)(dataV3Ptr->data_format);
                        }
                }

                // We assume that if the Magic does not correspond to something we understand,
                // then we need to return UNDEFINED.
                return T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED;
            }
        }

        /// <summary>
        /// Multiplies the header height and width as stored, without the +1 adjustment made by
        /// GetIRDataWidth and GetIRDataHeight. For a 319 x 239 header it returns 76241, even when
        /// those getters report 320 x 240.
        /// </summary>
        virtual public UInt32 GetPixelCount()
        {
            unsafe
            {
                T_DATA_HEADER_V3* dataV3Ptr = (T_DATA_HEADER_V3*)(this.GetIS2DataPtr());

                switch (dataV3Ptr->GetMagicVal())
                {
                    case 3:
                    case 4:
                    case 5: 
                        {
                            return (UInt32)(dataV3Ptr->height * dataV3Ptr->width);
                        }
                        
                }

                // We assume that if the Magic does not correspond to something we understand,
                // then we need to return 0.
                return 0;
            }
        }

        /// <summary>
        /// Chooses the pixel start by header layout. A non-null GetHeaderDataPtr_V3 gives 60 bytes
        /// in; otherwise magic 4 gives 64 bytes in, and magic 5 gives the V5 pointer, also 64 bytes
        /// in. Any other magic sets err to 13 and returns null, while success leaves err untouched.
        /// </summary>
        virtual public unsafe Int16* GetIRSensorDataPtrDirect(Int32 frameIndex, ref Int32 err)
        {
            Int16* retVal = null;
            if (null != this.GetHeaderDataPtr_V3())
            {
                retVal = this.GetStoredPixelDataPtr_V3();
            }
            else
            {
                if (4 == ((T_DATA_HEADER_V4*)this.GetIS2DataPtr())->magic)
                {
                    retVal = GetStoredPixelDataPtr_V4();
                }
                else if (5 == ((T_DATA_HEADER_V5*)this.GetIS2DataPtr())->magic)
                {
                    // The V5 pointer is typed int*; this cast only changes how the caller indexes
                    // the same address.
                    retVal = (Int16*)GetStoredPixelDataPtr_V5();
                }
                else
                {
                    err = 13;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Asks the loader for the device family. The size calculations in this class fetch or
        /// accept it, but their results do not depend on it.
        /// </summary>
        protected TI_FAMILY GetDetectedTIDeviceFamily()
        {

            TI_FAMILY value = this.m_loader.GetDetectedTIDeviceFamily();

            GC.KeepAlive(this);
            return value;

        }

        /// <summary>
        /// Counts pixel bytes only, with no header, and the result depends only on format and
        /// dimensions. Example: FLOAT at 160 x 120 gives 4 * 160 * 120 = 76800.
        /// </summary>
        static protected UInt32 GetSizeOfTDataInMemory(TI_FAMILY tiDeviceFamily, UInt32 version, T_DATA_FORMAT irDataFormat, UInt32 irDataWidth, UInt32 irDataHeight)
        {
            UInt32 sizeOf;
            switch (irDataFormat)
            {
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                    sizeOf = 0;
                    break;
                case (T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16):
                case (T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16):
                    {
                        sizeOf = sizeof(UInt16);
                    }
                    break;
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                    {
                        sizeOf = sizeof(float);
                    }
                    break;
                default:
                    sizeOf = sizeof(UInt16);
                    break;
            }

            return sizeOf * irDataWidth * irDataHeight;
        }
        
        protected UInt32 GetSizeOfTDataInMemory()
        {
            UInt32 realAmt;

            // Once a positive size is cached, it is returned without reading the header again, so
            // later header changes are not reflected here.
            Int32 frameByteSize = m_sizeOfTDataInMemory;
            if (frameByteSize > 0)
            {
                return (UInt32)frameByteSize;
            }

            // Otherwise the size is computed as element size times the derived width and height.
            TI_FAMILY tiDeviceFamily = this.GetDetectedTIDeviceFamily();
            UInt32 w, h;
            UInt32 version;
            T_DATA_FORMAT dataFormat;
            h = GetIRDataHeight();
            w = GetIRDataWidth();
            dataFormat = GetIRDataFormat();
            version = this.GetSegmentVer32();

            UInt32 sizeOf;
            switch (dataFormat)
            {
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                    sizeOf = 0;
                    break;
                case (T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16):
                case (T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16):
                    {
                        sizeOf = sizeof(UInt16);
                    }
                    break;
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                    {
                        sizeOf = sizeof(float);
                    }
                    break;
                default:
                    sizeOf = sizeof(UInt16);
                    break;
            }
            realAmt = sizeOf * w * h;
            // A zero product, as for the undefined format or an unrecognized magic, returns
            // UInt32.MaxValue and leaves the cache unset, so the next call recomputes. The int
            // cast also sends products of 2^31 or more down that path, and they are not cached.
            if ((int)realAmt > 0)
            {
                m_sizeOfTDataInMemory = (int)realAmt;
            }
            return ((int)realAmt > 0) ? realAmt : UInt32.MaxValue;
        }

        // Using the version and the header size, compute the amount of data in the segment.
        // This merely computes what it SHOULD be.
        static protected UInt32 GetWholePritaraTempDataSegmentSerializationSize(TI_FAMILY tiDeviceFamily, UInt32 version, UInt32 headerSize,
                                                                                   T_DATA_FORMAT irDataFormat, UInt32 irDataWidth, UInt32 irDataHeight)
        {


            // Returns UInt32.MaxValue for any inconsistency: a nonpositive header size, a header
            // size that is not its version's (60 for 3, 64 for 4 and 5), any other version, or a
            // zero dimension. Otherwise the result is header plus pixel bytes; for example,
            // version 4, FLOAT, 320 x 240 gives 64 + 307200 = 307264.
            if ((int)headerSize <= 0)
                return UInt32.MaxValue;

            UInt32 tDataDequeueSize;

            switch (version)
            {
                case 3:
                    {
                        if (headerSize != GetTDataHeaderSize_V3())
                            return UInt32.MaxValue;
                        break;
                    }
                case 4:
                    {
                        if (headerSize != GetTDataHeaderSize_V4())
                            return UInt32.MaxValue;
                        break;
                    }
                case 5:
                    {
                        if (headerSize != GetTDataHeaderSize_V5())
                            return UInt32.MaxValue;
                        break;
                    }
                default:
                    return UInt32.MaxValue;
            }

            if (irDataWidth == 0 || irDataHeight == 0)
                return UInt32.MaxValue;

            UInt32 sizeOf;
            switch (irDataFormat)
            {
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                    sizeOf = 0;
                    break;
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16:
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16:
                    {
                        sizeOf = sizeof(UInt16);
                    }
                    break;
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                    {
                        sizeOf = sizeof(float);
                    }
                    break;
                default:
                    sizeOf = sizeof(UInt16);
                    break;
            }

            // The product is unsigned 32-bit. The undefined format gives 0 pixel bytes, so in that
            // case the result is just the header size.
            UInt32 tDataSize = sizeOf * irDataWidth * irDataHeight;

            switch (version)
            {
                case 3:
                    {
                        tDataDequeueSize = GetTDataHeaderSize_V3();
                        break;
                    }
                case 4:
                    {
                        tDataDequeueSize = GetTDataHeaderSize_V4();
                        break;
                    }
                case 5:
                    {
                        tDataDequeueSize = GetTDataHeaderSize_V5();
                        break;
                    }
                default:
                    {
                        tDataDequeueSize = 0;
                        break;
                    }
            }

            return tDataDequeueSize + tDataSize;
        }

        /// <summary>
        /// Passes the segment's own version, the matching header size, the format and the derived
        /// dimensions to the static overload. A version outside 3 to 5 passes a header size of 0,
        /// which the overload turns into UInt32.MaxValue.
        /// </summary>
        protected UInt32 GetWholePritaraTempDataSegmentSerializationSize()
        {
            TI_FAMILY tiDeviceFamily = this.GetDetectedTIDeviceFamily();
            UInt32 tDataDequeueSize;
            UInt32 version = this.GetSegmentVer32();

            switch (version)
            {
                case 3:
                    {
                        tDataDequeueSize = GetTDataHeaderSize_V3();
                        break;
                    }
                case 4:
                    {
                        tDataDequeueSize = GetTDataHeaderSize_V4();
                        break;
                    }
                case 5:
                    {
                        tDataDequeueSize = GetTDataHeaderSize_V5();
                        break;
                    }
                default:
                    {
                        tDataDequeueSize = 0;
                        break;
                    }
            }

            UInt32 w, h;
            h = this.GetIRDataHeight();
            w = this.GetIRDataWidth();

            UInt32 sz = GetWholePritaraTempDataSegmentSerializationSize(
                            tiDeviceFamily,
                            this.GetSegmentVer32(),
                            tDataDequeueSize,
                            this.GetIRDataFormat(),
                            w, h);

            GC.KeepAlive(this);
            return sz;
        }

        /// <summary>
        /// Fixed header sizes per version are 60 bytes for V3 and 64 for V4 and V5. The pixel
        /// pointers and the size checks in this class all offset by these values.
        /// </summary>
        static protected UInt32 GetTDataHeaderSize_V3()
        {
            return 60;
        }
        
        static protected UInt32 GetTDataHeaderSize_V4()
        {
            return 64;
        }
        
        static protected UInt32 GetTDataHeaderSize_V5()
        {
            return 64;
        }
        
        /// <summary>
        /// Unknown versions map to 0, which GetWholePritaraTempDataSegmentSerializationSize rejects
        /// as a header size.
        /// </summary>
        static protected UInt32 GetTDataHeaderSize(UInt32 version)
        {
            switch (version)
            {
                case 3:
                    {
                        return GetTDataHeaderSize_V3();
                    }
                case 4:
                    {
                        return GetTDataHeaderSize_V4();
                    }
                case 5:
                    {
                        return GetTDataHeaderSize_V5();
                    }
                default:
                    {
                        return 0;
                    }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool IsValidIRDataDims(UInt32 irDataWidth, UInt32 irDataHeight)
        {
            bool returnVal;
            // This is the same nonzero test that IsInitialized applies to the derived dimensions,
            // applied here to given values.
            if (irDataWidth != 0 && irDataHeight != 0)
            {
                returnVal = true;
            }
            else
            {
                returnVal = false;
            }
            return returnVal;
        }

        /// <summary>
        /// Counts pixel bytes without any header, using the same arithmetic as the static
        /// GetSizeOfTDataInMemory.
        /// </summary>
        static protected UInt32 GetTDataOnlySerializationSize(TI_FAMILY tiDeviceFamily, UInt32 version, T_DATA_FORMAT irDataFormat, UInt32 irDataWidth, UInt32 irDataHeight)
        {
            UInt32 sizeOf;
            switch (irDataFormat)
            {
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_UNDEFINED:
                    sizeOf = 0;
                    break;
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_UINT16:
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_SINT16:
                    {
                        sizeOf = sizeof(UInt16);
                    }
                    break;
                case T_DATA_FORMAT.TEMP_DATA_FORMAT_FLOAT:
                    {
                        sizeOf = sizeof(float);
                    }
                    break;
                default:
                    sizeOf = sizeof(UInt16);
                    break;
            }

            return sizeOf * irDataWidth * irDataHeight;
        }

        // IIRSensorData

        virtual public Int16 EnergyFromTempC(Int32 frameIndex, float tempC_Target, float em_Orig, float bgTempC_Orig, float transmissionCoeff_Orig)
        {
            return 0;
        }

        virtual public float TempCFromEnergy(Int32 frameIndex, Int16 energy_Target, float em, float bgTempC, float transmissionCoeff)
        {
            return 0;
        }

        // The old header's em value...
        virtual public unsafe float GetEmissivity()
        {
            // Returns 0 when the magic is not 3, 4 or 5.
            float value = 0.0f;
            T_DATA_HEADER_V3* dataV3Ptr;

            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {
                        value = dataV3Ptr->emissivity;
                    }
                    break;

                // If it's not a magic that we understand, then we assume it's FPA data w/o temp --
                // which is a case that we're supposed to handle...
                default:
                    break;
            }
            return value;
        }

        // The old header's bg temp value...
        virtual public unsafe float GetBgTempC()
        {
            // -274.15 is what is returned for an unrecognized magic.
            float value = -274.15f;
            T_DATA_HEADER_V3* dataV3Ptr;

            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {
                        value = dataV3Ptr->bgTempC;
                    }
                    break;

                // If it's not a magic that we understand, then we assume it's FPA data w/o temp --
                // which is a case that we're supposed to handle...
                default:
                    break;
            }
            return value;
        }

        virtual public float GetTransmissionCorrectionCoefficient()
        {
            return 1.0f;
        }

        // These settors are except for backward compatibility in converting
        // existing data

        // Note that these can have strange values, and might need to either be clamped
        // or adjusted in some way when the version of the header has the means to store
        // multiple versions of these things (IR32 type header) which dictate which one
        // prevails at any given time.
        virtual public unsafe float SetEmissivity(float value)
        {
            // Save and return the new value...
            T_DATA_HEADER_V3* dataV3Ptr;
            // Writes into the stored header for magics 3 to 5 only. The argument is returned even
            // when nothing was written, so the return value does not confirm that anything was
            // stored.
            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {
                        dataV3Ptr->emissivity = value;
                    }
                    break;

                // If it's not a magic that we understand, then we assume it's FPA data w/o temp --
                // which is a case that we're supposed to handle...
                default:
                    break;
            }
            return value;
        }

        // Note that these can have strange values, and might need to either be clamped
        // or adjusted in some way when the version of the header has the means to store
        // multiple versions of these things (IR32 type header) which dictate which one
        // prevails at any given time.
        virtual public unsafe float SetBgTempC(float value)
        {
            // Save and return the new value...
            T_DATA_HEADER_V3* dataV3Ptr;
            // Follows the same write-or-ignore rule as SetEmissivity, on the background
            // temperature field.
            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {
                        dataV3Ptr->bgTempC = value;
                    }
                    break;

                // If it's not a magic that we understand, then we assume it's FPA data w/o temp --
                // which is a case that we're supposed to handle...
                default:
                    break;
            }
            return value;
        }

        virtual public unsafe float SetTransmissionCorrectionCoefficient(float value)
        {
            // Save and return the new value...
            T_DATA_HEADER_V3* dataV3Ptr;
            // Follows the same write-or-ignore rule, on the transmission coefficient field of the
            // stored header.
            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {
                        dataV3Ptr->transmissionCorrectionCoefficient = value;
                    }
                    break;

                // If it's not a magic that we understand, then we assume it's FPA data w/o temp --
                // which is a case that we're supposed to handle...
                default:
                    break;
            }
            return value;
        }

        virtual public int GetMovieTimeOffsetInMilliseconds(Int32 frameIndex)
        {
            return 0;
        }



        virtual public void SetAreaSubsetDefinition(ICameraAvailableIRData subsetSegment) { }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public unsafe bool GetCompassReadingValid_ImageTypeSpecific(Int32 frameIndex)
        {
            Boolean compassReadingValid;
            bool compassReadingValid1;
            T_DATA_HEADER_V3* dataV3Ptr;

            // Reads the 32-bit compass_reading_valid field. Any nonzero value counts as valid, and
            // an unrecognized magic gives false.
            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {
                        T_DATA_HEADER_V3* phdr = dataV3Ptr;


                        //NOTE: The header has these in C++ "BOOL" type, which is "base type", i.e. 32-bits wide!!
                        if (0 == phdr->compass_reading_valid)
                            compassReadingValid = false;
                        else
                            compassReadingValid = true;

                        compassReadingValid1 = compassReadingValid;

                        Int32 compassReadingValid_int = (compassReadingValid1 == true) ? 1 : 0;
                        if (0 == compassReadingValid_int)
                            return false;

                        return true;
                    }
            }

            return false;
        }

        virtual public unsafe double GetCompassBearing_ImageTypeSpecific(Int32 frameIndex)
        {
            T_DATA_HEADER_V3* dataV3Ptr;

            // Returns the header bearing for magics 3 to 5, and -1 otherwise.
            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {
                        T_DATA_HEADER_V3* phdr = dataV3Ptr;
                        return phdr->compass_bearing;
                    }
            }

            // In any case, that is not supported ...
            return -1;
        }

        virtual public unsafe double GetCompassPitch_ImageTypeSpecific(Int32 frameIndex)
        {
            T_DATA_HEADER_V3* dataV3Ptr;

            // Returns the header pitch for magics 3 to 5, and -1 otherwise.
            dataV3Ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

            switch (dataV3Ptr->GetMagicVal())
            {
                case 3:
                case 4:
                case 5:
                    {

                        T_DATA_HEADER_V3* phdr = dataV3Ptr;
                        return phdr->compass_pitch;
                    }
            }

            // In any case, that is not supported ...
            return -1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool GetCompassReadingValid(Int32 frameIndex)
        {
            return false;
        }

        virtual public double GetCompassBearing(Int32 frameIndex)
        {
            return 0;
        }

        virtual public double GetCompassPitch(Int32 frameIndex)
        {
            return 0;
        }


        // Get header.  Will return NULL if the magic is not a known TempData header
        unsafe public T_DATA_HEADER_V3* GetHeaderDataPtr_V3Common()
        {
            unsafe
            {
                uint Vstart;
                T_DATA_HEADER_V3* ptr;

                ptr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();

                // The magic is read through the V3 layout, so for magics 4 and 5 the returned
                // pointer still has the V3 type.
                Vstart = (uint)ptr->magic;
                if (3u != Vstart
                    && 4u != Vstart
                    && 5u != Vstart)
                {
                    ptr = null;
                }

                return ptr;
            }
        }

        unsafe public Int32 GetHeaderVersion()
        {
            {
                Int32 magic;
                // Returns the magic from GetHeaderDataPtr_V3 when that is non-null. Otherwise it
                // reads the magic through the V4 and then the V5 layouts, returning 4 or 5 on a
                // match and 0 when neither matches.
                T_DATA_HEADER_V3* pHdrV3 = this.GetHeaderDataPtr_V3();
                if (null != pHdrV3)
                {
                    return pHdrV3->magic;
                }

                T_DATA_HEADER_V4* pHdrV4 = (T_DATA_HEADER_V4*)this.GetIS2DataPtr();
                magic = pHdrV4->magic;
                if (4 == magic)
                {
                    return magic;
                }

                T_DATA_HEADER_V5* pHdrV5 = (T_DATA_HEADER_V5*)this.GetIS2DataPtr();
                magic = pHdrV5->magic;
                if (5 != magic)
                {
                    magic = 0;
                }

                return magic;
            }
        }

        // It is the RESPONSIBILITY of the caller to make sure that payloadSize ==GetTDataHeaderSize_V3() + size of T-Data!!!
        unsafe public T_DATA_HEADER_V3* InitHeaderDataPtr_V3(UInt32 payloadSize)
        {
            unsafe
            {
                T_DATA_HEADER_V3* pHdr;

                DataSegment dh = (DataSegment)(object)this.m_dataHost;

                // Allocates a fresh block of payloadSize and hands it to the host cache, replacing
                // what was cached before. release() moves it out of the local handle, so the
                // handle's disposal at the end of the using block does not free it.
                using (MemoryBlockHandle data = new MemoryBlockHandle())
                {
                    data.reset(MemoryBlock.New(payloadSize));
                    dh.m_cachedData.reset(data.release());
                    dh.m_cachedDataOffset = 0;
                    dh.m_cachedDataCookie = 0;
                }

                pHdr = (T_DATA_HEADER_V3*)this.GetIS2DataPtr();
                if (null != pHdr)
                {
                    // Only magic and headerSize are set, and headerSize receives the whole payload
                    // size passed in. The rest of the block is left as MemoryBlock.New returned
                    // it.
                    pHdr->magic = 3;
                    pHdr->headerSize = (int)payloadSize;
                }

                return pHdr;
            }
        }


        unsafe protected Int16* GetStoredPixelDataPtr_V3()
        {
            this.GetIS2DataPtr();
            // Each pixel pointer is the block start plus that version's fixed header size: 60
            // bytes for V3 and 64 for V4 and V5, with the V5 pointer typed as int.
            return (Int16*)((this.GetIS2DataPtr()) + GetTDataHeaderSize_V3());
        }

        unsafe protected Int16* GetStoredPixelDataPtr_V4()
        {
            this.GetIS2DataPtr();
            return (Int16*)((this.GetIS2DataPtr()) + GetTDataHeaderSize_V4());
        }

        unsafe protected int* GetStoredPixelDataPtr_V5()
        {
            this.GetIS2DataPtr();
            return (int*)((this.GetIS2DataPtr()) + GetTDataHeaderSize_V5());
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Nested finally blocks make each release run even when an earlier one throws: first
            // the base, then the energy table, the temperature table and the unpacked data.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        try
                        {
                            ((IDisposable)this.m_EnergyTable).Dispose();
                        }
                        finally
                        {
                            try
                            {
                                ((IDisposable)this.m_TemperatureTable).Dispose();
                            }
                            finally
                            {
                                ((IDisposable)this.m_unpackedData).Dispose();
                            }
                        }
                    }
                }
            }
            else
            {
                // The non-disposing path only calls the base and leaves the tables and the
                // unpacked-data handle alone.
                base.Dispose(false);
            }
        }

    }
}
