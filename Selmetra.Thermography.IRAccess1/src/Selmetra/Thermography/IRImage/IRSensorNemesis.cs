/*
 * Models a radiometric sensor whose frames are read as unsigned 16-bit values, backed by Nemesis
 * calibration data and image info. New checks its inputs, accepts one calibration computation ID,
 * scans the sensor for its extreme pixels, and returns the object or an error code. Calibration
 * queries are forwarded to the calibration data and transmission-coefficient queries to the image
 * info, each pinned with GC.KeepAlive. Temperature-to-value conversion goes through
 * ComputeModifiedPValue for the emissivity and transmission correction. Raw pixel maps are copied
 * from frame 0, either cropped or resampled, at 2, 4 or 8 bytes per value.
 */
using System;
using System.Runtime.InteropServices;
using SmartHandles;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;
using IRAccess = Selmetra.Thermography.IRAccess;
using System.Runtime.ExceptionServices;
using System.Drawing;

namespace Selmetra.Thermography.IRImage
{
    // Radiometric IR sensor representation for Nemesis architecture cameras
    internal partial class IRSensorNemesis : IRSensorUSPData
    {
        /// <summary>
        /// Source for every range, energy and valid-value query. It is set once in New and cleared
        /// by Dispose, after which any forwarded call throws NullReferenceException.
        /// </summary>
        private INemesisCalData _calData;
        /// <summary>
        /// The radiometryInfo passed to New, seen through IIRImageInfoV1. It holds the default
        /// transmission correction coefficient.
        /// </summary>
        private IIRImageInfoV1 _imageInfo;

        /// <summary>
        /// Drops both references so this sensor no longer holds the calibration or image-info
        /// objects.
        /// </summary>
        private void ReleaseReferences()
        {
            _calData = null;
            _imageInfo = null;
        }

        public static IRSensorNemesis New(IIRImageInfoBase radiometryInfo, IIRSensorData irSensorData,
            INemesisCalData calData, ref int err)
        {
            // Possible err values are 87 for a null argument, 13 for zero dimensions or an
            // unsupported calibration, 8 for allocation failure, or the code returned by the
            // min/max scan.
            IRSensorNemesis rVal = null;
            if (radiometryInfo != null && irSensorData != null && calData != null)
            {
                if (irSensorData.GetIRDataWidth() != 0 && irSensorData.GetIRDataHeight() != 0)
                {
                    // Only the one supported computation ID passes. Any other returns null with
                    // err 13 before anything is allocated.
                    int calibrationID = calData.GetComputationID();
                    if (calibrationID != 20090601) // make sure we support this type of calib
                    {
                        err = 13;  // Thermography__eFuncErrorCouldNotComputeCalibrationDataForNewIRSensorObject
                        return null;
                    }

                    // The handle holds the new object until release() takes it out. Disposing the
                    // handle in the finally block covers the object on every early return or
                    // exception.
                    NemesisSensorHandle tempRval = new NemesisSensorHandle();
                    try
                    {
                        try
                        {
                            // An OutOfMemoryException during construction becomes a null handle,
                            // so it surfaces as err 8 instead of propagating.
                            tempRval.reset(new IRSensorNemesis());
                        }
                        catch (OutOfMemoryException)
                        {
                            tempRval.reset(null);
                        }
                        rVal = tempRval.get();
                        if (rVal == null)
                        {
                            err = 8; // Thermography__eFuncErrorCouldNotAllocateMemory; // failed to new the object - alloc error
                        }
                        else
                        {
                            rVal._sensorWidth = irSensorData.GetIRDataWidth();
                            rVal._sensorHeight = irSensorData.GetIRDataHeight();
                            rVal._radiometryInfo = radiometryInfo;
                            rVal._sensorData = irSensorData;
                            rVal._calData = calData;
                            // This explicit cast throws InvalidCastException when radiometryInfo
                            // does not implement IIRImageInfoV1.
                            rVal._imageInfo = (IIRImageInfoV1)radiometryInfo;
    
                            // Scans frame 0, seeded with the stored cold and hot pixel indexes. A
                            // nonzero result becomes err and the half-built object is left to the
                            // handle.
                            int invalidPixelValue = rVal.IdentifyMinAndMaxOfTheSensor_UShort(0,
                                radiometryInfo.GetColdpointPixelIndex(), radiometryInfo.GetHotpointPixelIndex());
                            err = invalidPixelValue;
                            if (invalidPixelValue != 0)
                            { // failed to mine min max values data of the sensor.
                                return null;
                            }
                            // The object leaves the handle only after every step has succeeded, so
                            // the finally block no longer touches it.
                            rVal = tempRval.release();
                        }
                    }
                    finally
                    {
                        IDisposable dispTempRVal = tempRval;
                        dispTempRVal.Dispose();
                    }
                    return rVal;
                }
                else
                {
                    err = 13; // Thermography__eFuncErrorCouldNotComputeCalibrationDataForNewIRSensorObject
                    return null;
                }
            }
            else
            {
                err = 87; // Thermography__eFuncErrorInvalidInputParameter;
            }
            return null;
        }

