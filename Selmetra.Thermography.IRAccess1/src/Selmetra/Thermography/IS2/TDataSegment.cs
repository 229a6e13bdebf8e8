/*
 * Exposes one stored thermal image as temperature data, compass data and a serializable data
 * segment: a 60-byte T_DATA_HEADER_V2 followed by width × height 16-bit pixels. Every accessor
 * reads through the pointer from GetIS2DataPtr, which covers the host segment's cached data that
 * LoadFromTopLevelData or InitHeaderDataPtr_V2 fill in. Stored pixels are temperatures scaled by
 * the header's calibration K0, and GetIRSensorDataPtrDirect divides K0 back out into a lazily
 * built float buffer. Recalculate re-derives pixels for a new emissivity, background temperature
 * and transmission by running each one through EnergyFromTempC and then TempCFromEnergy, which
 * fill the lookup tables on first use.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;

namespace Selmetra.Thermography.IS2
{
    internal partial class TDataSegment : DataSegment, CompassData, IIRTemperatureData
    {
        protected float inMemory_capturedBackgroundTempC;

        protected float inMemory_capturedTransmissionFactor;

        protected float inMemory_capturedEmissivity;

        /// <summary>
        /// Float copy of the pixels, built by the first GetIRSensorDataPtrDirect call and reused
        /// after that. Recalculate empties it on the destination so that stale values get rebuilt.
        /// </summary>
        protected readonly MemoryBlockHandle m_unpackedData;

        /// <summary>
        /// Cached byte count of the pixel data; zero or less means it has not been computed yet.
        /// </summary>
        protected int m_sizeOfTDataInMemory;

        /// <summary>
        /// Input and output axes for Interpolate in the temperature/energy conversions; if the
        /// temperature table is empty, InitTempTable is called before use.
        /// </summary>
        protected readonly LookupTable m_TemperatureTable;

        protected readonly LookupTable m_EnergyTable;

        /// <summary>
        /// Returns header plus pixel bytes, or 0 when the dimensions are unusable. For example, 320
        /// × 240 gives 320·240·2 + 60 = 153660.
        /// </summary>
        public override int GetSegmentSize(int fileOffset)
        {
            if (!IsInitialized())
            {
                return 0;
            }
            return (int)GetWholeTDataSegmentSerializationSize();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsInitialized()
        {
            bool result;
            // Both dimensions must be non-zero, fit in 16 bits and be multiples of 4, which is
            // tested on their bitwise OR. 320 | 240 has its two low bits clear and passes, while a
            // width of 322 fails. With no data attached, both sizes read as 0, so the result is
            // false.
            if (GetIRDataHeight() != 0 && GetIRDataWidth() != 0 && (GetIRDataHeight() | GetIRDataWidth()) >> 16 == 0 && (((uint)GetIRDataHeight() | GetIRDataWidth()) & 3u) == 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SupportsDirectToFileSerialization()
        {
            return true;
        }

        public override SegmentType GetSegmentType()
        {
            return SegmentType.SEGMENT_TYPE_V1_TD;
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
        /// Hashes only the pixel bytes (width × height × 2, starting after the 60-byte header), so
        /// header fields such as emissivity do not affect identity. Invalid dimensions return 5023.
        /// </summary>
        public unsafe override int FeedIdentityData(Selmetra.Thermography.LibSupport1.UUIDGenerator uuidGenerator)
        {
            int result;
            if (!IsInitialized())
            {
                result = 5023;
            }
            else
            {
                byte* lpPixelData = this.GetIS2DataPtr() + 60;
                uint irDataHeight = GetIRDataHeight();
                uint irDataWidth = GetIRDataWidth();
                GetIRDataFormat();
                GetSegmentVer32();
                GetDetectedTIDeviceFamily();
                result = uuidGenerator.StartContinueGeneration(lpPixelData, irDataWidth * irDataHeight << 1);
            }
            GC.KeepAlive(this);
            return result;
        }

        public unsafe override int LoadFromTopLevelData(MemoryBlockHandle data, [MarshalAs(UnmanagedType.U1)] bool reload, ref int err)
        {
            // When no data is attached yet, the caller's block is adopted as the host's cached
            // data, starting at offset 0 with a zero cookie; data that is already attached is
            // kept.
            DataSegment segment = (DataSegment)(object)m_dataHost;
            if (this.GetIS2DataPtr() == null)
            {
                segment.m_cachedData.op_Assign(data);
                segment.m_cachedDataOffset = 0;
                segment.m_cachedDataCookie = 0L;
            }
            // On success, clears err and returns the segment's byte count. On failure it returns
            // -1 and leaves err as it was passed in.
            if (IsLoadedDataValid())
            {
                err = 0;
                return (int)this.GetIS2DataSizeBytes();
            }
            return -1;
        }

        /// <summary>
        /// Writes header and pixels as one block at outStreamOffset and returns the number of bytes
        /// written. A null stream or negative offset sets err to 87, invalid dimensions set 5023,
        /// and a non-zero Write result stays in err with -1 returned.
        /// </summary>
        public unsafe override int SerializeToFile(Selmetra.Thermography.LibSupport1.BufferedIO outStream, int outStreamOffset, ref int err)
        {
            if (outStream != null && outStreamOffset >= 0)
            {
                if (!IsInitialized())
                {
                    err = 5023;
                    return -1;
                }
                ((DataSegment)(object)m_dataHost).GetLoader().GetDataSerializer();
                int dataSize = (int)this.GetIS2DataSizeBytes();
                err = outStream.Write(this.GetIS2DataPtr(), dataSize, outStreamOffset, true);
                if (err == 0)
                {
                    GC.KeepAlive(this);
                    return dataSize;
                }
                return -1;
            }
            err = 87;
            return -1;
        }

        /// <summary>
        /// These dimension and format getters read header fields directly and return 0 when no data
        /// is attached.
        /// </summary>
        public virtual unsafe ushort GetIRDataWidth()
        {
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 == (nint)ptr)
            {
                return 0;
            }
            return (ushort)ptr->xSize;
        }

        public virtual unsafe ushort GetIRDataHeight()
        {
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 == (nint)ptr)
            {
                return 0;
            }
            return (ushort)ptr->ySize;
        }

        public virtual unsafe T_DATA_FORMAT GetIRDataFormat()
        {
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 == (nint)ptr)
            {
                return 0;
            }
            return (T_DATA_FORMAT)ptr->sensorDataFormat;
        }

        public virtual unsafe uint GetPixelCount()
        {
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 == (nint)ptr)
            {
                return 0;
            }
            // Product of the header sizes; for example, 320 × 240 gives 76800.
            return (uint)(ptr->xSize * ptr->ySize);
        }

        /// <summary>
        /// frameMap is not consulted; the call forwards to the overload without it.
        /// </summary>
        public virtual unsafe float* GetIRSensorDataPtrDirect(int frameIndex, IVideoIRFrameIndexDataInfo frameMap, ref int err)
        {
            return GetIRSensorDataPtrDirect(frameIndex, ref err);
        }

        public virtual unsafe float* GetIRSensorDataPtrDirect(int frameIndex, ref int err)
        {
            float* result = null;
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 != (nint)ptr)
            {
                // The float buffer is built only once; later calls return the same buffer until
                // something resets it.
                if (m_unpackedData.get() == null)
                {
                    uint height = (uint)ptr->ySize;
                    uint width = (uint)ptr->xSize;
                    // Unpacking requires valid dimensions and a block holding at least the header
                    // plus two bytes per pixel, so the loops below stay inside the block.
                    if (!IsValidIRDataDims(width, height) || this.GetIS2DataSizeBytes() < width * height * 2 + 60)
                    {
                        err = 5023;
                        GC.KeepAlive(this);
                        return null;
                    }
                    // Every stored value is divided by K0; with a K0 of 100, a stored 2500 becomes
                    // 25.0.
                    float calibrationK = (float)(double)ptr->calibrationInfo.K0;
                    m_unpackedData.reset(MemoryBlock.New(GetPixelCount() * 4));
                    float* dest = (float*)m_unpackedData.op_MemberSelection().GetMemoryPtrDirect();
                    short* source = (short*)(this.GetIS2DataPtr() + 60);
                    // tdataStoreOrder picks how the stored shorts are walked, while the output
                    // buffer is always filled in sequence.
                    switch (ptr->tdataStoreOrder)
                    {
                    // Order 0: the source is row-major and is copied straight through.
                    case 0:
                        for (uint row = 0; row < height; row++)
                        {
                            short* line = source + row * width;
                            for (uint col = 0; col < width; col++)
                            {
                                *dest++ = line[col] / calibrationK;
                            }
                        }
                        break;
                    // Order 1: each source column is contiguous (index col × height + row), and
                    // output is written row by row taking columns from last to first. For width 4
                    // and height 2, output row 0 reads source[6], [4], [2], [0].
                    case 1:
                        for (uint row = 0; row < height; row++)
                        {
                            for (int col = (int)width - 1; col >= 0; col--)
                            {
                                *dest++ = source[(uint)col * height + row] / calibrationK;
                            }
                        }
                        break;
                    // Any other order: the source is read row-major but output is written column
                    // by column. For width 4 and height 2, the buffer starts with source[0],
                    // source[4], source[1], source[5].
                    default:
                        for (uint col = 0; col < width; col++)
                        {
                            for (uint row = 0; row < height; row++)
                            {
                                *dest++ = source[col + row * width] / calibrationK;
                            }
                        }
                        break;
                    }
                }
                result = (float*)m_unpackedData.op_MemberSelection().GetMemoryPtrDirect();
                err = 0;
            }
            else
            {
                // With no data attached, err is set to 13 and null is returned.
                err = 13;
            }
            GC.KeepAlive(this);
            return result;
        }

        protected Selmetra.Thermography.IRAccess.TI_FAMILY GetDetectedTIDeviceFamily()
        {
            Selmetra.Thermography.IRAccess.TI_FAMILY detectedTIDeviceFamily = m_loader.GetDetectedTIDeviceFamily();
            GC.KeepAlive(this);
            return detectedTIDeviceFamily;
        }

        /// <summary>
        /// Two bytes per pixel; the family, version and format arguments do not change the result.
        /// </summary>
        protected static uint GetSizeOfTDataInMemory(Selmetra.Thermography.IRAccess.TI_FAMILY tiDeviceFamily, uint version, T_DATA_FORMAT irDataFormat, uint irDataWidth, uint irDataHeight)
        {
            return irDataWidth * irDataHeight << 1;
        }

        protected uint GetSizeOfTDataInMemory()
        {
            // A positive cached value is returned without recomputing.
            int cachedSize = m_sizeOfTDataInMemory;
            if (cachedSize > 0)
            {
                return (uint)cachedSize;
            }
            GetDetectedTIDeviceFamily();
            uint irDataHeight = GetIRDataHeight();
            uint irDataWidth = GetIRDataWidth();
            GetIRDataFormat();
            GetSegmentVer32();
            uint sizeInMemory = irDataWidth * irDataHeight << 1;
            // Only a result that is positive when read as an int gets cached. Anything else
            // returns uint.MaxValue and leaves the cache empty, so the next call computes again.
            if ((int)sizeInMemory > 0)
            {
                m_sizeOfTDataInMemory = (int)sizeInMemory;
                return sizeInMemory;
            }
            return uint.MaxValue;
        }

        protected static uint GetWholeTDataSegmentSerializationSize(Selmetra.Thermography.IRAccess.TI_FAMILY tiDeviceFamily, uint version, uint headerSize, T_DATA_FORMAT irDataFormat, uint irDataWidth, uint irDataHeight)
        {
            // Only the 60-byte V2 header is accepted. Another header size or invalid dimensions
            // give uint.MaxValue, which the int cast in GetSegmentSize turns into -1.
            if ((int)headerSize > 0 && headerSize == 60)
            {
                if (irDataWidth != 0 && irDataHeight != 0 && ((irDataHeight | irDataWidth) & 0xFFFF0000u) == 0 && ((irDataHeight | irDataWidth) & 3u) == 0)
                {
                    return irDataWidth * irDataHeight * 2 + 60;
                }
                return uint.MaxValue;
            }
            return uint.MaxValue;
        }

        protected uint GetWholeTDataSegmentSerializationSize()
        {
            Selmetra.Thermography.IRAccess.TI_FAMILY detectedTIDeviceFamily = GetDetectedTIDeviceFamily();
            uint irDataHeight = GetIRDataHeight();
            uint irDataWidth = GetIRDataWidth();
            uint wholeTDataSegmentSerializationSize = GetWholeTDataSegmentSerializationSize(detectedTIDeviceFamily, GetSegmentVer32(), GetTDataHeaderSize_V2(), GetIRDataFormat(), irDataWidth, irDataHeight);
            GC.KeepAlive(this);
            return wholeTDataSegmentSerializationSize;
        }

        /// <summary>
        /// Both header-size helpers report 60 bytes, the same fixed offset used throughout this
        /// class to reach the pixel data.
        /// </summary>
        protected static uint GetTDataHeaderSize_V2()
        {
            return 60u;
        }

        protected static uint GetTDataHeaderSize()
        {
            return 60u;
        }

        /// <summary>
        /// Same rule as IsInitialized: non-zero, below 65536 and multiples of 4. For example, 640 ×
        /// 480 passes, while 0 × 480 and 642 × 480 fail.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool IsValidIRDataDims(uint irDataWidth, uint irDataHeight)
        {
            if (irDataWidth != 0 && irDataHeight != 0 && (irDataHeight | irDataWidth) >> 16 == 0)
            {
                return ((irDataHeight | irDataWidth) & 3u) == 0;
            }
            return false;
        }

        protected static uint GetTDataOnlySerializationSize(Selmetra.Thermography.IRAccess.TI_FAMILY tiDeviceFamily, uint version, T_DATA_FORMAT irDataFormat, uint irDataWidth, uint irDataHeight)
        {
            return irDataWidth * irDataHeight << 1;
        }

        /// <summary>
        /// Computes em·τ·E(target) + (1 − em)·τ·E(background) + (1 − τ)·E(22 °C), where E(T) is
        /// Interpolate from the temperature table to the energy table. With em = 1 and τ = 1, the
        /// last two terms drop out and the result is E(target).
        /// </summary>
        public virtual float EnergyFromTempC(int frameIndex, float tempC_Target, float em_Orig, float bgTempC_Orig, float transmissionCoeff_Orig)
        {
            if (null == m_TemperatureTable.get())
            {
                InitTempTable();
            }
            float result = (float)(Interpolate(m_TemperatureTable.get(), m_EnergyTable.get(), tempC_Target) * (transmissionCoeff_Orig * (double)em_Orig) + (1.0 - (double)em_Orig) * (double)transmissionCoeff_Orig * Interpolate(m_TemperatureTable.get(), m_EnergyTable.get(), bgTempC_Orig) + (1.0 - (double)transmissionCoeff_Orig) * Interpolate(m_TemperatureTable.get(), m_EnergyTable.get(), 22f));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Inverts EnergyFromTempC: subtracts the background and 22 °C terms, multiplies by
        /// 1/(em·τ), and maps the result back through Interpolate from the energy table to the
        /// temperature table. An em or τ of 0 makes that factor infinite in double arithmetic.
        /// </summary>
        public virtual float TempCFromEnergy(int frameIndex, float energy_Target, float em, float bgTempC, float transmissionCoeff)
        {
            if (null == m_TemperatureTable.get())
            {
                InitTempTable();
            }
            float result = Interpolate(m_EnergyTable.get(), m_TemperatureTable.get(), (float)((energy_Target - (1.0 - (double)em) * (double)transmissionCoeff * Interpolate(m_TemperatureTable.get(), m_EnergyTable.get(), bgTempC) - (1.0 - (double)transmissionCoeff) * Interpolate(m_TemperatureTable.get(), m_EnergyTable.get(), 22f)) * (1.0 / ((double)em * (double)transmissionCoeff))));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// With no data attached, the header parameter getters return defaults: emissivity 0,
        /// background −274.15 °C, transmission 0.
        /// </summary>
        public virtual unsafe float GetEmissivity()
        {
            T_DATA_HEADER_V2* ptr2;
            float result = 0f;
            ptr2 = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 != (nint)ptr2)
            {
                result = ptr2->emissivity;
            }
            return result;
        }

        public virtual unsafe float GetBgTempC()
        {
            T_DATA_HEADER_V2* ptr2;
            float result = -274.15f;
            ptr2 = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 != (nint)ptr2)
            {
                result = ptr2->backgroundTempC;
            }
            return result;
        }

        public virtual unsafe float GetTransmissionCorrectionCoefficient()
        {
            T_DATA_HEADER_V2* ptr2;
            float result = 0f;
            ptr2 = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 != (nint)ptr2)
            {
                result = ptr2->transmission;
            }
            return result;
        }

        /// <summary>
        /// The setters dereference the header pointer directly, so data must already be attached.
        /// They leave the float buffer alone because unpacking uses only the pixels and K0.
        /// </summary>
        public virtual unsafe float SetEmissivity(float value)
        {
            ((T_DATA_HEADER_V2*)this.GetIS2DataPtr())->emissivity = value;
            return value;
        }

        public virtual unsafe float SetBgTempC(float value)
        {
            ((T_DATA_HEADER_V2*)this.GetIS2DataPtr())->backgroundTempC = value;
            return value;
        }

        public virtual unsafe float SetTransmissionCorrectionCoefficient(float value)
        {
            ((T_DATA_HEADER_V2*)this.GetIS2DataPtr())->transmission = value;
            return value;
        }

        /// <summary>
        /// This header carries no humidity or distance: getters return constants, and setters
        /// ignore their argument and return 0.
        /// </summary>
        public virtual float GetHumidityPercent()
        {
            return 0f;
        }

        public virtual float SetHumidityPercent(int value)
        {
            return 0f;
        }

        public virtual float GetDistanceMeters()
        {
            return 0f;
        }

        public virtual float SetDistanceMeters(int value)
        {
            return 0f;
        }

        public virtual float GetHumidityTransmission()
        {
            return 1f;
        }

        public virtual int GetMovieTimeOffsetInMilliseconds(int frameIndex)
        {
            return 0;
        }

        /// <summary>
        /// Fills destination with the pixels this image would have under a new emissivity,
        /// background temperature and transmission. destination is cast to both IS2DataHost and
        /// TDataSegment, and both blocks must hold at least the header plus two bytes per pixel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool Recalculate(int frameIndex, IIRTemperatureData destination, float emissivity_new, float bgTempC_new, float transmissionFactor_new)
        {
            if (null == destination)
            {
                return false;
            }
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 == (nint)ptr || !IsValidIRDataDims((uint)ptr->xSize, (uint)ptr->ySize))
            {
                return false;
            }
            uint requiredSize = (uint)ptr->xSize * (uint)ptr->ySize * 2 + 60;
            if (this.GetIS2DataSizeBytes() < requiredSize || ((IS2DataHost)destination).GetIS2DataSizeBytes() < requiredSize)
            {
                return false;
            }
            bool recalculate = true;
            float emissivity = GetEmissivity();
            float transmissionCorrectionCoefficient = GetTransmissionCorrectionCoefficient();
            float bgTempC = GetBgTempC();
            // If all three new parameters are within 0.001 of the current ones, the exact old
            // values are kept and pixels are copied without the round trip through the tables.
            if (Math.Abs(emissivity - emissivity_new) < 0.001 && Math.Abs(bgTempC - bgTempC_new) < 0.001 && Math.Abs(transmissionCorrectionCoefficient - transmissionFactor_new) < 0.001)
            {
                emissivity_new = emissivity;
                bgTempC_new = bgTempC;
                transmissionFactor_new = transmissionCorrectionCoefficient;
                recalculate = false;
            }
            ((TDataSegment)destination).SetBgTempC(bgTempC_new);
            ((TDataSegment)destination).SetTransmissionCorrectionCoefficient(transmissionFactor_new);
            ((TDataSegment)destination).SetEmissivity(emissivity_new);
            short* sourcePixels = (short*)(this.GetIS2DataPtr() + 60);
            short* destPixels = (short*)(((IS2DataHost)destination).GetIS2DataPtr() + 60);
            float calibrationK = (float)(double)ptr->calibrationInfo.K0;
            uint pixelCount = GetPixelCount();
            // For each pixel, stored / K0 gives °C. EnergyFromTempC with the old parameters turns
            // that into energy, TempCFromEnergy with the new parameters turns it back into °C, and
            // the result is scaled by K0 again. The cast truncates toward zero, so 2549.7 is
            // stored as 2549.
            for (uint i = 0; i < pixelCount; i++)
            {
                float value = sourcePixels[i];
                if (recalculate)
                {
                    float energy = EnergyFromTempC(frameIndex, value / calibrationK, emissivity, bgTempC, transmissionCorrectionCoefficient);
                    value = TempCFromEnergy(frameIndex, energy, emissivity_new, bgTempC_new, transmissionFactor_new);
                    value *= calibrationK;
                }
                destPixels[i] = (short)(int)value;
            }
            ((TDataSegment)destination).m_unpackedData.reset(null);
            GC.KeepAlive(this);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe virtual bool GetCompassReadingValid_ImageTypeSpecific(int frameIndex)
        {
            // A reading is valid when isCompassSupported is non-zero; bearing and pitch return −1
            // when no data is attached. frameIndex is not consulted.
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 != (nint)ptr)
            {
                return 0 != ptr->isCompassSupported;
            }
            return false;
        }

        public unsafe virtual double GetCompassBearing_ImageTypeSpecific(int frameIndex)
        {
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (!(0 != (nint)ptr))
            {
                return -1.0;
            }
            return ptr->compassDirection;
        }

        public unsafe virtual double GetCompassPitch_ImageTypeSpecific(int frameIndex)
        {
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (!(0 != (nint)ptr))
            {
                return -1.0;
            }
            return ptr->pitchAngle;
        }

        /// <summary>
        /// These public compass calls forward to the overridable image-type-specific versions.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetCompassReadingValid(int frameIndex)
        {
            return GetCompassReadingValid_ImageTypeSpecific(frameIndex);
        }

        public virtual double GetCompassBearing(int frameIndex)
        {
            return GetCompassBearing_ImageTypeSpecific(frameIndex);
        }

        public virtual double GetCompassPitch(int frameIndex)
        {
            return GetCompassPitch_ImageTypeSpecific(frameIndex);
        }

        public unsafe T_DATA_HEADER_V2* GetHeaderDataPtr_V2()
        {
            return (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
        }

        /// <summary>
        /// Allocates a fresh block of payloadSize bytes for the host, which must be large enough
        /// for the 60-byte header plus pixels. The block is handed to m_cachedData through
        /// release() before the temporary handle is disposed.
        /// </summary>
        public unsafe T_DATA_HEADER_V2* InitHeaderDataPtr_V2(uint payloadSize)
        {
            DataSegment segment = (DataSegment)(object)m_dataHost;
            using (MemoryBlockHandle block = new MemoryBlockHandle())
            {
                block.reset(MemoryBlock.New(payloadSize));
                segment.m_cachedData.reset(block.release());
                segment.m_cachedDataOffset = 0;
                segment.m_cachedDataCookie = 0L;
            }
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 != (nint)ptr)
            {
                // Sets the header's headerSize field to 2 and records the whole block size as
                // dataSize.
                ptr->headerSize = 2;
                ptr->dataSize = (int)payloadSize;
            }
            return ptr;
        }

        protected unsafe short* GetStoredPixelDataPtr_V2()
        {
            return (short*)(this.GetIS2DataPtr() + 60);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override unsafe bool IsLoadedDataValid()
        {
            // Accepts loaded data only when the block size exactly equals header plus pixels (320
            // × 240 needs 153660 bytes) and the embedded version is 2.
            T_DATA_HEADER_V2* ptr = (T_DATA_HEADER_V2*)this.GetIS2DataPtr();
            if (0 == (nint)ptr)
            {
                return false;
            }
            uint ySize = (uint)ptr->ySize;
            uint xSize = (uint)ptr->xSize;
            GetDetectedTIDeviceFamily();
            if (this.GetIS2DataSizeBytes() != xSize * ySize * 2 + 60)
            {
                return false;
            }
            return GetIS2DataEmbeddedVersion() == 2;
        }

        /// <summary>
        /// Each disposal sits in its own finally, so the base, energy table, temperature table and
        /// float buffer are disposed in that order even if an earlier one throws. The return in try
        /// leaves after that chain, so base.Dispose(false) below runs only when disposing is false.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    return;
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
                            ((IDisposable)m_EnergyTable).Dispose();
                        }
                        finally
                        {
                            try
                            {
                                ((IDisposable)m_TemperatureTable).Dispose();
                            }
                            finally
                            {
                                ((IDisposable)m_unpackedData).Dispose();
                            }
                        }
                    }
                }
            }
            base.Dispose(false);
        }
    }
}
