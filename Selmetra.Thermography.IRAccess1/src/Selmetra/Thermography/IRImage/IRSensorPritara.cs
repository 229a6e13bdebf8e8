/*
 * Adapts a 16-bit, non-radiometric sensor data source to the IRSensorSPyroData base, reporting
 * fixed calibration and display limits and exporting frame pixels as packed integer or
 * floating-point maps. New checks its inputs and builds the object inside a PritaraSensorHandle.
 * It then wires the radiometry info and the sensor data into the object, loads the filtered scene
 * min/max and scans for the sensor's extremes; the caller receives the object only when that scan
 * returns 0. GetPixelDataMap picks either a cropped copy (GetPixelDataMapUnscaled) or a
 * nearest-neighbour resample (GetPixelDataMapScaled), and both read the raw frame through
 * _sensorData2. Emissivity, background temperature and transmission are read from _sensorData2,
 * and a transmission write goes to both _imageInfo and _sensorData2.
 */
namespace Selmetra.Thermography.IRImage
{
    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.IRData;
    using Selmetra.Thermography.LibSupport1;
    using SmartHandles;
    using System;
    using System.Drawing;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    internal partial class IRSensorPritara : IRSensorSPyroData
    {
        /// <summary>
        /// The same object as _radiometryInfo, cast in New; it receives transmission coefficient
        /// writes alongside the sensor data, and Dispose clears it.
        /// </summary>
        private IIRImageInfoV1 _imageInfo;
        /// <summary>
        /// Upper half of the filtered scene extremes returned by GetFilteredMinMaxValues.
        /// </summary>
        private int _scene_max;
        /// <summary>
        /// A value equal to MIN_SENSOR_VALUE() or MAX_SENSOR_VALUE() is treated as not yet loaded
        /// by GetFilteredMinMaxValues.
        /// </summary>
        private int _scene_min;

        /// <summary>
        /// Private, so instances come only from New, which assigns every field before handing the
        /// object out.
        /// </summary>
        private IRSensorPritara()
        {
            this._imageInfo = null;
        }

        /// <summary>
        /// Every frame reports a zero time offset.
        /// </summary>
        public override int GetMovieTimeOffsetInMilliseconds(int frameIndex)
        {
            return 0;
        }

        public override Selmetra.Thermography.IRAccess.TemperatureUnit GetNativeTemperatureUnits()
        {
            return TemperatureUnit.Celsius;
        }

        /// <summary>
        /// selectedRange is ignored here and in the other limit getters: the calibrated span is -10
        /// to 250 C for any range.
        /// </summary>
        public override float GetMinCalibratedTempC(int selectedRange)
        {
            return -10f;
        }

        public override float GetMaxCalibratedTempC(int selectedRange)
        {
            return 250f;
        }

        public override CAL_RANGE_CLASSIFIER GetCalRangeClassifier(int selectedRange)
        {
            return CAL_RANGE_CLASSIFIER.UNKNOWN;
        }

        /// <summary>
        /// The calibration range limits and the background limits below delegate to the calibrated
        /// limits, so changing GetMin/MaxCalibratedTempC moves all of them together.
        /// </summary>
        public override float GetCalRangeMinTempC(int selectedRange)
        {
            return this.GetMinCalibratedTempC(selectedRange);
        }

        public override float GetCalRangeMaxTempC(int selectedRange)
        {
            return this.GetMaxCalibratedTempC(selectedRange);
        }

        /// <summary>
        /// Display limits of -50 to 500 C are wider than the calibrated span and do not depend on
        /// it.
        /// </summary>
        public override float GetMinDisplayTempC(int selectedRange)
        {
            return -50f;
        }

        public override float GetMaxDisplayTempC(int selectedRange)
        {
            return 500f;
        }

        public override float GetBackgroundTemp_MinTempC(int selectedRange)
        {
            return this.GetMinCalibratedTempC(selectedRange);
        }

        public override float GetBackgroundTemp_MaxTempC(int selectedRange)
        {
            return this.GetMaxCalibratedTempC(selectedRange);
        }

        /// <summary>
        /// Sensor value bounds are -32766 to 0x7fff (32767), whatever range is selected.
        /// </summary>
        public override int GetLowestPossibleSensorValue(int selectedRange)
        {
            return -32766;
        }

        public override int GetHighestPossibleSensorValue(int selectedRange)
        {
            return 0x7fff;
        }

        /// <summary>
        /// GC.KeepAlive(this) here and in later methods keeps this object reachable until the call
        /// on the sensor data has returned, so its finalizer cannot run partway through.
        /// </summary>
        public override float GetTransmissionCorrectionCoeff()
        {
            float transmissionCorrectionCoefficient = this._sensorData2.GetTransmissionCorrectionCoefficient();
            GC.KeepAlive(this);
            return transmissionCorrectionCoefficient;
        }

        /// <summary>
        /// The value is normalized first, and a nonzero status from normalization throws
        /// ArgumentException before anything is written. The normalized value, not the raw
        /// argument, then goes to both the image info and the sensor data, so the two hold the same
        /// coefficient.
        /// </summary>
        public override void SetTransmissionCorrectionCoeff(float transmissionCorrectionCoeff)
        {
            float normTCC = transmissionCorrectionCoeff;
            if (TempHelpers.NormalizeTransmissionCorrectionCoefficient(ref normTCC) != 0)
            {
                throw new ArgumentException("transmissionCorrectionCoeff");
            }
            this._imageInfo.SetTransmissionCorrectionCoefficient(normTCC);
            this._sensorData2.SetTransmissionCorrectionCoefficient(normTCC);
            GC.KeepAlive(this);
        }

        public override int ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff, ref float sensorValue)
        {
            sensorValue = 0f;
            return 0;
        }