        /// <summary>
        /// Every temperature parameter and result in this class is in degrees Celsius.
        /// </summary>
        public override TemperatureUnit GetNativeTemperatureUnits()
        {
            return TemperatureUnit.Celsius;
        }

        // Gets the minimum radiometrically calibrated temperature for the selected span in degrees Celsius
        public override float GetMinCalibratedTempC(int selectedRange)
        {
            float retVal = _calData.GetCalRangeMinTempC(selectedRange);
            // Keeps this instance reachable until the calibration call has returned. The same
            // pattern follows every forwarded call below.
            GC.KeepAlive(this);
            return retVal;
        }

        // Gets the maximum radiometrically calibrated temperature for the selected span in degrees Celsius.
        public override float GetMaxCalibratedTempC(int selectedRange)
        {
            float retVal = _calData.GetCalRangeMaxTempC(selectedRange);
            GC.KeepAlive(this);
            return retVal;
        }

        // Gets the type of the selected calibration range ( -20C - +100C, 0C - +350C, etc.)
        public override CAL_RANGE_CLASSIFIER GetCalRangeClassifier(int selectedRange)
        {
            // The integer is cast to the enum without a range check, so unknown values pass
            // through unchanged.
            int val = _calData.GetCalRangeClassifier(selectedRange);
            GC.KeepAlive(this);
            return (CAL_RANGE_CLASSIFIER)val;
        }

        // Get Minimum Radiometrically Calibrated temperature for the selected span in degrees Celsius
        public override float GetCalRangeMinTempC(int selectedRange)
        {
            float retVal = _calData.GetCalRangeMinTempC(selectedRange);
            GC.KeepAlive(this);
            return retVal;
        }

        // Get Maximum Radiometrically Calibrated temperature for the selected span in degrees Celsius
        public override float GetCalRangeMaxTempC(int selectedRange)
        {
            float retVal = _calData.GetCalRangeMaxTempC(selectedRange);
            GC.KeepAlive(this);
            return retVal;
        }

        // Get minimum displayable temperature for the selected calibration range
        public override float GetMinDisplayTempC(int selectedRange)
        {
            float retVal = _calData.GetMinDisplayableTempC(selectedRange);
            GC.KeepAlive(this);
            return retVal;
        }

        // Get maximum displayable temperature for the selected calibration range
        public override float GetMaxDisplayTempC(int selectedRange)
        {
            float retVal = _calData.GetMaxDisplayableTempC(selectedRange);
            GC.KeepAlive(this);
            return retVal;
        }

        // Get the lowest background temperature for the selected span in degrees Celsius
        public override float GetBackgroundTemp_MinTempC(int selectedRange)
        {
            // Background temperature limits are the displayable limits of the same range.
            return GetMinDisplayTempC(selectedRange);
        }

        // Get the highest background temperature for the selected span in degrees Celsius
        public override float GetBackgroundTemp_MaxTempC(int selectedRange)
        {
            return GetMaxDisplayTempC(selectedRange);
        }

