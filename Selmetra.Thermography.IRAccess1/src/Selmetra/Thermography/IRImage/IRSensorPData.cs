/*
 * Turns raw sensor values into temperatures and returns pixel maps for one frame. Raw values come
 * from the _sensorData source as a short or ushort pointer, depending on the virtual
 * GetIRSensorDataType. A temperature lookup table holds one float per possible sensor value. It
 * sits in a CachedBuffer taken from a shared cache under _tempConversionTableCookie. It is rebuilt
 * when the emissivity, background temperature or transmission coefficient it was computed for
 * (held in the _tempConversionTable* fields) are zero or have changed. An emissivity of zero marks
 * the table dirty. Status codes are returned as ints, with 0 meaning success, and result buffers
 * are handed to the caller through MemoryBlockHandle.release.
 */
using System;
using System.Drawing;
using System.Linq;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.LibSupport1;
using SmartHandles;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Selmetra.Thermography.IRImage
{
    abstract partial class IRSensorPData : IRSensor
    {
        // error codes
        private const int ErrInvalidParameter = 87;
        private const int ErrNotEnoughMemory = 8;
        private const int ErrInvalidData = 13;

        /// <summary>
        /// The frame source read by every pixel, map and min/max method here. It is cleared by the
        /// constructor and by Dispose(true).
        /// </summary>
        protected IIRSensorData _sensorData;
        protected IIRSensorData2 _sensorData2;

        // calculates the temperatures for the sensor values in [lowSensorValue, highSensorValue] into conversionTable
        protected abstract unsafe int ComputeTempConversionTableForSensorDataRange(int lowSensorValue, int highSensorValue, void* conversionTable, float em, float transmissionCoeff, float bgTempC);

        // -------------------------------------------------------------------------------------------------
        // Public:

        // constructor
        public IRSensorPData() : base()
        {
            _sensorData = null;
        }

        // -----------------------------------
        // header modifiers

        public override IR_SENSOR_DATA_TYPE GetIRSensorDataType()
        {
            // Derived classes may override this. Every type check in this class calls it, and any
            // other value makes the readers treat the frame data as ushort instead of short.
            return IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_UINT16_08;
        }

        // -----------------------------------
        // pixel value handling

        // temperatures

        public unsafe override int GetTempC(int frameIndex, Point pt, float em, float transmissionCoeff, float bgTempC, ref float tempC)
        {
            // Emissivity, background temperature and transmission are checked before the point, so
            // bad parameters fail even for a valid pixel. GC.KeepAlive keeps this object reachable
            // until the return.
            if (!TempHelpers.IsValidEmissivity(em) || !TempHelpers.IsValidTempC(bgTempC) || !TempHelpers.IsValidTransmissionCorrectionCoefficient(transmissionCoeff))
            {
                GC.KeepAlive(this);
                return ErrInvalidParameter;
            }

            // A negative index means the point lies outside the sensor. It is rejected with the
            // same code as bad parameters.
            int pixelIndex = TranslateSensorPoint2SensorPixelIndex(pt.X, pt.Y);
            if (pixelIndex < 0)
            {
                GC.KeepAlive(this);
                return ErrInvalidParameter;
            }

            // The cached table can only be used when it was built for matching parameters.
            // Otherwise the one value is converted directly, which avoids rebuilding the whole
            // table for a single pixel.
            bool recalcTempConversionTableRequired = (_tempConversionTableEmissivity == 0) || IsTempConversionTableRecalcRequiredDueToEBTChange(em, transmissionCoeff, bgTempC);
            if (recalcTempConversionTableRequired)
            {
                // This passes bgTempC before transmissionCoeff, matching the parameter order of
                // ConvertSensorValue2TempC rather than the order of this method.
                int sensorValueEnergy = GetSensorValue_Energy(frameIndex, pixelIndex);
                return ConvertSensorValue2TempC(frameIndex, sensorValueEnergy, em, bgTempC, transmissionCoeff, ref tempC);
            }

            // GetTempCByIndex looks the value up in a table built from the image's own emissivity,
            // background and transmission settings. This path is only reached when those match the
            // requested ones within the EBT tolerance.
            return GetTempCByIndex(frameIndex, pixelIndex, ref tempC);
        }


        public unsafe override int GetTempCByIndex(int frameIndex, int idx, ref float tempC)
        {
            int err = ErrInvalidParameter;

            // Valid indices run from 0 to width*height-1. On a 320x240 sensor, index 76800 is
            // rejected.
            if (idx < 0 || idx >= _sensorHeight * _sensorWidth)
            {
                return ErrInvalidParameter;
            }

            err = 0;

            // The raw value is checked before any table work, so an invalid pixel never triggers a
            // table rebuild.
            if (!IsValidSensorValue(GetSensorValue_Energy(frameIndex, idx)))
            {
                GC.KeepAlive(this);
                return ErrInvalidData;
            }

            // get a current tempConversionTable
            CachedBuffer tempConversionTable = null;
            // This may rebuild the table. On failure err is set and an empty buffer is returned,
            // which the using block still disposes.
            GetTempConversionTableAndRecalcIfRequired(ref tempConversionTable, ref err);
            // The CachedBuffer returned is this caller's own handle, so it must be disposed here
            // whether or not the lookup succeeds.
            using (tempConversionTable)
            {
                if (err != 0)
                {
                    GC.KeepAlive(this);
                    return err;
                }

                // retrieve temp value from tempConversionTable
                tempC = GetTempCUsingTempConversionTable(frameIndex, tempConversionTable, idx);
                return err;
            }
        }

        /// <summary>
        /// The emissivity, background and transmission arguments are ignored, because a pixel data
        /// map holds raw sensor values, not temperatures.
        /// </summary>
        public override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, ref Rectangle areaOfInterest, float em, float bgTempC, float transmissionCoeff, ref int err)
        {
            return GetPixelDataMap(frameIndex, valueByteAlignment, getPIPScaledData, ref areaOfInterest, ref err);
        }

        /// <summary>
        /// Copies the raw values of the area into a newly allocated block, one value every
        /// valueByteAlignment bytes (2, 4 or 8). Values are row by row from the area's top-left.
        /// The block is handed over to the caller, and null is returned with err set on failure.
        /// </summary>
        public unsafe override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err)
        {
            // True when the area is wider or taller than the sensor. In that case the area is not
            // a window but a target size, and the whole sensor is resampled to fill it, so the
            // Left/Top bounds checks below are skipped.
            bool validAreaOfInterest = (areaOfInterest.Width > _sensorWidth) || (areaOfInterest.Height > _sensorHeight);

            // Besides the bounds, this rejects any area whose byte count (width*height*alignment)
            // would exceed uint.MaxValue, because the allocation size is a uint.
            if (areaOfInterest.Width < 0 || areaOfInterest.Height < 0 || valueByteAlignment < 0 ||
                (valueByteAlignment > 0 && (long)areaOfInterest.Width * areaOfInterest.Height > uint.MaxValue / (uint)valueByteAlignment) ||
                (!validAreaOfInterest && (areaOfInterest.Left < 0 || areaOfInterest.Top < 0 ||
                    (long)areaOfInterest.Left + areaOfInterest.Width > _sensorWidth ||
                    (long)areaOfInterest.Top + areaOfInterest.Height > _sensorHeight)))
            {
                err = ErrInvalidParameter;
                GC.KeepAlive(this);
                return null;
            }

            unsafe
            {
                IR_SENSOR_DATA_TYPE sensorType = GetIRSensorDataType();
                short* sensorValuesShort = null;
                ushort* sensorValuesUShort = null;

                int sensorValueIndex = 0;
                int areaPixelIndex = 0;
                Rectangle sensorArea = new Rectangle(areaOfInterest.Left, areaOfInterest.Top, areaOfInterest.Width, areaOfInterest.Height);

                // The handle frees the block when the using block ends unless release() has handed
                // it to the caller.
                using (MemoryBlockHandle sensorReading = new MemoryBlockHandle())
                {
                    // allocate memory
#pragma warning disable 618 // obsolete
                    sensorReading
#pragma warning restore 618 // obsolete
                        .reset(MemoryBlock.New((uint)(sensorArea.Width * sensorArea.Height * valueByteAlignment)));
                    // A null block means the allocation failed. No frame data is read, and the
                    // method falls through to the null return.
                    if (null == sensorReading.get())
                    {
                        err = ErrNotEnoughMemory;
                    }
                    else
                    {
                        // The same frame pointer is read as signed or unsigned 16-bit depending on
                        // the sensor type. Only one of the two pointers is set.
                        if (sensorType == IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_UINT16_08)
                        {
                            sensorValuesShort = _sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
                        }
                        else
                        {
                            sensorValuesUShort = (ushort*)_sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
                        }

                        // A failing frame read leaves err non-zero. The freshly allocated block is
                        // then freed below instead of being returned.
                        if (0 != err)
                        {
                            // no sensor data available for this frame
                        }
                        else if (4 == valueByteAlignment)  // 32-bit integers are requested
                        {
                            // Each raw 16-bit value is widened into a 32-bit int. Widths other
                            // than 2, 4 and 8 take none of the copy branches.
                            int* sensorReadingPtr = (int*)sensorReading.op_MemberSelection().GetMemoryPtrDirect();

                            if (sensorType == IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_UINT16_08)
                            {
                                for (int j = 0; j < sensorArea.Height; ++j)
                                {
                                    if (!validAreaOfInterest)
                                    {
                                        // In window mode each row starts at its own offset in the
                                        // full sensor. For a 320-wide sensor, area Left 10 and Top
                                        // 20, row j=0 starts at 320*20+10 = 6410.
                                        sensorValueIndex = _sensorWidth * (j + sensorArea.Top) + sensorArea.Left;
                                    }

                                    for (int i = 0; i < sensorArea.Width; ++i)
                                    {
                                        // The source pixel is the one under the centre of target
                                        // cell (i, j). For a 320x240 sensor and a 640x480 area,
                                        // j=0..1 map to row 0 and j=2 to row (5*240/960)=1, so
                                        // each sensor pixel fills a 2x2 block.
                                        if (true == validAreaOfInterest)
                                        {
                                            // IRProc pattern: the whole sensor is resampled to the size of the areaOfInterest
                                            sensorValueIndex = ((2 * j + 1) * _sensorHeight / (sensorArea.Height * 2)) * _sensorWidth + (2 * i + 1) * _sensorWidth / (sensorArea.Width * 2);
                                        }

                                        sensorReadingPtr[areaPixelIndex] = sensorValuesShort[sensorValueIndex];
                                        // This advance only matters in window mode. In resample
                                        // mode the index is recomputed for every pixel.
                                        ++sensorValueIndex;
                                        ++areaPixelIndex;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < sensorArea.Height; ++j)
                                {
                                    if (!validAreaOfInterest)
                                    {
                                        sensorValueIndex = _sensorWidth * (j + sensorArea.Top) + sensorArea.Left;
                                    }

                                    for (int i = 0; i < sensorArea.Width; ++i)
                                    {
                                        if (true == validAreaOfInterest)
                                        {
                                            // IRProc pattern: the whole sensor is resampled to the size of the areaOfInterest
                                            sensorValueIndex = ((2 * j + 1) * _sensorHeight / (sensorArea.Height * 2)) * _sensorWidth + (2 * i + 1) * _sensorWidth / (sensorArea.Width * 2);
                                        }

                                        sensorReadingPtr[areaPixelIndex] = sensorValuesUShort[sensorValueIndex];
                                        ++sensorValueIndex;
                                        ++areaPixelIndex;
                                    }
                                }

                            }
                        }
                        else if (2 == valueByteAlignment)  // 16-bit integers are requested
                        {
                            // The 16-bit output keeps short values as they are.
                            short* sensorReadingPtr = (short*)sensorReading.op_MemberSelection().GetMemoryPtrDirect();

                            if (sensorType == IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_UINT16_08)
                            {
                                for (int j = 0; j < sensorArea.Height; ++j)
                                {
                                    if (!validAreaOfInterest)
                                    {
                                        sensorValueIndex = _sensorWidth * (j + sensorArea.Top) + sensorArea.Left;
                                    }

                                    for (int i = 0; i < sensorArea.Width; ++i)
                                    {
                                        if (true == validAreaOfInterest)
                                        {
                                            // IRProc pattern: the whole sensor is resampled to the size of the areaOfInterest
                                            sensorValueIndex = ((2 * j + 1) * _sensorHeight / (sensorArea.Height * 2)) * _sensorWidth + (2 * i + 1) * _sensorWidth / (sensorArea.Width * 2);
                                        }

                                        sensorReadingPtr[areaPixelIndex] = sensorValuesShort[sensorValueIndex];
                                        ++sensorValueIndex;
                                        ++areaPixelIndex;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < sensorArea.Height; ++j)
                                {
                                    if (!validAreaOfInterest)
                                    {
                                        sensorValueIndex = _sensorWidth * (j + sensorArea.Top) + sensorArea.Left;
                                    }

                                    for (int i = 0; i < sensorArea.Width; ++i)
                                    {
                                        if (true == validAreaOfInterest)
                                        {
                                            // IRProc pattern: the whole sensor is resampled to the size of the areaOfInterest
                                            sensorValueIndex = ((2 * j + 1) * _sensorHeight / (sensorArea.Height * 2)) * _sensorWidth + (2 * i + 1) * _sensorWidth / (sensorArea.Width * 2);
                                        }

                                        // Here ushort values above 32767 wrap into negative
                                        // shorts. For example, 40000 is stored as -25536.
                                        sensorReadingPtr[areaPixelIndex] = (short)sensorValuesUShort[sensorValueIndex];
                                        ++sensorValueIndex;
                                        ++areaPixelIndex;
                                    }
                                }
                            }
                        }
                        else if (8 == valueByteAlignment)  // 64-bit ints are requested
                        {
                            // Each value is widened to a 64-bit long, the layout BuildTempMap
                            // expects when it writes doubles.
                            long* sensorReadingPtr = (long*)sensorReading.op_MemberSelection().GetMemoryPtrDirect();

                            if (sensorType == IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_UINT16_08)
                            {
                                for (int j = 0; j < sensorArea.Height; ++j)
                                {
                                    if (!validAreaOfInterest)
                                    {
                                        sensorValueIndex = _sensorWidth * (j + sensorArea.Top) + sensorArea.Left;
                                    }

                                    for (int i = 0; i < sensorArea.Width; ++i)
                                    {
                                        if (true == validAreaOfInterest)
                                        {
                                            // IRProc pattern: the whole sensor is resampled to the size of the areaOfInterest
                                            sensorValueIndex = ((2 * j + 1) * _sensorHeight / (sensorArea.Height * 2)) * _sensorWidth + (2 * i + 1) * _sensorWidth / (sensorArea.Width * 2);
                                        }

                                        sensorReadingPtr[areaPixelIndex] = sensorValuesShort[sensorValueIndex];
                                        ++sensorValueIndex;
                                        ++areaPixelIndex;
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 0; j < sensorArea.Height; ++j)
                                {
                                    if (!validAreaOfInterest)
                                    {
                                        sensorValueIndex = _sensorWidth * (j + sensorArea.Top) + sensorArea.Left;
                                    }

                                    for (int i = 0; i < sensorArea.Width; ++i)
                                    {
                                        if (true == validAreaOfInterest)
                                        {
                                            // IRProc pattern: the whole sensor is resampled to the size of the areaOfInterest
                                            sensorValueIndex = ((2 * j + 1) * _sensorHeight / (sensorArea.Height * 2)) * _sensorWidth + (2 * i + 1) * _sensorWidth / (sensorArea.Width * 2);
                                        }

                                        sensorReadingPtr[areaPixelIndex] = sensorValuesUShort[sensorValueIndex];
                                        ++sensorValueIndex;
                                        ++areaPixelIndex;
                                    }
                                }
                            }
                        }
                    }

                    // On success, ownership of the block passes to the caller, who must free it.
                    // The handle no longer frees it.
                    if (0 == err)
                    {
                        // the caller owns the sensorReading buffer now
                        MemoryBlock ownedMemory = sensorReading.release();
                        GC.KeepAlive(this);
                        return ownedMemory;
                    }

                    // On failure, any allocated block is freed here before null is returned.
                    if (null != sensorReading.get())
                    {
                        // cleanup on error
#pragma warning disable 618 // obsolete
                        sensorReading
#pragma warning restore 618 // obsolete
                        .reset(null);
                    }
                    GC.KeepAlive(this);
                    return null;
                }
            }
        }

        /// <summary>
        /// Converts one raw value to °C for the given parameters without trusting the cached table.
        /// It computes the conversion for just this sensor value into the shared table buffer and
        /// reads it back. tempC is set to 0 first, so it stays 0 on every error return.
        /// </summary>
        public unsafe override int ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff, ref float tempC)
        {
            tempC = 0.0f;


            // check the conversion parameters for sanity
            int sensorValueAsInt = (int)sensorValue;
            // The float sensor value has already been truncated toward zero, so 123.9 is checked
            // and looked up as 123.
            if (!IsValidSensorValue(sensorValueAsInt))
            {
                return ErrInvalidParameter;
            }

            if (!TempHelpers.IsValidEmissivity(em))
            {
                GC.KeepAlive(this);
                return ErrInvalidParameter;
            }

            if (!TempHelpers.IsValidTempC(bgTempC))
            {
                GC.KeepAlive(this);
                return ErrInvalidParameter;
            }

            if (!TempHelpers.IsValidTransmissionCorrectionCoefficient(transmissionCoeff))
            {
                GC.KeepAlive(this);
                return ErrInvalidParameter;
            }

            // Normalization is applied to a copy, so the em argument stays as passed, and the
            // normalized value is what the table code receives.
            float normalizedEm = em;
            TempHelpers.NormalizeEmissivity(ref normalizedEm);

            // The buffer is always sized for the full value range even though one entry is
            // computed. This is the same size and cookie the full table uses.
            int dataRangeSize = GetTempConversionTableSizeElements();

            // allocate temporary data to calc conversion table
            using (CachedBuffer tempConversionTable = new CachedBuffer(LargeBuffersCache.GetTempConversionTablesCache(), dataRangeSize * 4, _tempConversionTableCookie))
            {
                // A null pointer means the cache could not supply the memory.
                if (null == tempConversionTable.GetMemoryPtrDirect())
                {
                    // insufficient memory

                    GC.KeepAlive(this);

                    return ErrNotEnoughMemory;
                }

                // calc conversion table for required data range
                int recalcResult = ComputeTempConversionTableForSensorDataRange(sensorValueAsInt, sensorValueAsInt, tempConversionTable.GetMemoryPtrDirect(), normalizedEm, transmissionCoeff, bgTempC);
                // A failed computation may have left the shared buffer partly written, so the
                // table is marked dirty before the error is returned.
                if (0 != recalcResult)
                {
                    MarkTempConversionTableAsDirty();
                    return recalcResult;
                }

                // The buffer was requested with the same cookie as the full table. If its recorded
                // parameters are unset or differ from the ones just used, or the buffer is new,
                // the table is marked dirty so the next table lookup rebuilds it instead of
                // reading a mixed table.
                if (_tempConversionTableEmissivity == 0.0f ||   // table is dirty
                    tempConversionTable.IsNewlyAllocated() ||      // table is uninitialized
                    IsTempConversionTableRecalcRequiredDueToEBTChange(normalizedEm, transmissionCoeff, bgTempC))    // EBT changes too large for using the table
                {
                    MarkTempConversionTableAsDirty();
                }


                // retrieve the temp value for the provided pixel
                float* conversionTable32 = (float*)tempConversionTable.GetMemoryPtrDirect();
                // The table's first element belongs to the lowest possible sensor value. With a
                // lowest value of -100, the pointer is advanced by 100, so raw value -100 reads
                // element 0 and raw 0 reads element 100.
                int firstSensorValueInConversionTable = GetLowestPossibleSensorValue(-1);
                if (firstSensorValueInConversionTable < 0)
                {
                    conversionTable32 += Math.Abs(firstSensorValueInConversionTable);
                }

                // The pointer has already been shifted, so the raw value can serve as the index.
                tempC = conversionTable32[sensorValueAsInt];
                GC.KeepAlive(this);
            }

            return 0;
        }

        // -------------------------------------------------------------------------------------------------
        // Protected:

        // pixel value handling

        protected virtual unsafe MemoryBlock BuildTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, ref Rectangle areaOfInterest, float* conversionTable, int firstSensorValueInConversionTable, ref int err)
        {
            // Builds a temperature map for the area. It fetches the raw map as 4-byte ints or
            // 8-byte longs, then overwrites each entry in place with its temperature as a float or
            // double of the same size. The caller supplies the conversion table and the sensor
            // value at its first element.
            float* conversionTable32 = conversionTable;

            int areaPixelIndex = 0;

            MemoryBlockHandle sensorReading = new MemoryBlockHandle();

            using (sensorReading)
            {
                // allocate memory
                int valueByteAlignment = (!tempInDoubles) ? (sizeof(uint)) : (sizeof(double));
                // The raw map from GetPixelDataMap becomes the buffer that is converted and
                // returned. Its err value is passed through to the caller.
                sensorReading
#pragma warning disable 618 // obsolete
                    .reset
#pragma warning restore 618 // obsolete
                    (GetPixelDataMap(frameIndex, valueByteAlignment, getPIPScaledData, ref areaOfInterest, ref err));

                // When no raw map is available, null is returned and err holds the reason set by
                // GetPixelDataMap.
                if (null == sensorReading.get())
                {
                    GC.KeepAlive(this);
                    return null;
                }

                IR_SENSOR_DATA_TYPE sensorType = GetIRSensorDataType();

                // The valid range decides when a table position is folded back below. A negative
                // lowest value also shifts the table pointer so the lowest value maps to element
                // 0.
                int firstValidSensorValue = GetLowestPossibleSensorValue(-1);
                int lastValidSensorValue = GetHighestPossibleSensorValue(-1);
                if (firstValidSensorValue < 0)
                {
                    conversionTable32 += Math.Abs(firstValidSensorValue);
                }


                // The pixel count comes from the allocated size: 8 bytes per pixel in double mode,
                // 4 in float mode.
                int totalPixelCountDetected = (int)(sensorReading.op_MemberSelection().GetNumAllocatedBytes() / (uint)valueByteAlignment);
                // Each entry is read as an integer and then overwritten as a floating-point value
                // of the same width at the same index, so no second buffer is needed.
                if (tempInDoubles)
                {
                    // temps are stored as doubles
                    long* sensorReadingPtr = (long*)sensorReading.op_MemberSelection().GetMemoryPtrDirect();
                    double* sensorReadingPtrDouble = (double*)sensorReading.op_MemberSelection().GetMemoryPtrDirect();

                    for (; areaPixelIndex < totalPixelCountDetected; ++areaPixelIndex)
                    {
                        // Only the low 32 bits of the widened value are kept. MakeS32 then turns
                        // them into a signed value according to the sensor type.
                        uint sensorValue = (uint)sensorReadingPtr[areaPixelIndex];
                        int sensorValue32 = MakeS32(sensorValue, sensorType);

                        // The position is made relative to the value stored at the table's first
                        // element.
                        int sensorTablePosition = sensorValue32 - firstSensorValueInConversionTable;
                        // Positions below the valid range are moved up by whole steps of 32767.
                        // With firstValid 0, position -5 gives 0*32767 - 5 + 32767 = 32762, and
                        // -40000 gives 1*32767 - 40000 + 32767 = 25534.
                        if (firstValidSensorValue > sensorTablePosition)
                        {
                            // values are too low
                            sensorTablePosition = (int)((uint)(firstValidSensorValue - sensorTablePosition - 1) / 32767) * 32767 + sensorTablePosition + 32767;
                        }
                        // Positions above the valid range are moved down the same way. With
                        // lastValid 32767, position 40000 gives -32767 - 0 + 40000 = 7233.
                        if (lastValidSensorValue < sensorTablePosition)
                        {
                            // values are too high
                            sensorTablePosition = -32767 - (int)((uint)(sensorTablePosition - lastValidSensorValue - 1) / 32767) * 32767 + sensorTablePosition;
                        }

                        // The temperature is stored as a double even though the table holds
                        // floats.
                        float tempC = conversionTable32[sensorTablePosition];
                        sensorReadingPtrDouble[areaPixelIndex] = tempC;
                    }
                }
                else
                {
                    // temps are stored as floats
                    int* sensorReadingPtr = (int*)sensorReading.op_MemberSelection().GetMemoryPtrDirect();
                    float* sensorReadingPtrFloat = (float*)sensorReading.op_MemberSelection().GetMemoryPtrDirect();

                    float minCalibratedTempC = GetMinCalibratedTempC(-1);
                    float maxCalibratedTempC = GetMaxCalibratedTempC(-1);


                    for (; areaPixelIndex < totalPixelCountDetected; ++areaPixelIndex)
                    {
                        uint sensorValue = (uint)sensorReadingPtr[areaPixelIndex];
                        int sensorValue32 = MakeS32(sensorValue, sensorType);

                        int sensorTablePosition = sensorValue32 - firstSensorValueInConversionTable;
                        if (firstValidSensorValue > sensorTablePosition)
                        {
                            // values are too low
                            sensorTablePosition = (int)((uint)(firstValidSensorValue - sensorTablePosition - 1) / 32767) * 32767 + sensorTablePosition + 32767;
                        }
                        if (lastValidSensorValue < sensorTablePosition)
                        {
                            // values are too high
                            sensorTablePosition = -32767 - (int)((uint)(sensorTablePosition - lastValidSensorValue - 1) / 32767) * 32767 + sensorTablePosition;
                        }

                        float tempC = conversionTable32[sensorTablePosition];
                        sensorReadingPtrFloat[areaPixelIndex] = tempC;
                    }
                }

                // As in GetPixelDataMap, a successful result is handed over to the caller. On
                // error the buffer is freed and null is returned.
                if (0 == err)
                {
                    // the caller owns the sensorReading buffer now
                    MemoryBlock ownedMemory = sensorReading.release();
                    GC.KeepAlive(this);
                    return ownedMemory;
                }

                if (null != sensorReading.get())
                {
                    // cleanup on error
#pragma warning disable 618 // obsolete
                    sensorReading
                        .reset
#pragma warning restore 618 // obsolete
                        (null);
                }
                GC.KeepAlive(this);
                return null;
            }
        }

        /// <summary>
        /// Reads one pixel's temperature from an already valid table, indexing at |lowest| + value.
        /// With a lowest of -100 and a raw value of 250, this reads element 350.
        /// </summary>
        protected virtual unsafe float GetTempCUsingTempConversionTable(int frameIndex, CachedBuffer tempConversionTable, int pixelIndex)
        {
            int sensorValueEnergy = GetSensorValue_Energy(frameIndex, pixelIndex);

            float* conversionTable32 = (float*)tempConversionTable.GetMemoryPtrDirect();
            int firstSensorValueInConversionTable = GetLowestPossibleSensorValue(-1);

            float tempC = conversionTable32[Math.Abs(firstSensorValueInConversionTable) + sensorValueEnergy];
            GC.KeepAlive(this);
            return tempC;
        }

        /// <summary>
        /// Raw signed value of a pixel in a frame. The temperature lookups use it as their table
        /// index.
        /// </summary>
        public virtual int GetSensorValue_Energy(int frameIndex, int pixelIndex)
        {
            return ReadSignedSensorValue(frameIndex, _sensorData, pixelIndex);
        }

        // min/max/spotmeter

        protected virtual int IdentifyMinAndMaxOfTheSensor_Short(int frameIndex, int coldPointPixelIndex, int hotPointPixelIndex)
        {
            // Derived classes can override the short and ushort min/max searches. Both default to
            // the whole-sensor searches below.
            return FindMinMaxShort(frameIndex, coldPointPixelIndex, hotPointPixelIndex);
        }

        protected virtual int IdentifyMinAndMaxOfTheSensor_UShort(int frameIndex, int coldPointPixelIndex, int hotPointPixelIndex)
        {
            return FindMinMaxUShort(frameIndex, coldPointPixelIndex, hotPointPixelIndex);
        }


        // temp conversion table

        // gets the size of the temp conversion table, in elements of the appropriate type
        protected int GetTempConversionTableSizeElements()
        {
            // The table holds one entry per value from lowest to highest inclusive. For a lowest
            // of -100 and a highest of 32767, that is 32767 + 1 + 100 = 32868 elements.
            int firstSensorValueInConversionTable = GetLowestPossibleSensorValue(-1);
            long lastSensorValueInConversionTable = GetHighestPossibleSensorValue(-1);

            return (int)(lastSensorValueInConversionTable + 1 - firstSensorValueInConversionTable);
        }

        // gets the size of the temp conversion table, in bytes
        protected int GetTempConversionTableSizeBytes()
        {
            // Four bytes per element, because entries are stored as floats.
            return GetTempConversionTableSizeElements() * sizeof(float);
        }

        /// <summary>
        /// An emissivity of zero is the dirty marker. A real table is always built for a nonzero
        /// emissivity.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool IsTempConversionTableRequiresRecalc()
        {
            return _tempConversionTableEmissivity == 0.0f;
        }

        /// <summary>
        /// Zeroing all three recorded parameters makes every check that compares against them, or
        /// tests the emissivity for zero, force a rebuild.
        /// </summary>
        protected void MarkTempConversionTableAsDirty()
        {
            _tempConversionTableBgTempC = 0.0f;
            _tempConversionTableTransmissionCoefficient = 0.0f;
            _tempConversionTableEmissivity = 0.0f;
        }

        /// <summary>
        /// Decides whether a table built for the recorded parameters can serve new ones. Emissivity
        /// and background temperature must each match within 0.001. The transmission coefficient is
        /// not compared.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool IsTempConversionTableRecalcRequiredDueToEBTChange(float em, float transmissionCoeff, float bgTempC)
        {
            // check the table params, may need to redo this

            float currentEmissivity = _tempConversionTableEmissivity;

            if (currentEmissivity == 0.0f)
            {
                return true;
            }

            // With a recorded emissivity of 0.95, a request for 0.9505 (difference 0.0005) reuses
            // the table, while 0.952 triggers a rebuild.
            if (Math.Abs(em - currentEmissivity) >= 0.001f)
            {
                GC.KeepAlive(this);
                return true;
            }


            if (Math.Abs(bgTempC - _tempConversionTableBgTempC) >= 0.001f)
            {
                GC.KeepAlive(this);
                return true;
            }

            // changes of the transmission coefficient alone do not require a recalc

            return false;
        }

        /// <summary>
        /// Rebuilds the whole table into the given buffer when it is forced, the buffer is new, or
        /// the EBT check fails. Otherwise it returns 0 without touching anything.
        /// </summary>
        protected virtual unsafe int RecalcTempConversionTable(float em, float transmissionCoeff, float bgTempC, [MarshalAs(UnmanagedType.U1)] bool forceRecalc, CachedBuffer tempConversionTable)
        {
            int recalcResult = 0;

            // check if this table needs recalc
            // note that we do NOT require that the transmissionCoeff is correct because
            //  there is no strong relation between STC and sensorvalues -> temps
            if (!(forceRecalc || tempConversionTable.IsNewlyAllocated() || IsTempConversionTableRecalcRequiredDueToEBTChange(em, transmissionCoeff, bgTempC)))
            {
                // no need to recalc
                return recalcResult;
            }


            // remember the emiss/bgtempc for which we are calculating the temp table values
            _tempConversionTableEmissivity = em;
            // The parameters are recorded before the computation, so a failure can clear them
            // through MarkTempConversionTableAsDirty and leave the table marked dirty.
            _tempConversionTableTransmissionCoefficient = transmissionCoeff;
            _tempConversionTableBgTempC = bgTempC;

            // calc conversion table for required data range
            recalcResult = ComputeTempConversionTableForSensorDataRange(GetLowestPossibleSensorValue(-1), GetHighestPossibleSensorValue(-1), tempConversionTable.GetMemoryPtrDirect(), em, transmissionCoeff, bgTempC);
            // On failure the recorded parameters are zeroed, so no caller treats the partly filled
            // table as valid.
            if (0 != recalcResult)
            {
                MarkTempConversionTableAsDirty();
            }

            return recalcResult;
        }

        /// <summary>
        /// Gives the caller its own CachedBuffer handle on a table that matches the image's current
        /// emissivity, background and transmission, rebuilding it first when needed. The local
        /// handle is disposed when the using block ends. On any failure err is non-zero, the table
        /// is marked dirty and an empty buffer is returned.
        /// </summary>
        protected virtual unsafe void GetTempConversionTableAndRecalcIfRequired(ref CachedBuffer result, ref int err)
        {
            err = 0;

            // the eb-accounted reading
            float em = GetEmissivity();
            // The parameters come from the image's own settings, not from a caller. Callers
            // needing other values go through ConvertSensorValue2TempC instead.
            float bgTempC = GetBgTempC();
            float transmissionCoeff = GetTransmissionCorrectionCoeff();

            // allocate temporary data to calc conversion table
            int dataRangeSize = GetTempConversionTableSizeElements();

            // The cache and cookie let the table survive between calls. IsNewlyAllocated reports
            // when the memory is fresh and holds no table yet.
            using (CachedBuffer tempConversionTable = new CachedBuffer(LargeBuffersCache.GetTempConversionTablesCache(), dataRangeSize * sizeof(float), _tempConversionTableCookie))
            {
                // When the cache cannot supply memory, the table is marked dirty and the caller
                // still receives a non-null, empty CachedBuffer.
                if (null == tempConversionTable.GetMemoryPtrDirect())
                {
                    // insufficient memory
                    MarkTempConversionTableAsDirty();
                    err = ErrNotEnoughMemory;
                    result = new CachedBuffer();
                    return;
                }

                // recalc table if needed
                if (_tempConversionTableEmissivity == 0.0f ||   // table is dirty
                    tempConversionTable.IsNewlyAllocated() ||      // table is uninitialized
                    IsTempConversionTableRecalcRequiredDueToEBTChange(em, transmissionCoeff, bgTempC))    // EBT changes too large for using the table
                {
                    // forceRecalc is true because the same conditions have just been checked, so
                    // RecalcTempConversionTable skips its own test.
                    err = RecalcTempConversionTable(em, transmissionCoeff, bgTempC, true, tempConversionTable);
                }

                // After a failed rebuild the caller gets an empty handle, and GetTempCByIndex
                // returns err before reading from it.
                if (0 != err)
                {
                    // recalc failed, no effective table available
                    MarkTempConversionTableAsDirty();

                    using (CachedBuffer emptyBuffer = new CachedBuffer())
                    {
                        result = new CachedBuffer(emptyBuffer);
                    }
                    return;
                }

                // at this point, we have a valid temp conversion table
                // return that to the caller
                result = new CachedBuffer(tempConversionTable);
            }
        }

        // adjusts the found indices to be relative to the (0,0) of the requested sensor rectangle
        protected unsafe int ConvertShortMinMaxToArea(short* sensorValues, Rectangle sensorArea,
            ref int minValueIdx, ref int maxValueIdx)
        {
            // The search returns indices into the full sensor. They are then turned into indices
            // within sensorArea, even when err is non-zero.
            int err = FindMinAndMaxSensorValues_SHORT(sensorValues, _sensorWidth, _sensorHeight, sensorArea,
                ref minValueIdx, ref maxValueIdx);


            // adjust idx to be relative to the (0,0) of the requested sensor rectangle
            int minValueRow = (minValueIdx / _sensorWidth);
            // Row and column come from the sensor width. For width 320 and an area with Left 10,
            // Top 20, Width 100, index 8040 (row 25, col 40) becomes 40 + 100*(25-20) - 10 = 530,
            // which is row 5, col 30 of the area.
            int minValueColumn = (minValueIdx % _sensorWidth);
            int minValueIdxNew = minValueColumn + (sensorArea.Width * (minValueRow - sensorArea.Top)) - sensorArea.Left;

            int maxValueRow = (maxValueIdx / _sensorWidth);
            int maxValueColumn = (maxValueIdx % _sensorWidth);
            int maxValueIdxNew = maxValueColumn + (sensorArea.Width * (maxValueRow - sensorArea.Top)) - sensorArea.Left;

            minValueIdx = minValueIdxNew;

            maxValueIdx = maxValueIdxNew;

            GC.KeepAlive(this);
            return err;
        }

        protected unsafe int ConvertUShortMinMaxToArea(ushort* sensorValues, Rectangle sensorArea,
            ref int minValueIdx, ref int maxValueIdx)
        {
            // This is the same conversion as for short data, applied to the ushort search result.
            int err = FindMinAndMaxSensorValues_USHORT(sensorValues, _sensorWidth, _sensorHeight, sensorArea,
                ref minValueIdx, ref maxValueIdx);

            // adjust idx to be relative to the (0,0) of the requested sensor rectangle
            int minValueRow = (minValueIdx / _sensorWidth);
            int minValueColumn = (minValueIdx % _sensorWidth);
            int minValueIdxNew = minValueColumn + (sensorArea.Width * (minValueRow - sensorArea.Top)) - sensorArea.Left;

            int maxValueRow = (maxValueIdx / _sensorWidth);
            int maxValueColumn = (maxValueIdx % _sensorWidth);
            int maxValueIdxNew = maxValueColumn + (sensorArea.Width * (maxValueRow - sensorArea.Top)) - sensorArea.Left;

            minValueIdx = minValueIdxNew;

            maxValueIdx = maxValueIdxNew;

            GC.KeepAlive(this);
            return err;
        }

        // pixel value handling

        // find min/max sensor values
        protected unsafe override int DetermineMinMaxOfArea(int frameIndex, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
        {
            // Finds the indices of the smallest and largest values inside sensorArea, relative to
            // the area's top-left. A missing frame gives both indices 0 and ErrInvalidData.
            int err = 0;
            short* sensorValues = _sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
            // A null pointer means the frame has no data.
            if (0 == (nint)sensorValues)
            {
                maxValueIdx = 0;
                minValueIdx = 0;
                GC.KeepAlive(this);
                return ErrInvalidData;
            }

            // The frame pointer is reinterpreted as ushort when the virtual type is anything other
            // than UINT16_08.
            if (GetIRSensorDataType() == IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_UINT16_08)
            {
                return ConvertShortMinMaxToArea(sensorValues, sensorArea, ref minValueIdx, ref maxValueIdx);
            }

            return ConvertUShortMinMaxToArea((ushort*)sensorValues, sensorArea, ref minValueIdx, ref maxValueIdx);
        }

        // sensor-value limits for this sensor type
        protected override int MIN_SENSOR_VALUE()
        {
            // Raw values for this sensor type lie in 0..32767.
            return 0;
        }

        protected override int MAX_SENSOR_VALUE()
        {
            return 32767;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // On an explicit dispose, the reference to the data source is dropped. The finally
            // block makes sure base.Dispose(true) runs even if that step throws. Finalizer calls
            // go straight to base.Dispose(false).
            if (A_0)
            {
                try
                {
                    _sensorData = null;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Searches the whole sensor rectangle for the extremes of the frame. It returns only a
        /// status: 0 when both found indices lie within width*height, otherwise the search error or
        /// ErrInvalidData.
        /// </summary>
        protected unsafe int FindMinMaxShort(int frameIndex, int coldPointPixelIndex, int hotPointPixelIndex)
        {
            int err = 0;
            int minValueIdx = 0;
            int maxValueIdx = 0;

            // get sensor dimensions
            Rectangle sensorArea = GetSensorRect();

            int firstSensorValue = GetLowestPossibleSensorValue(-1);
            int lastSensorValue = GetHighestPossibleSensorValue(-1);
            // The frame pointer is passed straight to the search, and err is then replaced by the
            // search's own result.
            err = ConvertShortMinMaxToArea(_sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err), sensorArea, ref minValueIdx, ref maxValueIdx);
            if (0 != err)
            {
                GC.KeepAlive(this);
                return err;
            }

            // Both the minimum and the maximum index must fall in 0..width*height-1 for success.
            if ((minValueIdx >= 0) && (minValueIdx < (_sensorWidth * _sensorHeight)))
            {
                if ((maxValueIdx >= 0) && (maxValueIdx < (_sensorWidth * _sensorHeight)))
                {
                    return 0;   // success
                }
            }

            return ErrInvalidData;
        }

        /// <summary>
        /// This mirrors FindMinMaxShort, reading the frame as ushort values.
        /// </summary>
        protected unsafe int FindMinMaxUShort(int frameIndex, int coldPointPixelIndex, int hotPointPixelIndex)
        {
            int err = 0;
            int minValueIdx = 0;
            int maxValueIdx = 0;

            // get sensor dimensions
            Rectangle sensorArea = GetSensorRect();

            int firstSensorValue = GetLowestPossibleSensorValue(-1);
            int lastSensorValue = GetHighestPossibleSensorValue(-1);
            err = ConvertUShortMinMaxToArea((ushort*)_sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err), sensorArea, ref minValueIdx, ref maxValueIdx);
            if (0 != err)
            {
                GC.KeepAlive(this);
                return err;
            }

            if ((minValueIdx >= 0) && (minValueIdx < (_sensorWidth * _sensorHeight)))
            {
                if ((maxValueIdx >= 0) && (maxValueIdx < (_sensorWidth * _sensorHeight)))
                {
                    return 0;   // success
                }
            }

            return ErrInvalidData;
        }

        /// <summary>
        /// Searches 32-bit integer data and converts the found indices to area-relative indices,
        /// using the same row/column arithmetic as the short and ushort variants.
        /// </summary>
        protected unsafe int ConvertIntMinMaxToArea(int* sensorValues, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
        {
            int err = FindMinAndMaxSensorValues_I32(sensorValues, _sensorWidth, _sensorHeight, sensorArea, ref minValueIdx, ref maxValueIdx);


            // adjust idx to be relative to the (0,0) of the requested sensor rectangle
            int minValueRow = (minValueIdx / _sensorWidth);
            int minValueColumn = (minValueIdx % _sensorWidth);
            int minValueIdxNew = minValueColumn + (sensorArea.Width * (minValueRow - sensorArea.Top)) - sensorArea.Left;

            int maxValueRow = (maxValueIdx / _sensorWidth);
            int maxValueColumn = (maxValueIdx % _sensorWidth);
            int maxValueIdxNew = maxValueColumn + (sensorArea.Width * (maxValueRow - sensorArea.Top)) - sensorArea.Left;

            minValueIdx = minValueIdxNew;

            maxValueIdx = maxValueIdxNew;

            GC.KeepAlive(this);
            return err;
        }

    }
}
