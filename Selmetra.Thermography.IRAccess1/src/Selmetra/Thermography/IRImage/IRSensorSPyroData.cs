/*
 * Handles signed 16-bit pyro sensor data with a valid range of -32767 to 32767. Energy,
 * emissivity, background temperature and transmission are read from the sensor data objects held
 * in `_sensorData` and `_sensorData2`. `BuildTempMap` takes a pixel map from `GetPixelDataMap` and
 * rewrites each slot in place as a wrapped table index. It hands the block to the caller only when
 * `err` stays 0. Min/max searches scan the frame's raw short buffer and re-base the found indices
 * onto the searched rectangle. Looking up a temperature by index and rebuilding the conversion
 * table do no conversion here; the rebuild only records the parameters.
 */
namespace Selmetra.Thermography.IRImage
{
    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.IRData;
    using Selmetra.Thermography.LibSupport1;
    using SmartHandles;
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    internal abstract class IRSensorSPyroData : IRSensorPData
    {
        public override IR_SENSOR_DATA_TYPE GetIRSensorDataType() => 
            IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_Spyro;

        /// <summary>
        /// Reads the pixel as a signed value, so stored 16-bit patterns above 0x7FFF come back
        /// negative.
        /// </summary>
        public override int GetSensorValue_Energy(int frameIndex, int pixelIndex) => 
            this.ReadSignedSensorValue(frameIndex, this._sensorData, pixelIndex);

        public override float GetEmissivity()
        {
            float objA = this._sensorData2.GetEmissivity();
            // `GC.KeepAlive` keeps this instance reachable until the call into `_sensorData2` has
            // returned, so its finalizer cannot run while the data is still in use; the same
            // pattern follows every such call in these files.
            GC.KeepAlive(this);
            return objA;
        }

        public override float GetBgTempC()
        {
            float objA = this._sensorData2.GetBgTempC();
            GC.KeepAlive(this);
            return objA;
        }

        public virtual float GetTransmissionCorrectionCoefficient()
        {
            float objA = this._sensorData2.GetTransmissionCorrectionCoefficient();
            GC.KeepAlive(this);
            return objA;
        }

        public override InterpolationScheme GetInterpolationScheme()
        {
            // With no radiometry info attached, linear interpolation is reported instead.
            IRadiometryInfo _radiometryInfo = this._radiometryInfo;
            if (null != _radiometryInfo)
            {
                InterpolationScheme interpolationScheme = _radiometryInfo.GetInterpolationScheme();
                GC.KeepAlive(this);
                return interpolationScheme;
            }
            GC.KeepAlive(this);
            return InterpolationScheme.INTERP_LINEAR;
        }

        /// <summary>
        /// Converts the frame's pixel map in place into table indices. `conversionTable` is not
        /// read; only `firstSensorValueInConversionTable` and the lowest and highest possible
        /// sensor values shape the result.
        /// </summary>
        protected override unsafe MemoryBlock BuildTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, ref Rectangle areaOfInterest, float* conversionTable, int firstSensorValueInConversionTable, ref int err)
        {
            int pixelByteAlignment;
            IR_SENSOR_DATA_TYPE tYPE = this.GetIRSensorDataType();
            // The handle frees the block when the using scope ends, unless `release()` has handed
            // ownership to the caller first.
            using (MemoryBlockHandle handle = new MemoryBlockHandle())
            {
                // A slot is 4 bytes for float output or 8 bytes for double output, and that one
                // width is used both to read each raw value and to write its result.
                if (!tempInDoubles)
                {
                    pixelByteAlignment = 4;
                }
                else
                {
                    pixelByteAlignment = 8;
                }
                handle.reset(this.GetPixelDataMap(frameIndex, pixelByteAlignment, getPIPScaledData, ref areaOfInterest, ref err));
                int lowestSensorValue = this.GetLowestPossibleSensorValue(-1);
                int highestSensorValue = this.GetHighestPossibleSensorValue(-1);
                // The slot count is the block size divided by the slot width; for example, a
                // 40000-byte block at 8 bytes gives 5000 slots.
                int valueCount = (int) (handle.op_MemberSelection().GetNumAllocatedBytes() / ((uint) pixelByteAlignment));
                if (tempInDoubles)
                {
                    // Both pointers alias the same memory. Each slot is read before it is
                    // overwritten at the same index and width, so no second buffer is needed.
                    long* rawValues = (long*) handle.op_MemberSelection().GetMemoryPtrDirect();
                    double* tempValues = (double*) handle.op_MemberSelection().GetMemoryPtrDirect();
                    for (int i = 0; i < valueCount; i++)
                    {
                        // Only the low 16 bits of the raw slot are kept. For the Spyro type this
                        // class reports, they are read as signed, so 0xFFFF becomes -1 rather than
                        // 65535.
                        ushort rawValue = (ushort) rawValues[i];
                        int sensorValue;
                        if (IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_Spyro == tYPE)
                        {
                            sensorValue = (short) rawValue;
                        }
                        else
                        {
                            sensorValue = rawValue;
                        }
                        int tableIndex = sensorValue - firstSensorValueInConversionTable;
                        // An index below the lowest value is lifted by whole multiples of 32767.
                        // With a lowest value of -32767 and an index of -40000: (7233 - 1) / 32767
                        // = 0, so the index becomes -40000 + 32767 = -7233.
                        if (lowestSensorValue > tableIndex)
                        {
                            tableIndex = ((((lowestSensorValue - tableIndex) - 1) / 0x7fff) * 0x7fff) + tableIndex + 0x7fff;
                        }
                        // An index above the highest value is lowered the same way. With a highest
                        // value of 32767 and an index of 40000: (7233 - 1) / 32767 = 0, so the
                        // index becomes 40000 - 32767 = 7233.
                        if (highestSensorValue < tableIndex)
                        {
                            tableIndex = (-32767 - ((((tableIndex - highestSensorValue) - 1) / 0x7fff) * 0x7fff)) + tableIndex;
                        }
                        // The adjusted index itself is written as the slot's float or double
                        // value.
                        tempValues[i] = tableIndex;
                    }
                }
                else
                {
                    int* rawValues = (int*) handle.op_MemberSelection().GetMemoryPtrDirect();
                    float* tempValues = (float*) handle.op_MemberSelection().GetMemoryPtrDirect();
                    for (int i = 0; i < valueCount; i++)
                    {
                        ushort rawValue = (ushort) rawValues[i];
                        int sensorValue;
                        if (IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_Spyro == tYPE)
                        {
                            sensorValue = (short) rawValue;
                        }
                        else
                        {
                            sensorValue = rawValue;
                        }
                        int tableIndex = sensorValue - firstSensorValueInConversionTable;
                        if (lowestSensorValue > tableIndex)
                        {
                            tableIndex = ((((lowestSensorValue - tableIndex) - 1) / 0x7fff) * 0x7fff) + tableIndex + 0x7fff;
                        }
                        if (highestSensorValue < tableIndex)
                        {
                            tableIndex = (-32767 - ((((tableIndex - highestSensorValue) - 1) / 0x7fff) * 0x7fff)) + tableIndex;
                        }
                        tempValues[i] = tableIndex;
                    }
                }
                // On success, ownership of the block passes to the caller; on any error, the block
                // is freed and null is returned.
                if (0 == err)
                {
                    MemoryBlock result = handle.release();
                    GC.KeepAlive(this);
                    return result;
                }
                if (null != handle.get())
                {
                    handle.reset(null);
                }
                GC.KeepAlive(this);
                return null;
            }
        }