        // Gets the lowest possible raw sensor value for the selected span
        public override int GetLowestPossibleSensorValue(int selectedRange)
        {
            int retVal = _calData.GetLowestPossibleSensorValue(selectedRange);
            System.GC.KeepAlive(this);
            return retVal;
        }

        // Gets the highest possible raw sensor value for the selected span
        public override int GetHighestPossibleSensorValue(int selectedRange)
        {
            int retVal = _calData.GetHighestPossibleSensorValue(selectedRange);
            GC.KeepAlive(this);
            return retVal;
        }

        // 
        // --------------------- Image Info Methods
        // 

        // Gets the most global (default) transmission correction coefficient
        public override float GetTransmissionCorrectionCoeff()
        {
            // Reads the value stored in the image info, not a copy kept on this object.
            float retVal = _imageInfo.GetTransmissionCorrectionCoefficient();
            GC.KeepAlive(this);
            return retVal;
        }

        // Sets the most global (default) transmission correction coefficient.
        public override void SetTransmissionCorrectionCoeff(float transmissionCorrectionCoeff)
        {
            float fTransmissionCorrCoeff = transmissionCorrectionCoeff;
            // Normalization may adjust the value through ref and returns 0 when the value is
            // usable; only then is the adjusted value stored.
            if (TempHelpers.NormalizeTransmissionCorrectionCoefficient(ref fTransmissionCorrCoeff) == 0)
            {
                _imageInfo.SetTransmissionCorrectionCoefficient(fTransmissionCorrCoeff);
            }
            else
            {
                // On a nonzero result the image info is left unchanged. The exception carries the
                // parameter name as its message.
                throw new System.ArgumentException("transmissionCorrectionCoeff");
            }
            GC.KeepAlive(this);
        }

        // 
        // --------------------- LowLevel Sensor Data Access
        // 

        // Gets the time offset (from start of video) corresponding to the specified frame on IR Sensor objects originating 
        // from the sensorData of Movie objects.
        public override int GetMovieTimeOffsetInMilliseconds(int frameIndex)
        {
            // No per-frame timing is kept, so every frame reports 0.
            return 0;
        }

        // Converts the specified temperature in Celsius degrees to the raw IR sensor value
        // using the specified parameters
        public override int ConvertTempC2SensorValue(int frameIndex, float tempC, float em,
            float bgTempC, float transmissionCoeff, ref float sensorValue)
        {
            // sensorValue is 0 on every error return. Each invalid input returns 87 before the
            // calibration data is used.
            sensorValue = 0;

            if (!TempHelpers.IsValidTempC(tempC))
            {
                GC.KeepAlive(this);
                return 87;
            }

            if (!TempHelpers.IsValidTempC(bgTempC))
            {
                GC.KeepAlive(this);
                return 87;
            }

            if (!TempHelpers.IsValidEmissivity(em))
            {
                GC.KeepAlive(this);
                return 87;
            }

            float minResult;
            float maxResult;
            float pixelEnergy;
            float em2 = em;
            TempHelpers.NormalizeEmissivity(ref em2);
            // The temperature becomes an energy value, truncated to uint, then corrected by
            // ComputeModifiedPValue. The correction uses the transmission coefficient returned by
            // GetTransmissionCorrectionCoeff.
            pixelEnergy = _calData.ComputeEnergyFromTemperature(tempC);
            _calData.ComputeEnergyFromTemperature(bgTempC);
            sensorValue = ComputeModifiedPValue((uint)pixelEnergy, em, GetTransmissionCorrectionCoeff(),
                bgTempC);
            // The result is clamped to the calibration's valid sensor range, so a temperature
            // outside that range yields the nearest limit rather than an error.
            minResult = _calData.GetMinValidSensorValue();
            if (sensorValue < minResult)
            {
                sensorValue = minResult;
            }

            maxResult = _calData.GetMaxValidSensorValue();
            if (sensorValue > maxResult)
            {
                sensorValue = maxResult;
            }

            GC.KeepAlive(this);
            return 0;
        }

