/*
 * Handles sensor data whose frames hold float temperatures that are read directly as Celsius.
 * `_sensorData` supplies every frame pointer, emissivity, background temperature and
 * energy/temperature conversion; it must be set before use, because most methods dereference it
 * without a check. `GetTempMap` checks the units and the background temperature, fits the
 * requested area to the sensor, finds the min/max indices and builds the map through
 * `BuildTempMap`. It then converts units and computes average and standard deviation, and only on
 * full success updates the caller's outputs. `GetPixelDataMap` copies a rectangle of the frame
 * into a new block as hundredths of a degree.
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

    internal abstract class IRSensorTData : IRSensor
    {
        /// <summary>
        /// Holds no value until it is assigned after construction, and is cleared again by
        /// `Dispose(true)`.
        /// </summary>
        protected IIRTemperatureData _sensorData;

        public IRSensorTData()
        {
            this._sensorData = null;
        }

        /// <summary>
        /// Allocates 4-byte slots for float output and 8-byte slots for double output, and obtains
        /// the map from the `GetPixelDataMap` overload that takes emissivity, background
        /// temperature and transmission. The block is returned only when `err` ends as 0; otherwise
        /// it is freed and null is returned.
        /// </summary>
        public virtual MemoryBlock BuildTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, float em, float transmissionCoeff, float bgTempC, ref Rectangle areaOfInterest, ref int err)
        {
            int pixelDataAlignment;
            using (MemoryBlockHandle handle = new MemoryBlockHandle())
            {
                if (!tempInDoubles)
                {
                    pixelDataAlignment = 4;
                }
                else
                {
                    pixelDataAlignment = 8;
                }
                handle.reset(this.GetPixelDataMap(frameIndex, pixelDataAlignment, getPIPScaledData, ref areaOfInterest, em, bgTempC, transmissionCoeff, ref err));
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

        public virtual unsafe float GetSensorValue_Temperature(int frameIndex, int pixelIndex)
        {
            float* sensorValues;
            int err = 0;
            sensorValues = this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
            GC.KeepAlive(this);
            // `pixelIndex` is used unchecked here, so callers such as `GetTempCByIndex` must bound
            // it first.
            return sensorValues[pixelIndex];
        }

        public override IR_SENSOR_DATA_TYPE GetIRSensorDataType() => 
            IR_SENSOR_DATA_TYPE.IR_SENSOR_DATA_TYPE_Temperature;

        public override int GetTempC(int frameIndex, Point pt, float em, float transmissionCoeff, float bgTempC, ref float tempC)
        {
            // Callers must pass a `tempC` whose current value already passes `IsValidTempC`. Any
            // invalid input returns 0x57, and `tempC` is left unchanged.
            if (!TempHelpers.IsValidEmissivity(em) || !TempHelpers.IsValidTempC(tempC))
            {
                GC.KeepAlive(this);
                return 0x57;
            }
            if (!TempHelpers.IsValidTransmissionCorrectionCoefficient(transmissionCoeff))
            {
                GC.KeepAlive(this);
                return 0x57;
            }
            // A negative index means the point lies outside the sensor.
            int pixelIndex = this.TranslateSensorPoint2SensorPixelIndex(pt.X, pt.Y);
            if (pixelIndex < 0)
            {
                GC.KeepAlive(this);
                return 0x57;
            }
            return this.GetTempCByIndex(frameIndex, pixelIndex, ref tempC);
        }

        public override int GetTempCByIndex(int frameIndex, int idx, ref float tempC)
        {
            byte indexIsValid;
            // Valid indices run from 0 to width * height - 1; a 320x240 sensor allows 0 to 76799.
            // The frame index is not checked here.
            if ((idx >= 0) && (idx < (this._sensorHeight * this._sensorWidth)))
            {
                indexIsValid = 1;
            }
            else
            {
                indexIsValid = 0;
            }
            if (indexIsValid == 0)
            {
                return 0x57;
            }
            tempC = this.GetSensorValue_Temperature(frameIndex, idx);
            return 0;
        }

        /// <summary>
        /// Copies `areaOfInterest` out of the frame into a new block, one row after another. Rows
        /// are read without bounds checks, so the area must lie inside the sensor.
        /// </summary>
        public override unsafe MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err)
        {
            IR_SENSOR_DATA_TYPE tYPE = this.GetIRSensorDataType();
            int index = 0;
            int left = areaOfInterest.Left;
            int top = areaOfInterest.Top;
            int height = areaOfInterest.Height;
            int width = areaOfInterest.Width;
            using (MemoryBlockHandle handle = new MemoryBlockHandle())
            {
                // The block holds exactly width * height slots; for example, 100x50 at 4 bytes is
                // 20000 bytes.
                handle.reset(MemoryBlock.New((uint) ((areaOfInterest.Width * areaOfInterest.Height) * valueByteAlignment)));
                if (handle.get() == null)
                {
                    // Error 8 reports a failed allocation; the block is not filled in that case.
                    err = 8;
                }
                else
                {
                    float* sensorValues = this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
                    if (0 != err)
                    {
                    }
                    else if (4 == valueByteAlignment)
                    {
                        int* targetValues = (int*) handle.op_MemberSelection().GetMemoryPtrDirect();
                        for (int row = 0; row < height; row++)
                        {
                            // Each source row starts at (row + top) * `_sensorWidth` + left, while
                            // the destination is packed densely with a stride of `width`.
                            float* sourceRow = sensorValues + ((this._sensorWidth * (row + top)) + left);
                            for (int column = 0; column < width; column++)
                            {
                                // Values are stored as hundredths, truncated toward zero: 23.456
                                // becomes 2345, and -1.239 becomes -123.
                                targetValues[index] = (int) (sourceRow[column] * 100.0);
                                index++;
                            }
                        }
                    }
                    else if (2 == valueByteAlignment)
                    {
                        short* targetValues = (short*) handle.op_MemberSelection().GetMemoryPtrDirect();
                        for (int row = 0; row < height; row++)
                        {
                            float* sourceRow = sensorValues + ((this._sensorWidth * (row + top)) + left);
                            for (int column = 0; column < width; column++)
                            {
                                // In 2-byte mode, values outside the short range wrap: 400.00
                                // gives 40000, which is stored as -25536.
                                targetValues[index] = (short) ((int) (sourceRow[column] * 100.0));
                                index++;
                            }
                        }
                    }
                    else if (8 == valueByteAlignment)
                    {
                        long* targetValues = (long*) handle.op_MemberSelection().GetMemoryPtrDirect();
                        for (int row = 0; row < height; row++)
                        {
                            float* sourceRow = sensorValues + ((this._sensorWidth * (row + top)) + left);
                            for (int column = 0; column < width; column++)
                            {
                                targetValues[index] = (long) (sourceRow[column] * 100.0);
                                index++;
                            }
                        }
                    }
                }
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

        public override int GetMovieTimeOffsetInMilliseconds(int frameIndex)
        {
            // Without sensor data, the offset is reported as 0.
            int timeOffset = 0;
            IIRTemperatureData _sensorData = this._sensorData;
            if (null != _sensorData)
            {
                timeOffset = _sensorData.GetMovieTimeOffsetInMilliseconds(frameIndex);
            }
            GC.KeepAlive(this);
            return timeOffset;
        }

        public override unsafe MemoryBlock GetTempMap(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, float em, float transmissionCoeff, float bgTempC, TemperatureUnit desiredTempUnits, ref Rectangle areaOfInterest, ref int err, ref double average, ref double stdDev, ref int minTempArrayIndex, ref int maxTempArrayIndex)
        {
            // Only Fahrenheit, Celsius and Kelvin are accepted; any other unit falls through to
            // error 0x57.
            switch (desiredTempUnits)
            {
                case TemperatureUnit.Fahrenheit:
                case TemperatureUnit.Celsius:
                case TemperatureUnit.Kelvin:
                {
                    if (!TempHelpers.IsValidTempC(bgTempC))
                    {
                        err = 0x57;
                        GC.KeepAlive(this);
                        return null;
                    }
                    Rectangle area;
                    Rectangle sensorRect;
                    // Emissivity is normalized in place before use, and the requested area is
                    // normalized and given a nonzero size before it is tested against the sensor.
                    TempHelpers.NormalizeEmissivity(ref em);
                    sensorRect = this.GetSensorRect();
                    area = GeometryHelpers.NormalizeRect(areaOfInterest);
                    area = GeometryHelpers.MakeSureRectHasNonNullArea(area);
                    if (!GeometryHelpers.Rect1_IntersectsWith_Rect2(area, sensorRect))
                    {
                        err = 0x57;
                        GC.KeepAlive(this);
                        return null;
                    }
                    // A map that is not PIP-scaled is clipped to the sensor, so the rectangle
                    // passed on and later returned may be smaller than requested.
                    if (!getPIPScaledData)
                    {
                        area = GeometryHelpers.GetRectsIntersection(area, sensorRect);
                        area = GeometryHelpers.MakeSureRectHasNonNullArea(area);
                    }
                    int minValueIdx = -1;
                    int maxValueIdx = -1;
                    using (MemoryBlockHandle handle = new MemoryBlockHandle())
                    {
                        // The work proceeds only when the incoming `err` is 0; otherwise null is
                        // returned and `err` keeps its passed value.
                        if (err == 0)
                        {
                            float* sensorValues = this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
                            // The minimum and maximum are searched over the chosen area, so the
                            // reported indices are relative to the returned area map. A PIP-scaled
                            // map is not a crop of the sensor, so there the whole sensor is searched.
                            int minMaxResult = this.FindMinMaxIndicesFloat(sensorValues, getPIPScaledData ? sensorRect : area, ref minValueIdx, ref maxValueIdx);
                            err = minMaxResult;
                            if (minMaxResult == 0)
                            {
                                // The map is built over the fitted area, and `area` is passed by
                                // reference so `BuildTempMap` can adjust it.
                                handle.reset(this.BuildTempMap(frameIndex, getPIPScaledData, tempInDoubles, em, transmissionCoeff, bgTempC, ref area, ref err));
                                if (handle.get() != null)
                                {
                                    if (desiredTempUnits != TemperatureUnit.Celsius)
                                    {
                                        if (!tempInDoubles)
                                        {
                                            float* floatTemps = (float*) handle.op_MemberSelection().GetMemoryPtrDirect();
                                            // The value count is the byte size shifted right by 2
                                            // (divided by 4); a 20000-byte float map holds 5000
                                            // temperatures.
                                            err = TempHelpers.ConvertTemperaturesFromCToSpecified(floatTemps, (int) (handle.op_MemberSelection().GetNumAllocatedBytes() >> 2), desiredTempUnits, false);
                                        }
                                        else
                                        {
                                            double* doubleTemps = (double*) handle.op_MemberSelection().GetMemoryPtrDirect();
                                            // Doubles are 8 bytes each, so the byte size is
                                            // shifted right by 3.
                                            err = TempHelpers.ConvertTemperaturesFromCToSpecified(doubleTemps, (int) (handle.op_MemberSelection().GetNumAllocatedBytes() >> 3), desiredTempUnits, false);
                                        }
                                    }
                                    if (err == 0)
                                    {
                                        double areaAverage = 0.0;
                                        double areaStdDev = 0.0;
                                        // The statistics cover the sensor-sized top-left part of
                                        // the map, or the whole map when it is narrower or shorter
                                        // in either dimension. A 100x300 map on a 320x240 sensor
                                        // uses all 100x300 values.
                                        Rectangle statsRect = new Rectangle(0, 0, sensorRect.Width, sensorRect.Height);
                                        if ((area.Width < statsRect.Width) || (area.Height < statsRect.Height))
                                        {
                                            statsRect = new Rectangle(0, 0, area.Width, area.Height);
                                        }
                                        if (!tempInDoubles)
                                        {
                                            err = SensorArrayMath.ComputeAverageAndStdDevFloat((float*) handle.op_MemberSelection().GetMemoryPtrDirect(), area.Width, area.Height, statsRect, ref areaAverage, ref areaStdDev);
                                        }
                                        else
                                        {
                                            err = SensorArrayMath.ComputeAverageAndStdDevDouble((double*) handle.op_MemberSelection().GetMemoryPtrDirect(), area.Width, area.Height, statsRect, ref areaAverage, ref areaStdDev);
                                        }
                                        if (err == 0)
                                        {
                                            // The min/max indices, average and standard deviation
                                            // are written only when every step has succeeded; on
                                            // failure, the caller's values stay as they were.
                                            minTempArrayIndex = minValueIdx;
                                            maxTempArrayIndex = maxValueIdx;
                                            average = areaAverage;
                                            stdDev = areaStdDev;
                                        }
                                    }
                                }
                            }
                            if (err == 0)
                            {
                                // On success, the caller learns the rectangle that was actually
                                // used.
                                areaOfInterest = area;
                                MemoryBlock result = handle.release();
                                GC.KeepAlive(this);
                                return result;
                            }
                        }
                        if (null != handle.get())
                        {
                            handle.reset(null);
                        }
                        GC.KeepAlive(this);
                        return null;
                    }
                }
            }
            err = 0x57;
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Re-evaluates a reading under new parameters. The temperature is first turned into energy
        /// using the original emissivity, background temperature and transmission, then turned back
        /// into a temperature using the new ones. It always returns 0.
        /// </summary>
        protected virtual int ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em_Orig, float bgTempC_Orig, float transmissionCoeff_Orig, float em_New, float bgTempC_New, float transmissionCoeff_New, ref float tempC)
        {
            tempC = 0f;
            float energy = this.EnergyFromTempC(frameIndex, sensorValue, em_Orig, bgTempC_Orig, transmissionCoeff_Orig);
            tempC = this.TempCFromEnergy(frameIndex, energy, em_New, bgTempC_New, transmissionCoeff_New);
            return 0;
        }

        /// <summary>
        /// Here `sensorValue` is treated as energy and converted in a single step.
        /// </summary>
        public override int ConvertSensorValue2TempC(int frameIndex, float sensorValue, float em, float bgTempC, float transmissionCoeff, ref float tempC)
        {
            tempC = 0f;
            tempC = this.TempCFromEnergy(frameIndex, sensorValue, em, bgTempC, transmissionCoeff);
            return 0;
        }

        public virtual float EnergyFromTempC(int frameIndex, float tempC_Target, float em_Orig, float bgTempC_Orig, float transmissionCoeff_Orig)
        {
            float energy = this._sensorData.EnergyFromTempC(frameIndex, tempC_Target, em_Orig, bgTempC_Orig, transmissionCoeff_Orig);
            GC.KeepAlive(this);
            return energy;
        }

        public virtual float TempCFromEnergy(int frameIndex, float energy_Target, float em_Orig, float bgTempC_Orig, float transmissionCoeff_Orig)
        {
            float tempC = this._sensorData.TempCFromEnergy(frameIndex, energy_Target, em_Orig, bgTempC_Orig, transmissionCoeff_Orig);
            GC.KeepAlive(this);
            return tempC;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CopyToAndCalculate(int frameIndex, IIRTemperatureData destination, float emissivity, float bgTempC, float transmissionFactor) => 
            false;

        public override float GetEmissivity()
        {
            float emissivity = this._sensorData.GetEmissivity();
            GC.KeepAlive(this);
            return emissivity;
        }

        public override float GetBgTempC()
        {
            float bgTempC = this._sensorData.GetBgTempC();
            GC.KeepAlive(this);
            return bgTempC;
        }

        public virtual float GetTransmissionCorrectionCoefficient()
        {
            float transmissionCoeff = this._sensorData.GetTransmissionCorrectionCoefficient();
            GC.KeepAlive(this);
            return transmissionCoeff;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool EBTMatches(float em, float transmissionCoeff, float bgTempC) => 
            true;

        /// <summary>
        /// Searches the whole sensor rectangle of the frame and returns 0 or the search's error
        /// code. The cold and hot point arguments are not written.
        /// </summary>
        protected virtual unsafe int IdentifyMinAndMaxOfTheSensor_F32(int frameIndex, int coldPointPixelIndex, int hotPointPixelIndex)
        {
            float* sensorValues;
            int err = 0;
            Rectangle sensorRect = this.GetSensorRect();
            this.GetLowestPossibleSensorValue(-1);
            this.GetHighestPossibleSensorValue(-1);
            sensorValues = this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
            int minValueIdx = 0;
            int maxValueIdx = 0;
            err = this.FindMinMaxIndicesFloat(sensorValues, sensorRect, ref minValueIdx, ref maxValueIdx);
            if (err != 0)
            {
                GC.KeepAlive(this);
                return err;
            }
            return 0;
        }

        protected override unsafe int DetermineMinMaxOfArea(int frameIndex, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
        {
            float* sensorValues;
            int err = 0;
            // The search runs over the frame's float buffer. The indices it reports are relative
            // to `sensorArea`.
            sensorValues = this._sensorData.GetIRSensorDataPtrDirect(frameIndex, ref err);
            GC.KeepAlive(this);
            return this.FindMinMaxIndicesFloat(sensorValues, sensorArea, ref minValueIdx, ref maxValueIdx);
        }

        /// <summary>
        /// The range spans -100 to 2000.
        /// </summary>
        protected override int MIN_SENSOR_VALUE() => 
            -100;

        protected override int MAX_SENSOR_VALUE() => 
            0x7d0;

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
                    // Dropping the reference before the base cleanup means later calls cannot
                    // reach the sensor data. The finally block makes sure the base cleanup still
                    // runs.
                    this._sensorData = null;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Converts the absolute indices found over the full sensor into indices within
        /// `sensorArea`. Example with width 640 and an area at Left 100, Top 50, Width 200: index
        /// 33410 is row 52, column 130, which becomes 130 + 200 * 2 - 100 = 430, that is, row 2,
        /// column 30 within the area.
        /// </summary>
        protected unsafe int FindMinMaxIndicesFloat(float* sensorValues, Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
        {
            int err = SensorArrayMath.FindMinMaxFloat(sensorValues, this._sensorWidth, this._sensorHeight, sensorArea, ref minValueIdx, ref maxValueIdx);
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