        /// <summary>
        /// A map is built only when em, bgTempC and transmissionCoeff exactly equal the values
        /// _sensorData2 currently holds; otherwise the handle stays empty, null is returned and err
        /// is left unchanged. A crop no larger than the sensor is copied unscaled unless
        /// getPIPScaledData is set. Every other request resamples the whole frame to
        /// areaOfInterest's width and height, and its Left and Top are not used.
        /// </summary>
        public override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.I1)] bool getPIPScaledData, ref Rectangle areaOfInterest, float em, float bgTempC, float transmissionCoeff, ref int err)
        {
            MemoryBlock result;
            MemoryBlockHandle blockHandle = new MemoryBlockHandle();
            try
            {
                float sensorEm = this._sensorData2.GetEmissivity();
                float bgTempC2 = this._sensorData2.GetBgTempC();
                float transmissionCoeff2 = this._sensorData2.GetTransmissionCorrectionCoefficient();
                // Exact float comparison: the caller must pass back the same values it read from
                // the sensor, which the shorter overload does.
                if (((sensorEm == em) && (bgTempC2 == bgTempC)) && (transmissionCoeff2 == transmissionCoeff))
                {
                    bool unscaledLoaded = false;
                    if (!getPIPScaledData)
                    {
                        int sensorWidth = this._sensorWidth;
                        // Only the size is compared here; GetPixelDataMapUnscaled itself rejects
                        // an area whose offset pushes it past the sensor edge, setting err to 0x57
                        // and returning null, with no fall back to the scaled path.
                        if (areaOfInterest.Width <= sensorWidth)
                        {
                            int sensorHeight = this._sensorHeight;
                            if (areaOfInterest.Height <= sensorHeight)
                            {
                                Rectangle rectangle = areaOfInterest;
                                MemoryBlock pixelDataMapUnscaled = this.GetPixelDataMapUnscaled(this._sensorData2, frameIndex, valueByteAlignment, rectangle, ref err);
                                blockHandle.reset(pixelDataMapUnscaled);
                                unscaledLoaded = true;
                            }
                        }
                    }
                    // Reached for PIP-scaled requests and for areas wider or taller than the
                    // sensor; for example, a 640x480 area on a 320x240 sensor yields 640x480
                    // resampled entries.
                    if (!unscaledLoaded)
                    {
                        int height = areaOfInterest.Height;
                        int width = areaOfInterest.Width;
                        MemoryBlock scaledBlock = this.GetPixelDataMapScaled(this._sensorData2, frameIndex, width, height, valueByteAlignment, ref err);
                        blockHandle.reset(scaledBlock);
                    }
                }
                // release hands the block to the caller, so the Dispose in the finally block does
                // not free the returned map.
                result = blockHandle.release();
            }
            finally
            {
                blockHandle.Dispose();
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Reads the sensor's current emissivity, background temperature and transmission
        /// coefficient and passes them on, so the longer overload compares the sensor's values with
        /// themselves.
        /// </summary>
        public override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, [MarshalAs(UnmanagedType.I1)] bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err)
        {
            float em = this._sensorData2.GetEmissivity();
            float bgTempC = this._sensorData2.GetBgTempC();
            float transmissionCoeff = this._sensorData2.GetTransmissionCorrectionCoefficient();
            MemoryBlock pixelDataMap = this.GetPixelDataMap(frameIndex, valueByteAlignment, getPIPScaledData, ref areaOfInterest, em, bgTempC, transmissionCoeff, ref err);
            GC.KeepAlive(this);
            return pixelDataMap;
        }

        /// <summary>
        /// Returns null with err 0x57 when either argument is null, and with err 13 when the data
        /// width or height is 0. Otherwise err ends as 8 if construction runs out of memory, or as
        /// the result of the min/max scan. The object is returned only when that scan gives 0; on
        /// any other outcome the handle, disposed in the finally block, disposes the partly built
        /// sensor.
        /// </summary>
        public static IRSensorPritara New(IIRImageInfoBase radiometryInfo, IIRSensorData2 irSensorData, ref int err)
        {
            if ((radiometryInfo != null) && (irSensorData != null))
            {
                if ((irSensorData.GetIRDataWidth() != 0) && (irSensorData.GetIRDataHeight() != 0))
                {
                    IRSensorPritara pritara = null;
                    PritaraSensorHandle handle = new PritaraSensorHandle();
                    try
                    {
                        try
                        {
                            // An OutOfMemoryException from the constructor becomes an empty
                            // handle, which the null check below reports as err 8.
                            handle.reset(new IRSensorPritara());
                        }
                        catch (OutOfMemoryException)
                        {
                            handle.reset(null);
                        }
                        IRSensorPritara newObj = handle.get();
                        if (newObj == null)
                        {
                            err = 8;
                        }
                        else
                        {
                            newObj._sensorWidth = irSensorData.GetIRDataWidth();
                            newObj._sensorHeight = irSensorData.GetIRDataHeight();
                            newObj._radiometryInfo = radiometryInfo;
                            newObj._sensorData2 = irSensorData;
                            newObj._sensorData = irSensorData;
                            // Direct cast: a radiometryInfo that does not implement IIRImageInfoV1
                            // throws InvalidCastException here, and the finally block still
                            // disposes the new object.
                            newObj._imageInfo = (IIRImageInfoV1) radiometryInfo;
                            // Both loads run only after every field above is assigned; the cold
                            // and hot pixel indexes for the scan come from the radiometry info.
                            newObj.LoadFilteredMinMaxValues();
                            int scanErr = newObj.IdentifyMinAndMaxOfTheSensor_Short(0, radiometryInfo.GetColdpointPixelIndex(), radiometryInfo.GetHotpointPixelIndex());
                            err = scanErr;
                            if (scanErr == 0)
                            {
                                pritara = handle.release();
                            }
                        }
                    }
                    finally
                    {
                        handle.Dispose();
                    }
                    return pritara;
                }
                err = 13;
                return null;
            }
            err = 0x57;
            return null;
        }

        /// <summary>
        /// Exact float comparison against the three values recorded by
        /// ComputeTempConversionTableForSensorDataRange; a difference in any one of them, however
        /// small, asks for a recalculation.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        protected override bool IsTempConversionTableRecalcRequiredDueToEBTChange(float em, float transmissionCoeff, float bgTempC)
        {
            return ((this._tempConversionTableEmissivity != em) || (this._tempConversionTableBgTempC != bgTempC)) || (this._tempConversionTableTransmissionCoefficient != transmissionCoeff);
        }

        /// <summary>
        /// Records em, bgTempC and transmissionCoeff and returns 0, which makes the recalculation
        /// check above report false for the same three values next time; the table pointer and the
        /// sensor value range are left untouched.
        /// </summary>
        protected override unsafe int ComputeTempConversionTableForSensorDataRange(int lowSensorValue, int highSensorValue, void* conversionTable, float em, float transmissionCoeff, float bgTempC)
        {
            this._tempConversionTableEmissivity = em;
            this._tempConversionTableBgTempC = bgTempC;
            this._tempConversionTableTransmissionCoefficient = transmissionCoeff;
            return 0;
        }

        /// <summary>
        /// This type steers both pixel map paths: the unscaled copy reads the frame only for
        /// T_16UNSIGNED, and the scaled copy also handles T_32FLOAT.
        /// </summary>
        public override IR_SENSOR_DATA_TYPE GetIRSensorDataType()
        {
            return IR_SENSOR_DATA_TYPE.T_16UNSIGNED;
        }

        [return: MarshalAs(UnmanagedType.I1)]
        public override bool GetIRSensorDataRadiometric()
        {
            return false;
        }

        protected virtual int GetSensorValueInternal(IIRSensorData sensorData, int pixelIndex)
        {
            return this.ReadUnsignedSensorValue(0, sensorData, pixelIndex);
        }

        protected virtual float ComputeModifiedPValue(float powerValue, float em, float transmissionCoeff, float bgTempC)
        {
            return 0f;
        }

        /// <summary>
        /// Copies the areaOfInterest rectangle of one frame, row by row, into a new packed block of
        /// Width x Height entries, each widened to valueByteAlignment bytes (4 gives int, 8 gives
        /// long). An out-of-range area sets err to 0x57, and a failed allocation sets it to 8. An
        /// error from fetching the frame pointer also discards the block, and the result is null.
        /// </summary>
        protected unsafe MemoryBlock GetPixelDataMapUnscaled(IIRSensorData2 dataFrame, int frameIndex, int valueByteAlignment, Rectangle areaOfInterest, ref int err)
        {
            MemoryBlock result;
            IR_SENSOR_DATA_TYPE ir_sensor_data_type = this.GetIRSensorDataType();
            short* sourcePtr = null;
            int outIndex = 0;
            int left = areaOfInterest.Left;
            int top = areaOfInterest.Top;
            int height = areaOfInterest.Height;
            int width = areaOfInterest.Width;
            // The sums are widened to long so that a huge Left or Width cannot wrap past
            // int.MaxValue and slip through the bound check.
            if ((left < 0) || (top < 0) || (width < 0) || (height < 0) ||
                (((long) left + width) > this._sensorWidth) || (((long) top + height) > this._sensorHeight))
            {
                err = 0x57;
                GC.KeepAlive(this);
                return null;
            }
            MemoryBlockHandle blockHandle = new MemoryBlockHandle();
            try
            {
                // Byte size is Width x Height x valueByteAlignment; for example, a 100x50 area at
                // 8 bytes allocates 40000 bytes.
                blockHandle.reset(Selmetra.Thermography.LibSupport1.MemoryBlock.New((uint)((areaOfInterest.Width * areaOfInterest.Height) * valueByteAlignment)));
                if (blockHandle.get() == null)
                {
                    err = 8;
                }
                else
                {
                    if (ir_sensor_data_type == IR_SENSOR_DATA_TYPE.T_16UNSIGNED)
                    {
                        // The pointer addresses the full frame, _sensorWidth pixels per row,
                        // whatever area was requested.
                        sourcePtr = dataFrame.GetIRSensorDataPtrDirect(frameIndex, ref err);
                    }
                    if (4 == valueByteAlignment)
                    {
                        int* targetPtr = (int*) blockHandle.get().GetMemoryPtrDirect();
                        if (sourcePtr != null)
                        {
                            int row = 0;
                            if (0 < height)
                            {
                                do
                                {
                                    // Offset of the area's first pixel in this source row; for
                                    // example, with a 320-wide sensor, Top 5 and Left 10, the
                                    // first row starts at 320*5+10 = 1610.
                                    int rowStart = (this._sensorWidth * (row + top)) + left;
                                    if (0 < width)
                                    {
                                        short* pixelPtr = sourcePtr + rowStart;
                                        int remaining = width;
                                        do
                                        {
                                            // Source pixels are read as shorts and sign-extended
                                            // into the wider target; outIndex runs on across rows,
                                            // so the output has no padding between rows.
                                            targetPtr[outIndex] = pixelPtr[0];
                                            pixelPtr = pixelPtr + 1;
                                            outIndex = outIndex + 1;
                                            remaining = remaining - 1;
                                        }
                                        while (remaining > 0);
                                    }
                                    row = row + 1;
                                }
                                while (row < height);
                            }
                        }
                    }
                    else if (8 == valueByteAlignment)
                    {
                        long* targetPtr = (long*) blockHandle.get().GetMemoryPtrDirect();
                        if (sourcePtr != null)
                        {
                            int row = 0;
                            if (0 < height)
                            {
                                do
                                {
                                    int rowStart = (this._sensorWidth * (row + top)) + left;
                                    if (0 < width)
                                    {
                                        short* pixelPtr = sourcePtr + rowStart;
                                        int remaining = width;
                                        do
                                        {
                                            targetPtr[outIndex] = pixelPtr[0];
                                            pixelPtr = pixelPtr + 1;
                                            outIndex = outIndex + 1;
                                            remaining = remaining - 1;
                                        }
                                        while (remaining > 0);
                                    }
                                    row = row + 1;
                                }
                                while (row < height);
                            }
                        }
                    }
                }
                // A nonzero err from any step above, including the frame pointer fetch, frees the
                // block and yields null.
                if (0 == err)
                {
                    result = blockHandle.release();
                }
                else
                {
                    if (null != blockHandle.get())
                    {
                        blockHandle.reset(null);
                    }
                    result = null;
                }
            }
            finally
            {
                blockHandle.Dispose();
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Convenience overload that reads from this sensor's own _sensorData2.
        /// </summary>
        protected MemoryBlock GetPixelDataMapUnscaled(int frameIndex, int valueByteAlignment, Rectangle areaOfInterest, ref int err)
        {
            return this.GetPixelDataMapUnscaled(this._sensorData2, frameIndex, valueByteAlignment, areaOfInterest, ref err);
        }

        /// <summary>
        /// Nearest-neighbour rescale to outWidth x outHeight; -1 for an override keeps the built-in
        /// default for that side. Pixels are copied for T_32FLOAT and T_16UNSIGNED data; 16-bit
        /// values are widened as integers, as in the unscaled copy.
        /// </summary>
        protected unsafe MemoryBlock GetPixelDataMapScaled(IIRSensorData2 dataFrame, int frameIndex, int width_out_override, int height_out_override, int valueByteAlignment, ref int err)
        {
            MemoryBlock result;
            IR_SENSOR_DATA_TYPE ir_sensor_data_type = this.GetIRSensorDataType();
            int sensorWidth = this._sensorWidth;
            int sensorHeight = this._sensorHeight;
            // The defaults apply only when an override is exactly -1; any other value, including
            // 0, is used as the output size as given.
            int outWidth = 0xac;
            int outHeight = 0xe4;
            outWidth = (-1 != width_out_override) ? width_out_override : outWidth;
            outHeight = (-1 != height_out_override) ? height_out_override : outHeight;
            MemoryBlockHandle blockHandle = new MemoryBlockHandle();
            try
            {
                // The block holds outWidth x outHeight entries of valueByteAlignment bytes each.
                blockHandle.reset(Selmetra.Thermography.LibSupport1.MemoryBlock.New((uint)((outHeight * outWidth) * valueByteAlignment)));
                if (blockHandle.get() == null)
                {
                    err = 8;
                }
                else if (ir_sensor_data_type == IR_SENSOR_DATA_TYPE.T_16UNSIGNED)
                {
                    short* shortSource = dataFrame.GetIRSensorDataPtrDirect(frameIndex, ref err);
                    if (shortSource != null)
                    {
                        int* intTarget = null;
                        long* longTarget = null;
                        // Only one of the two target pointers is set, and the copy loop checks
                        // them in turn.
                        if (4 == valueByteAlignment)
                        {
                            intTarget = (int*) blockHandle.get().GetMemoryPtrDirect();
                        }
                        else if (8 == valueByteAlignment)
                        {
                            longTarget = (long*) blockHandle.get().GetMemoryPtrDirect();
                        }
                        int outIndex = 0;
                        for (int r = 0; r < outHeight; r++)
                        {
                            // Each output cell samples the source pixel under its centre: source
                            // row = sensorHeight*(2r+1)/(2*outHeight), and columns likewise. For
                            // example, a sensor height of 240 with outHeight 120 picks rows 1, 3,
                            // 5, and so on, while outHeight 480 picks rows 0, 0, 1, 1, and so on.
                            int sourceRow = (sensorHeight * ((r << 1) + 1)) / (outHeight << 1);
                            for (int c = 0; c < outWidth; c++)
                            {
                                int sourceColumn = (sensorWidth * ((c << 1) + 1)) / (outWidth << 1);
                                short value = shortSource[(this._sensorWidth * sourceRow) + sourceColumn];
                                if (intTarget != null)
                                {
                                    intTarget[outIndex] = value;
                                }
                                else if (longTarget != null)
                                {
                                    longTarget[outIndex] = value;
                                }
                                outIndex = outIndex + 1;
                            }
                        }
                    }
                }
                else if (ir_sensor_data_type == IR_SENSOR_DATA_TYPE.T_32FLOAT)
                {
                    float* sourcePtr = (float*) dataFrame.GetIRSensorDataPtrDirect(frameIndex, ref err);
                    if (sourcePtr != null)
                    {
                        float* floatTarget = null;
                        double* doubleTarget = null;
                        if (4 == valueByteAlignment)
                        {
                            floatTarget = (float*) blockHandle.get().GetMemoryPtrDirect();
                        }
                        else if (8 == valueByteAlignment)
                        {
                            doubleTarget = (double*) blockHandle.get().GetMemoryPtrDirect();
                        }
                        int outIndex = 0;
                        if (0 < outHeight)
                        {
                            // Same centre sampling as the 16-bit path, computed by addition:
                            // rowAccumulator starts at sensorHeight and grows by 2*sensorHeight
                            // per output row, so before each division by 2*outHeight it equals
                            // sensorHeight*(2r+1).
                            int rowStep = sensorHeight << 1;
                            int rowAccumulator = sensorHeight;
                            int rowsLeft = outHeight;
                            do
                            {
                                if (0 < outWidth)
                                {
                                    int columnDivisor = outWidth << 1;
                                    int sourceRow = rowAccumulator / (outHeight << 1);
                                    float* floatPtr = floatTarget + outIndex;
                                    // The column accumulator restarts at sensorWidth for every
                                    // output row, giving sensorWidth*(2c+1) before each division.
                                    int columnStep = sensorWidth << 1;
                                    int columnAccumulator = sensorWidth;
                                    int columnsLeft = outWidth;
                                    do
                                    {
                                        int sourceColumn = columnAccumulator / columnDivisor;
                                        float value = sourcePtr[(this._sensorWidth * sourceRow) + sourceColumn];
                                        if (valueByteAlignment == 4)
                                        {
                                            floatPtr[0] = value;
                                        }
                                        else if (valueByteAlignment == 8)
                                        {
                                            doubleTarget[outIndex] = value;
                                        }
                                        columnAccumulator = columnStep + columnAccumulator;
                                        outIndex = outIndex + 1;
                                        floatPtr = floatPtr + 1;
                                        columnsLeft = columnsLeft - 1;
                                    }
                                    while (columnsLeft > 0);
                                }
                                rowAccumulator = rowStep + rowAccumulator;
                                rowsLeft = rowsLeft - 1;
                            }
                            while (rowsLeft > 0);
                        }
                    }
                }
                // As in the unscaled copy, a nonzero err discards the block and returns null;
                // otherwise ownership passes to the caller.
                if (0 == err)
                {
                    result = blockHandle.release();
                }
                else
                {
                    if (null != blockHandle.get())
                    {
                        blockHandle.reset(null);
                    }
                    result = null;
                }
            }
            finally
            {
                blockHandle.Dispose();
            }
            GC.KeepAlive(this);
            return result;
        }

        protected MemoryBlock GetPixelDataMapScaled(int frameIndex, int width_out_override, int height_out_override, int valueByteAlignment, ref int err)
        {
            return this.GetPixelDataMapScaled(this._sensorData2, frameIndex, width_out_override, height_out_override, valueByteAlignment, ref err);
        }

        /// <summary>
        /// Reloads first when _scene_min sits at either sensor value bound, then returns the stored
        /// pair; the result is 1 whether or not a reload took place.
        /// </summary>
        public override int GetFilteredMinMaxValues(ref int minValue, ref int maxValue)
        {
            if ((this._scene_min == MIN_SENSOR_VALUE()) || (this._scene_min == MAX_SENSOR_VALUE()))
            {
                this.LoadFilteredMinMaxValues();
            }
            minValue = this._scene_min;
            maxValue = this._scene_max;
            return 1;
        }

        /// <summary>
        /// This class has no compass reading to give, so both compass getters return -1.0.
        /// </summary>
        public virtual double GetCompassBearing()
        {
            return -1.0;
        }

        public virtual double GetCompassPitch()
        {
            return -1.0;
        }

        /// <summary>
        /// On the disposing path _imageInfo is dropped first, and base.Dispose(true) runs in the
        /// finally block, so base cleanup still happens even though the try returns early. The
        /// finalizer path goes straight to base.Dispose(false).
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this._imageInfo = null;
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            base.Dispose(false);
        }
    }
}
