/*
 * Adapts a Romulus-type calibration and frames of float temperatures to the IRSensorTData sensor
 * interface. Range, display and sensor-value limits are forwarded to the calibration object in
 * _calData, while the transmission coefficient is kept in the image info. New validates its
 * inputs, builds the instance and fills the fields the other methods read (_sensorWidth,
 * _sensorHeight, _sensorData, _calData, _imageInfo); an instance made without New has them unset.
 * GetPixelDataMap returns either a cropped window or a resampled grid of the stored temperatures.
 * When the requested emissivity, background temperature or transmission differ from the stored
 * ones, it converts each value to a sensor value and back.
 */
namespace Selmetra.Thermography.IRImage
{
    internal class IRSensorRomulus : IRSensorTData
    {
        /// <summary>
        /// Calibration source for all range, display and sensor-limit queries; it is set only by
        /// New and cleared by Dispose.
        /// </summary>
        private Selmetra.Thermography.IRData.IRomulusCalData _calData;
        /// <summary>
        /// The same object as _radiometryInfo, cast to the V1 interface in New, and used to read
        /// and store the transmission correction coefficient.
        /// </summary>
        private Selmetra.Thermography.IRData.IIRImageInfoV1 _imageInfo;
        public override Selmetra.Thermography.IRAccess.TemperatureUnit GetNativeTemperatureUnits()
        {
            return Selmetra.Thermography.IRAccess.TemperatureUnit.Celsius;
        }
        public override float GetMinCalibratedTempC(int selectedRange)
        {
            return _calData.GetCalRangeMinTempC(selectedRange);
        }
        public override float GetMaxCalibratedTempC(int selectedRange)
        {
            return _calData.GetCalRangeMaxTempC(selectedRange);
        }
        public override Selmetra.Thermography.IRData.CAL_RANGE_CLASSIFIER GetCalRangeClassifier(int selectedRange)
        {
            int classifier = _calData.GetCalRangeClassifier(selectedRange);
            return (Selmetra.Thermography.IRData.CAL_RANGE_CLASSIFIER)classifier;
        }
        public override float GetCalRangeMinTempC(int selectedRange)
        {
            return _calData.GetCalRangeMinTempC(selectedRange);
        }
        public override float GetCalRangeMaxTempC(int selectedRange)
        {
            return _calData.GetCalRangeMaxTempC(selectedRange);
        }
        public override float GetMinDisplayTempC(int selectedRange)
        {
            return _calData.GetMinDisplayableTempC(selectedRange);
        }
        public override float GetMaxDisplayTempC(int selectedRange)
        {
            return _calData.GetMaxDisplayableTempC(selectedRange);
        }
        /// <summary>
        /// Both background temperature limits are fixed constants here and depend on neither
        /// selectedRange nor the calibration.
        /// </summary>
        public override float GetBackgroundTemp_MinTempC(int selectedRange)
        {
            return -30f;
        }
        public override float GetBackgroundTemp_MaxTempC(int selectedRange)
        {
            return 385f;
        }
        public override int GetLowestPossibleSensorValue(int selectedRange)
        {
            return _calData.GetLowestPossibleSensorValue(selectedRange);
        }
        public override int GetHighestPossibleSensorValue(int selectedRange)
        {
            return _calData.GetHighestPossibleSensorValue(selectedRange);
        }
        public override float GetTransmissionCorrectionCoeff()
        {
            return _imageInfo.GetTransmissionCorrectionCoefficient();
        }
        /// <summary>
        /// TempHelpers normalizes the value in place first. Only a zero result stores the
        /// normalized value; any other result throws and leaves the stored coefficient unchanged.
        /// </summary>
        public override void SetTransmissionCorrectionCoeff(float transmissionCorrectionCoeff)
        {
            float normalizedCoeff = transmissionCorrectionCoeff;
            if (TempHelpers.NormalizeTransmissionCorrectionCoefficient(ref normalizedCoeff) == 0)
            {
                _imageInfo.SetTransmissionCorrectionCoefficient(normalizedCoeff);
            }
            else
            {
                throw new System.ArgumentException("transmissionCorrectionCoeff");
            }
        }
        /// <summary>
        /// Temperature, background temperature and emissivity are each validated. If any check
        /// fails, the method returns 87 and sensorValue stays 0. Otherwise the sensor data computes
        /// the energy for the frame and the method returns 0.
        /// </summary>
        public override int ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff, ref float sensorValue)
        {
            sensorValue = 0f;
            if (!TempHelpers.IsValidTempC(tempC))
            {
                return 87;
            }
            if (!TempHelpers.IsValidTempC(bgTempC))
            {
                return 87;
            }
            if (!TempHelpers.IsValidEmissivity(em))
            {
                return 87;
            }
            float normalizedEm = em;
            TempHelpers.NormalizeEmissivity(ref normalizedEm);
            sensorValue = _sensorData.EnergyFromTempC(frameIndex, tempC, em, bgTempC, transmissionCoeff);
            return 0;
        }
        /// <summary>
        /// Returns a new block holding width times height values, each 4 or 8 bytes as
        /// valueByteAlignment says, or null. The block passes to the caller through release().
        /// </summary>
        public override unsafe Selmetra.Thermography.LibSupport1.MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, bool getPIPScaledData, ref System.Drawing.Rectangle areaOfInterest, float em, float bgTempC, float transmissionCoeff, ref int err)
        {
            float sensorValue = 0f;
            float tempC = 0f;
            using (SmartHandles.MemoryBlockHandle pixelData = new SmartHandles.MemoryBlockHandle())
            {
                // These are the parameters the stored temperatures were computed with. When they
                // equal the requested ones, the data is returned as stored.
                float sourceEm = _sensorData.GetEmissivity();
                float sourceBgTempC = _sensorData.GetBgTempC();
                float sourceTransmissionCoeff = _sensorData.GetTransmissionCorrectionCoefficient();
                if (sourceEm == em && sourceBgTempC == bgTempC && sourceTransmissionCoeff == transmissionCoeff)
                {
                    // Cropping without scaling is used only when PIP data is not requested and the
                    // area fits inside the sensor. Otherwise the whole frame is resampled to the
                    // area's width and height, and its Left and Top are ignored.
                    if (!getPIPScaledData && areaOfInterest.Width <= _sensorWidth && areaOfInterest.Height <= _sensorHeight)
                    {
                        pixelData.reset(GetPixelDataMapUnscaled(_sensorData, frameIndex, valueByteAlignment, areaOfInterest, ref err));
                    }
                    else
                    {
                        pixelData.reset(GetPixelDataMapScaled(_sensorData, frameIndex, areaOfInterest.Width, areaOfInterest.Height, valueByteAlignment, ref err));
                    }
                }
                else
                {
                    // With different parameters, the source frame is looked up through the
                    // segment's loader: first GetIRTSensorData with true, then with false, then
                    // the segment itself. If _sensorData is not a DataSegment, or nothing is
                    // found, pixelData stays empty and null is returned.
                    Selmetra.Thermography.IS2.DataSegment segment = _sensorData as Selmetra.Thermography.IS2.DataSegment;
                    if (null != segment)
                    {
                        Selmetra.Thermography.IS2.IS2Loader loader = segment.GetLoader() as Selmetra.Thermography.IS2.IS2Loader;
                        Selmetra.Thermography.IRData.IIRTemperatureData sourceData = Selmetra.Thermography.IRData.IIRDataServices.GetIRTSensorData(true, loader);
                        if (null == sourceData)
                        {
                            sourceData = Selmetra.Thermography.IRData.IIRDataServices.GetIRTSensorData(false, loader);
                        }
                        if (null == sourceData)
                        {
                            sourceData = segment as Selmetra.Thermography.IRData.IIRTemperatureData;
                        }
                        if (null != sourceData)
                        {
                            // The parameters are read again from the chosen source, because the
                            // values in that frame were computed with them.
                            sourceEm = sourceData.GetEmissivity();
                            sourceBgTempC = sourceData.GetBgTempC();
                            sourceTransmissionCoeff = sourceData.GetTransmissionCorrectionCoefficient();
                            if (!getPIPScaledData && areaOfInterest.Width <= _sensorWidth && areaOfInterest.Height <= _sensorHeight)
                            {
                                pixelData.reset(GetPixelDataMapUnscaled(sourceData, frameIndex, valueByteAlignment, areaOfInterest, ref err));
                            }
                            else
                            {
                                pixelData.reset(GetPixelDataMapScaled(sourceData, frameIndex, areaOfInterest.Width, areaOfInterest.Height, valueByteAlignment, ref err));
                            }
                        }
                    }
                    // Each value is converted in place in two steps. It goes from temperature to
                    // sensor value using the source parameters, then back to temperature using the
                    // requested ones.
                    Selmetra.Thermography.LibSupport1.MemoryBlock block = pixelData.@get();
                    if (null != block)
                    {
                        uint byteCount = block.GetNumAllocatedBytes();
                        if (4 == valueByteAlignment)
                        {
                            // Dividing the byte count by 4, or by 8 below, gives the number of
                            // values; a 400-byte block holds 100 floats or 50 doubles.
                            int valueCount = (int)(byteCount >> 2);
                            float* values = (float*)block.GetMemoryPtrDirect();
                            if (values != null)
                            {
                                for (int index = 0; index < valueCount; index++)
                                {
                                    ConvertTempC2SensorValue(frameIndex, values[index], sourceEm, sourceBgTempC, sourceTransmissionCoeff, ref sensorValue);
                                    ConvertSensorValue2TempC(frameIndex, sensorValue, em, bgTempC, transmissionCoeff, ref tempC);
                                    values[index] = tempC;
                                }
                            }
                        }
                        else if (8 == valueByteAlignment)
                        {
                            int valueCount = (int)(byteCount >> 3);
                            double* values = (double*)block.GetMemoryPtrDirect();
                            if (values != null)
                            {
                                for (int index = 0; index < valueCount; index++)
                                {
                                    // Doubles are narrowed to float for the conversion, and the
                                    // float result is written back into the double slot.
                                    ConvertTempC2SensorValue(frameIndex, (float)values[index], sourceEm, sourceBgTempC, sourceTransmissionCoeff, ref sensorValue);
                                    ConvertSensorValue2TempC(frameIndex, sensorValue, em, bgTempC, transmissionCoeff, ref tempC);
                                    values[index] = tempC;
                                }
                            }
                        }
                    }
                }
                return pixelData.release();
            }
        }
        /// <summary>
        /// Passes the stored emissivity, background and transmission, so the comparison in the main
        /// overload matches and no conversion takes place.
        /// </summary>
        public override Selmetra.Thermography.LibSupport1.MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, bool getPIPScaledData, ref System.Drawing.Rectangle areaOfInterest, ref int err)
        {
            return GetPixelDataMap(frameIndex, valueByteAlignment, getPIPScaledData, ref areaOfInterest, _sensorData.GetEmissivity(), _sensorData.GetBgTempC(), _sensorData.GetTransmissionCorrectionCoefficient(), ref err);
        }
        /// <summary>
        /// On failure it returns null and sets err: 87 for a null argument, 13 for zero width or
        /// height or a computation ID other than 6, 8 when construction runs out of memory, or the
        /// code from the min/max scan.
        /// </summary>
        public static IRSensorRomulus New(Selmetra.Thermography.IRData.IIRImageInfoBase radiometryInfo, Selmetra.Thermography.IRData.IIRTemperatureData irSensorData, Selmetra.Thermography.IRData.IRomulusCalData calData, ref int err)
        {
            if (radiometryInfo == null || irSensorData == null || calData == null)
            {
                err = 87;
                return null;
            }
            if (irSensorData.GetIRDataWidth() == 0 || irSensorData.GetIRDataHeight() == 0)
            {
                err = 13;
                return null;
            }
            if (calData.GetComputationID() != 6)
            {
                err = 13;
                return null;
            }
            // The new sensor sits in a handle during setup. On every early return it is still in
            // the handle when the using block ends; only release() at the end hands it to the
            // caller.
            using (SmartHandles.RomulusSensorHandle sensorHandle = new SmartHandles.RomulusSensorHandle())
            {
                try
                {
                    sensorHandle.reset(new IRSensorRomulus());
                }
                catch (System.OutOfMemoryException)
                {
                    sensorHandle.reset(null);
                }
                IRSensorRomulus sensor = sensorHandle.@get();
                if (sensor == null)
                {
                    err = 8;
                    return null;
                }
                sensor._sensorWidth = irSensorData.GetIRDataWidth();
                sensor._sensorHeight = irSensorData.GetIRDataHeight();
                sensor._radiometryInfo = radiometryInfo;
                sensor._sensorData = irSensorData;
                sensor._calData = calData;
                // This explicit cast throws InvalidCastException if radiometryInfo does not
                // implement IIRImageInfoV1.
                sensor._imageInfo = (Selmetra.Thermography.IRData.IIRImageInfoV1)radiometryInfo;
                // Scans frame 0 for the sensor's minimum and maximum, using the cold and hot point
                // pixel indices from the radiometry info. The fields above must be set before this
                // call.
                err = sensor.IdentifyMinAndMaxOfTheSensor_F32(0, radiometryInfo.GetColdpointPixelIndex(), radiometryInfo.GetHotpointPixelIndex());
                if (err != 0)
                {
                    return null;
                }
                return sensorHandle.release();
            }
        }
        public override IR_SENSOR_DATA_TYPE GetIRSensorDataType()
        {
            return IR_SENSOR_DATA_TYPE.F32;
        }
        public override bool GetIRSensorDataRadiometric()
        {
            return true;
        }
        /// <summary>
        /// Reads through the base helper, passing 0 as its first argument.
        /// </summary>
        protected virtual int GetSensorValueInternal(Selmetra.Thermography.IRData.IIRSensorData sensorData, int pixelIndex)
        {
            return ReadUnsignedSensorValue(0, sensorData, pixelIndex);
        }
        /// <summary>
        /// A recalculation is needed when EBTMatches reports a mismatch. It is also needed when the
        /// transmission coefficient differs by 0.001 or more from the one the current table was
        /// built with.
        /// </summary>
        protected virtual bool IsTempConversionTableRecalcRequiredDueToEBTChange(float em, float transmissionCoeff, float bgTempC)
        {
            if (!EBTMatches(em, transmissionCoeff, bgTempC))
            {
                return true;
            }
            if (System.Math.Abs(transmissionCoeff - _tempConversionTableTransmissionCoefficient) >= 0.001f)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Corrects a measured energy p for emissivity and transmission against the background
        /// energy b: max((p - b) / (em * t) + b, 0), where b comes from the calibration truncated
        /// to int. For p = 1000, b = 400, em = 0.8 and t = 1, the result is 600 / 0.8 + 400 = 1150.
        /// When both factors are 1 the value passes through unchanged. When only one is 1, the
        /// other is used alone as the divisor.
        /// </summary>
        protected virtual float ComputeModifiedPValue(float powerValue, float em, float transmissionCoeff, float bgTempC)
        {
            float correctionFactor, backgroundEnergy, modifiedValue;
            int bgEnergy = (int)_calData.ComputeEnergyFromTemperature(bgTempC);
            if (em == 1f && transmissionCoeff == 1f)
            {
                modifiedValue = powerValue;
            }
            else
            {
                if (em == 1f)
                {
                    correctionFactor = transmissionCoeff;
                }
                else if (transmissionCoeff == 1f)
                {
                    correctionFactor = em;
                }
                else
                {
                    correctionFactor = (float)((double)em * transmissionCoeff);
                }
                backgroundEnergy = bgEnergy;
                modifiedValue = System.Math.Max((float)(((double)powerValue - backgroundEnergy) / correctionFactor + backgroundEnergy), 0f);
            }
            return modifiedValue;
        }
        /// <summary>
        /// Copies the areaOfInterest window of the frame, row by row, into a new block of width
        /// times height values. When valueByteAlignment is 8, each value is widened to double.
        /// </summary>
        protected unsafe Selmetra.Thermography.LibSupport1.MemoryBlock GetPixelDataMapUnscaled(Selmetra.Thermography.IRData.IIRTemperatureData dataFrame, int frameIndex, int valueByteAlignment, System.Drawing.Rectangle areaOfInterest, ref int err)
        {
            IR_SENSOR_DATA_TYPE dataType = GetIRSensorDataType();
            float* sensorValues = null;
            int outputIndex = 0;
            int left = areaOfInterest.Left;
            int top = areaOfInterest.Top;
            int height = areaOfInterest.Height;
            int width = areaOfInterest.Width;
            // Rejects negative values and windows that run past the sensor edge. With a sensor
            // width of 320 and a width of 100, left may be at most 220.
            if (left < 0 || top < 0 || width < 0 || height < 0 || left > _sensorWidth - width || top > _sensorHeight - height)
            {
                err = 87;
                return null;
            }
            using (SmartHandles.MemoryBlockHandle pixelData = new SmartHandles.MemoryBlockHandle())
            {
                pixelData.reset(Selmetra.Thermography.LibSupport1.MemoryBlock.New((uint)(areaOfInterest.Width * areaOfInterest.Height * valueByteAlignment)));
                if (pixelData.@get() == null)
                {
                    err = 8;
                }
                else
                {
                    // Frame data is fetched only for the F32 type, which GetIRSensorDataType in
                    // this class returns.
                    if (dataType == IR_SENSOR_DATA_TYPE.F32)
                    {
                        sensorValues = dataFrame.GetIRSensorDataPtrDirect(frameIndex, ref err);
                    }
                    if (4 == valueByteAlignment)
                    {
                        float* output = (float*)pixelData.@get().GetMemoryPtrDirect();
                        if (sensorValues != null)
                        {
                            for (int row = 0; row < height; row++)
                            {
                                // Each window row starts at (row + top) * _sensorWidth + left in
                                // the full frame. The rows are packed back to back in the output.
                                float* source = sensorValues + (_sensorWidth * (row + top) + left);
                                for (int column = 0; column < width; column++)
                                {
                                    output[outputIndex] = source[column];
                                    outputIndex++;
                                }
                            }
                        }
                    }
                    else if (8 == valueByteAlignment)
                    {
                        double* output = (double*)pixelData.@get().GetMemoryPtrDirect();
                        if (sensorValues != null)
                        {
                            for (int row = 0; row < height; row++)
                            {
                                float* source = sensorValues + (_sensorWidth * (row + top) + left);
                                for (int column = 0; column < width; column++)
                                {
                                    output[outputIndex] = source[column];
                                    outputIndex++;
                                }
                            }
                        }
                    }
                }
                // Any error, including one set by GetIRSensorDataPtrDirect, drops the block and
                // returns null.
                if (0 != err)
                {
                    if (null != pixelData.@get())
                    {
                        pixelData.reset(null);
                    }
                    return null;
                }
                return pixelData.release();
            }
        }
        protected Selmetra.Thermography.LibSupport1.MemoryBlock GetPixelDataMapUnscaled(int frameIndex, int valueByteAlignment, System.Drawing.Rectangle areaOfInterest, ref int err)
        {
            return GetPixelDataMapUnscaled(_sensorData, frameIndex, valueByteAlignment, areaOfInterest, ref err);
        }
        /// <summary>
        /// Resamples the whole frame to outputWidth by outputHeight by taking the nearest pixel.
        /// Passing -1 for an override keeps the default of 172 wide or 228 high.
        /// </summary>
        protected unsafe Selmetra.Thermography.LibSupport1.MemoryBlock GetPixelDataMapScaled(Selmetra.Thermography.IRData.IIRTemperatureData dataFrame, int frameIndex, int width_out_override, int height_out_override, int valueByteAlignment, ref int err)
        {
            IR_SENSOR_DATA_TYPE dataType = GetIRSensorDataType();
            int sensorWidth = _sensorWidth;
            int sensorHeight = _sensorHeight;
            int outputWidth = 172;
            int outputHeight = 228;
            if (-1 != width_out_override)
            {
                outputWidth = width_out_override;
            }
            if (-1 != height_out_override)
            {
                outputHeight = height_out_override;
            }
            using (SmartHandles.MemoryBlockHandle pixelData = new SmartHandles.MemoryBlockHandle())
            {
                pixelData.reset(Selmetra.Thermography.LibSupport1.MemoryBlock.New((uint)(outputHeight * outputWidth * valueByteAlignment)));
                if (pixelData.@get() == null)
                {
                    err = 8;
                }
                else if (dataType == IR_SENSOR_DATA_TYPE.F32)
                {
                    float* sensorValues = dataFrame.GetIRSensorDataPtrDirect(frameIndex, ref err);
                    if (sensorValues != null)
                    {
                        float* floatOutput = null;
                        double* doubleOutput = null;
                        if (4 == valueByteAlignment)
                        {
                            floatOutput = (float*)pixelData.@get().GetMemoryPtrDirect();
                        }
                        else if (8 == valueByteAlignment)
                        {
                            doubleOutput = (double*)pixelData.@get().GetMemoryPtrDirect();
                        }
                        int outputIndex = 0;
                        for (int row = 0; row < outputHeight; row++)
                        {
                            // Picks the source row under the centre of each output row:
                            // sensorHeight * (2r + 1) / (2 * outputHeight). With 240 sensor rows
                            // and 120 output rows, row 0 maps to 1 and row 1 maps to 3.
                            int sourceRow = sensorHeight * (2 * row + 1) / (outputHeight * 2);
                            for (int column = 0; column < outputWidth; column++)
                            {
                                // Columns follow the same centre rule. Integer division keeps the
                                // index below sensorWidth for every output column.
                                int sourceColumn = sensorWidth * (2 * column + 1) / (outputWidth * 2);
                                float value = sensorValues[_sensorWidth * sourceRow + sourceColumn];
                                if (valueByteAlignment == 4)
                                {
                                    floatOutput[outputIndex] = value;
                                }
                                else if (valueByteAlignment == 8)
                                {
                                    doubleOutput[outputIndex] = value;
                                }
                                outputIndex++;
                            }
                        }
                    }
                }
                // On error, the partly built block is discarded and null is returned.
                if (0 != err)
                {
                    if (null != pixelData.@get())
                    {
                        pixelData.reset(null);
                    }
                    return null;
                }
                return pixelData.release();
            }
        }
        protected Selmetra.Thermography.LibSupport1.MemoryBlock GetPixelDataMapScaled(int frameIndex, int width_out_override, int height_out_override, int valueByteAlignment, ref int err)
        {
            return GetPixelDataMapScaled(_sensorData, frameIndex, width_out_override, height_out_override, valueByteAlignment, ref err);
        }
        /// <summary>
        /// Both compass values are -1 in this class; subclasses can override them.
        /// </summary>
        public virtual double GetCompassBearing()
        {
            return -1d;
        }
        public virtual double GetCompassPitch()
        {
            return -1d;
        }
        /// <summary>
        /// Drops the references to the calibration and image info. The base dispose then runs with
        /// the same disposing flag, and the finally makes sure it runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _calData = null;
                    _imageInfo = null;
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
    }
}