        /// <summary>
        /// Returns the pixel's signed energy value as a float; the table argument is not consulted.
        /// </summary>
        protected override unsafe float GetTempCUsingTempConversionTable(int frameIndex, CachedBuffer tempConversionTable, int pixelIndex) => 
            this.GetSensorValue_Energy(frameIndex, pixelIndex);

        /// <summary>
        /// Records emissivity, transmission and background temperature in the table-parameter
        /// fields and reports success. The table buffer and `forceRecalc` are left as they are.
        /// </summary>
        protected override int RecalcTempConversionTable(float em, float transmissionCoeff, float bgTempC, [MarshalAs(UnmanagedType.U1)] bool forceRecalc, CachedBuffer tempConversionTable)
        {
            this._tempConversionTableEmissivity = em;
            this._tempConversionTableTransmissionCoefficient = transmissionCoeff;
            this._tempConversionTableBgTempC = bgTempC;
            return 0;
        }

        protected override unsafe int DetermineMinMaxOfArea(int frameIndex, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
        {
            // The search runs over the frame's raw short buffer. The indices it reports are
            // relative to `sensorArea`, not to the whole sensor.
            short* sensorValues;
            int err = 0;
            sensorValues = this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
            GC.KeepAlive(this);
            return this.FindMinMaxIndicesShort(sensorValues, sensorArea, ref minValueIdx, ref maxValueIdx);
        }

        public virtual int GetFilteredMinMaxValues(ref int minValue, ref int maxValue)
        {
            // The minimum is set to 32767 and the maximum to -32767, so the returned minimum
            // exceeds the returned maximum.
            minValue = this.MAX_SENSOR_VALUE();
            maxValue = this.MIN_SENSOR_VALUE();
            return 0;
        }

        public virtual int LoadFilteredMinMaxValues() => 
            0;

        /// <summary>
        /// Per-index temperatures are not available for this data type: `tempC` is set to NaN while
        /// the call still returns 0.
        /// </summary>
        public override int GetTempCByIndex(int frameIndex, int idx, ref float tempC)
        {
            tempC = float.NaN;
            return 0;
        }

        /// <summary>
        /// The range is symmetric and stops at -32767, not at the short minimum of -32768.
        /// </summary>
        protected override int MIN_SENSOR_VALUE() => 
            -32767;

        protected override int MAX_SENSOR_VALUE() => 
            0x7fff;

        /// <summary>
        /// There is nothing of its own to release, so both branches go straight to the base class.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (!A_0)
            {
                base.Dispose(false);
            }
            else
            {
                try
                {
                    base.Dispose(true);
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// Re-bases the absolute indices found over the full sensor onto `sensorArea`, which
        /// requires a nonzero `_sensorWidth`. Example with width 320 and an area at Left 10, Top 5,
        /// Width 100: index 1935 is row 6, column 15, which becomes 15 + 100 * (6 - 5) - 10 = 105,
        /// that is, row 1, column 5 within the area.
        /// </summary>
        public unsafe int FindMinMaxIndicesShort(short* sensorValues, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
        {
            int err = SensorArrayMath.FindMinMaxShort(sensorValues, this._sensorWidth, this._sensorHeight, sensorArea, ref minValueIdx, ref maxValueIdx);
            int minRow = minValueIdx / this._sensorWidth;
            int minColumn = minValueIdx - (this._sensorWidth * minRow);
            minValueIdx = (minColumn + (sensorArea.Width * (minRow - sensorArea.Top))) - sensorArea.Left;
            int maxRow = maxValueIdx / this._sensorWidth;
            int maxColumn = maxValueIdx - (this._sensorWidth * maxRow);
            maxValueIdx = (maxColumn + (sensorArea.Width * (maxRow - sensorArea.Top))) - sensorArea.Left;
            GC.KeepAlive(this);
            return err;
        }
    }
}