        // Gets the value map of raw sensor pixel values per pixel
        public override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment,
             [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err)
        {
            // The unscaled crop is used only for non-PIP requests whose width and height fit the
            // sensor; the area's position is checked later, in GetPixelDataMapUnscaled. Anything
            // else returns the whole frame resampled to 400 x 300 and ignores the area, for
            // example a 640 x 480 area on a 320 x 240 sensor.
            if (!getPIPScaledData)
            {
                int sensorWidth = _sensorWidth;
                if (areaOfInterest.Width <= sensorWidth)
                {
                    int sensorHeight = _sensorHeight;
                    if (areaOfInterest.Height <= sensorHeight)
                    {
                        return GetPixelDataMapUnscaled(valueByteAlignment, areaOfInterest, ref err);
                    }
                }
            }
            return GetPixelDataMapScaled(-1, -1, valueByteAlignment, ref err);
        }

        public override IR_SENSOR_DATA_TYPE GetIRSensorDataType()
        {
            return IR_SENSOR_DATA_TYPE.TEMPERATURE_C;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool GetIRSensorDataRadiometric()
        {
            return true;
        }

        /// <summary>
        /// Reads pixel pixelIndex of frame 0 as an unsigned value; derived classes can override how
        /// a value is read.
        /// </summary>
        protected virtual int GetSensorValueInternal(IIRSensorData sensorData, int pixelIndex)
        {
            return ReadUnsignedSensorValue(0, sensorData, pixelIndex);
        }

        protected override int DetermineMinMaxOfArea(int frameIndex,
            Rectangle sensorArea, ref int minValueIdx, ref int maxValueIdx)
        {
            unsafe
            {
                int dataErr = 0;
                // Reads frame frameIndex as unsigned 16-bit values. A data error or a missing
                // pointer is returned before the pointer is used.
                ushort* basePtr = (ushort*)_sensorData.GetIRSensorDataPtrDirect(frameIndex, ref dataErr);
                if (0 != dataErr || null == basePtr)
                {
                    GC.KeepAlive(this);
                    return (0 != dataErr) ? dataErr : 87; // Thermography__eFuncErrorInvalidInputParameter
                }
                // The helper writes the area's min and max pixel indexes through the ref
                // parameters, and its return code is passed back unchanged.
                int rVal = ConvertUShortMinMaxToArea(basePtr,
                    sensorArea, ref minValueIdx, ref maxValueIdx);
                GC.KeepAlive(this);
                return rVal;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsTempConversionTableRecalcRequiredDueToEBTChange(float em, float transmissionCoeff, float bgTempC)
        {
            // A rebuild is needed when the base class asks for one, or when the transmission
            // coefficient differs by at least 0.001 from the one the table was built with. For
            // example, 0.95 against 0.9505 keeps the table, while 0.95 against 0.952 rebuilds it.
            if (base.IsTempConversionTableRecalcRequiredDueToEBTChange(em, transmissionCoeff, bgTempC))
            {
                return true;
            }
            if (Math.Abs(transmissionCoeff - _tempConversionTableTransmissionCoefficient) >= 1E-3f)
            {
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        protected virtual uint ComputeModifiedPValue(uint powerValue, float em, float transmissionCoeff, float bgTempC)
        {
            float newpValue;
            float divisor, newDividend;
            // Background energy is truncated to a whole number before use.
            float bgEnergy = (int)_calData.ComputeEnergyFromTemperature(bgTempC);
            // With emissivity and transmission both exactly 1, the energy passes through
            // unchanged. The two single-factor branches give the same divisor the product would.
            if (1.0 == em && 1.0 == transmissionCoeff)
            {
                newpValue = powerValue;
            }
            else
            {
                if (1.0 == em)
                {
                    divisor = transmissionCoeff;
                }
                else if (1.0 == transmissionCoeff)
                {
                    divisor = em;
                }
                else
                {
                    divisor = (float)(em * transmissionCoeff);
                }
                newDividend = bgEnergy;
                // Removes the background energy, scales the remainder by 1/divisor, adds the
                // background back and clamps at 0. For P 10000, background 2000 and divisor 0.8:
                // 8000/0.8 + 2000 = 12000. For P 1000, background 2000 and divisor 0.5: -2000 +
                // 2000 = 0.
                newpValue = Math.Max((float)(((double)powerValue - bgEnergy) / divisor + newDividend), 0.0f);
            }
            GC.KeepAlive(this);
            // The conversion to uint drops any fractional part.
            return (uint)newpValue;
        }

        // Returns a snapshot of the sensor pixel sampled values
        // (with unspecified pixel alignment), in rectangular pixel array format
        protected MemoryBlock GetPixelDataMapUnscaled(int valueByteAlignment, Rectangle areaOfInterest, ref int err)
        {
            // The far edges are checked as differences, so no sum is formed that could overflow.
            // On a 320-wide sensor, Left 300 with Width 40 is rejected because 300 > 280.
            if (areaOfInterest.Left < 0 || areaOfInterest.Top < 0 ||
                areaOfInterest.Width < 0 || areaOfInterest.Height < 0 ||
                areaOfInterest.Width > _sensorWidth || areaOfInterest.Height > _sensorHeight ||
                areaOfInterest.Left > _sensorWidth - areaOfInterest.Width ||
                areaOfInterest.Top > _sensorHeight - areaOfInterest.Height)
            {
                err = 87; // Thermography__eFuncErrorInvalidInputParameter
                System.GC.KeepAlive(this);
                return null;
            }
            using (MemoryBlockHandle tempRval = new MemoryBlockHandle())
            {
                // One value of valueByteAlignment bytes per pixel in the area, for example 100 x
                // 50 x 2 = 10000 bytes.
                tempRval.reset(MemoryBlock.New((uint)(areaOfInterest.Width * areaOfInterest.Height * valueByteAlignment)));
                if (tempRval.get() == null)
                {
                    err = 8; // Thermography__eFuncErrorCouldNotAllocateMemory
                }
                else
                {
                    int left = areaOfInterest.Left;
                    int top = areaOfInterest.Top;
                    int width = areaOfInterest.Width;
                    int height = areaOfInterest.Height;
                    // This class reports TEMPERATURE_C, so the unsigned pointer is used unless a
                    // derived class reports THERMAL.
                    IR_SENSOR_DATA_TYPE t = GetIRSensorDataType();
                    unsafe
                    {
                        short* basePtr = null;  // only one of these two pointers should be valid when copying data
                        ushort* basePtr2 = null;

                        if (t == IR_SENSOR_DATA_TYPE.THERMAL)
                        {
                            // Only frame 0 is read, and any read error is written to err.
                            basePtr = _sensorData.GetIRSensorDataPtrDirect(0, ref err);
                        }
                        else
                        {
                            basePtr2 = (ushort*)_sensorData.GetIRSensorDataPtrDirect(0, ref err);
                        }
                        // A missing pointer without an error code is reported as 87.
                        if (0 == err && null == basePtr && null == basePtr2)
                        {
                            err = 87; // Thermography__eFuncErrorInvalidInputParameter
                        }

                        // Output is packed row after row with no padding. Source rows are indexed
                        // with the full sensor width as the stride. Nothing is copied on an error.
                        int pValueIdx = 0;

                        // Switching on 0 when err is set skips every copy case.
                        switch ((0 == err) ? valueByteAlignment : 0)
                        {
                        case 2:
                        {
                            short* d = (short*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                            if (t != IR_SENSOR_DATA_TYPE.THERMAL)
                            {
                                ushort* s = basePtr2;
                                for (int currRow = 0; currRow < height; ++currRow)
                                {
                                    // The source stride is the full sensor width while the
                                    // destination index keeps counting, so output rows are packed.
                                    // For example, row 2 of an area at Left 10, Top 5 on a
                                    // 320-wide sensor starts at 320*7 + 10 = 2250.
                                    int idx0 = _sensorWidth * (top + currRow) + left;
                                    if (0 < width)
                                    {
                                        ushort* src = &s[idx0];
                                        for (int j = 0; j < width; ++j)
                                        {
                                            // Narrowing to signed 16 bits keeps the bit pattern,
                                            // so values above 32767 read back negative: 40000
                                            // becomes -25536.
                                            d[pValueIdx++] = (short)*src;
                                            ++src;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                short* s = basePtr;
                                for (int currRow = 0; currRow < height; ++currRow)
                                {
                                    int idx0 = _sensorWidth * (currRow + top) + left;
                                    if (0 < width)
                                    {
                                        short* src = &s[idx0];
                                        for (int j = 0; j < width; ++j)
                                        {
                                            d[pValueIdx++] = *src;
                                            ++src;
                                        }
                                    }
                                }
                            }
                        }
                            break;

                        case 4:
                        {
                            int* d = (int*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                            if (t != IR_SENSOR_DATA_TYPE.THERMAL)
                            {
                                ushort* s = basePtr2;
                                for (int currRow = 0; currRow < height; ++currRow)
                                {
                                    int idx0 = _sensorWidth * (top + currRow) + left;
                                    if (0 < width)
                                    {
                                        ushort* src = &s[idx0];
                                        for (int j = 0; j < width; ++j)
                                        {
                                            // Widening is by zero extension, so each 16-bit value
                                            // keeps its unsigned magnitude.
                                            d[pValueIdx++] = *src;
                                            ++src;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Signed THERMAL data is reinterpreted as unsigned here, so -1 is
                                // stored as 65535; the 8-byte case below does the same.
                                ushort* s = (ushort*)basePtr;
                                for (int currRow = 0; currRow < height; ++currRow)
                                {
                                    int idx0 = _sensorWidth * (currRow + top) + left;
                                    if (0 < width)
                                    {
                                        ushort* src = &s[idx0];
                                        for (int j = 0; j < width; ++j)
                                        {
                                            d[pValueIdx++] = *src;
                                            ++src;
                                        }
                                    }
                                }
                            }
                        }
                            break;

                        case 8:
                        {
                            long* d = (long*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                            if (t != IR_SENSOR_DATA_TYPE.THERMAL)
                            {
                                ushort* s = basePtr2;
                                for (int currRow = 0; currRow < height; ++currRow)
                                {
                                    int idx0 = _sensorWidth * (top + currRow) + left;
                                    if (0 < width)
                                    {
                                        ushort* src = &s[idx0];
                                        for (int j = 0; j < width; ++j)
                                        {
                                            d[pValueIdx++] = *src;
                                            ++src;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ushort* s = (ushort*)basePtr;
                                for (int currRow = 0; currRow < height; ++currRow)
                                {
                                    int idx0 = _sensorWidth * (currRow + top) + left;
                                    if (0 < width)
                                    {
                                        ushort* src = &s[idx0];
                                        for (int j = 0; j < width; ++j)
                                        {
                                            d[pValueIdx++] = *src;
                                            ++src;
                                        }
                                    }
                                }
                            }
                        }
                            break;

                        }
                    }
                }
    
                // The caller owns the block only on success. On any error the handle drops the
                // block and null is returned.
                if (0 == err)
                {
                    MemoryBlock tmpMemBlk = tempRval.release();
                    System.GC.KeepAlive(this);
                    return tmpMemBlk;
                }
                if (null != tempRval.get())
                {
                    tempRval.reset(null);
                }
                System.GC.KeepAlive(this);
                return null;
            }
        }

        // Returns the sensor pixel sampled values resampled (nearest neighbor) to the requested
        // output size (400 x 300 when no override is given), in rectangular pixel array format
        protected MemoryBlock GetPixelDataMapScaled(int width_out_override, int height_out_override,
            int valueByteAlignment, ref int err)
        {
            int sensorWidth = _sensorWidth;
            int sensorHeight = _sensorHeight;
            // GetPixelDataMap passes -1 for both overrides, which gives 400 x 300.
            int width = (-1 == width_out_override) ? 400 : width_out_override;
            int height = (-1 == height_out_override) ? 300 : height_out_override;
            using (MemoryBlockHandle tempRval = new MemoryBlockHandle())
            {
                tempRval.reset(MemoryBlock.New((uint)(height * width * valueByteAlignment)));
                if (tempRval.get() == null)
                {
                    err = 8; // Thermography__eFuncErrorCouldNotAllocateMemory
                }
                else
                {
                    unsafe
                    {
                        // The whole of frame 0 is the source, read as unsigned 16-bit values
                        // whatever the data type.
                        ushort* s = (ushort*)_sensorData.GetIRSensorDataPtrDirect(0, ref err);
                        if (0 == err && null == s)
                        {
                            err = 87; // Thermography__eFuncErrorInvalidInputParameter
                        }
                        short* d2 = null;
                        int* d4 = null;
                        long* d8 = null;
                        // Only the pointer that matches the value width is set, and the inner
                        // switch writes through that same pointer.
                        switch (valueByteAlignment)
                        {
                        case 2:
                            d2 = (short*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                            break;
                        case 4:
                            d4 = (int*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                            break;
                        case 8:
                            d8 = (long*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                            break;
                        }

                        int pValueIdx = 0;
                        // Testing err in the loop condition means nothing is copied after a read
                        // or allocation error.
                        for (int currRow = 0; 0 == err && currRow < height; ++currRow)
                        {
                            // Each output pixel takes the source pixel under its center. For 240
                            // rows into 300, output row 0 reads row 0 and row 299 reads
                            // 240*599/600 = 239.
                            int srcRow = sensorHeight * (2 * currRow + 1) / (height * 2);
                            for (int j = 0; j < width; ++j)
                            {
                                int srcCol = sensorWidth * (2 * j + 1) / (width * 2);
                                // The full sensor width is the row stride. The column formula
                                // keeps srcCol below sensorWidth for any positive output width.
                                ushort value = s[_sensorWidth * srcRow + srcCol];
                                switch (valueByteAlignment)
                                {
                                case 2:
                                    // As in the unscaled copy, 2-byte output narrows to signed 16
                                    // bits.
                                    d2[pValueIdx] = (short)value;
                                    break;
                                case 4:
                                    d4[pValueIdx] = value;
                                    break;
                                case 8:
                                    d8[pValueIdx] = value;
                                    break;
                                }
                                ++pValueIdx;
                            }
                        }
                    }
                }

                // As in the unscaled copy, the block is handed over only when err is still 0.
                if (0 == err)
                {
                    MemoryBlock tmpMemBlk = tempRval.release();
                    System.GC.KeepAlive(this);
                    return tmpMemBlk;
                }
                if (null != tempRval.get())
                {
                    tempRval.reset(null);
                }
                System.GC.KeepAlive(this);
                return null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // With disposing false, no field of this class is touched and the base is called
            // directly.
            if (!disposing)
            {
                base.Dispose(false);
            }
            else
            {
                try
                {
                    _calData = null;
                    _imageInfo = null;
                }
                finally
                {
                    // Running in finally lets the base class dispose even if clearing the fields
                    // throws.
                    base.Dispose(true);
                }
            }
        }

        public virtual unsafe float ComputePSpanWeights_VAR3(int minPValue, int maxPValue,
            uint* minTableIndex, uint* maxTableIndex, float* weightsTable,
            uint weightsTableLength, [MarshalAs(UnmanagedType.U1)] bool zeroWeightsTable)
        {
            // Forwards the caller's buffers to the calibration data. The caller keeps ownership of
            // that memory, which must stay valid for the duration of the call.
            float rVal = _calData.ComputePSpanWeights_VAR3(minPValue, maxPValue,
                minTableIndex, maxTableIndex, weightsTable, weightsTableLength, zeroWeightsTable);
            GC.KeepAlive(this);
            return rVal;
        }

    }
}
