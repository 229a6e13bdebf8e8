/*
 * Turns one frame of radiometric sensor data into a buffer of display colors. Init stores the
 * color mapper and the sensor, and caches the sensor rectangle. GenerateIRColorArray asks the
 * sensor for a temperature map of the requested area. The mapper then overwrites those
 * temperatures in place with ARGB colors or color indexes, so the returned block is the
 * temperature map's own memory. A private helper resamples a float map to another size by
 * nearest-neighbor lookup and writes floats or doubles.
 */
using System.Runtime.InteropServices;
using IRAccess = Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport1;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using SmartHandles;

namespace Selmetra.Thermography.IRAccess1
{
    internal partial struct IRBitmapGenerator
    {
        // Generates color array representing temperatures of image pixels generated from radiometric data
        public MemoryBlock GenerateIRColorArray(int frameIndex, [MarshalAs(UnmanagedType.U1)] bool getPIPScaledData,
            ref System.Drawing.Rectangle requiredSensorArea, float emissivity, float bgTempC,
            float transmissionCorrectionCoeff, int useUltraContrastMode,
            int useIsotherms, int useColorAlarms, int alphaChannelValue,
            int requiredBmpWidth, int requiredBmpHeight, ref int err)
        {
            // err starts at 0. It becomes 5023 only when the generator has no mapper or no sensor;
            // otherwise it holds whatever GetTempMap and then the mapper report.
            err = 0;
            if (_tcMapper != null && _irSensor != null)
            {
                MemoryBlock rVal;
                // The requested area is adjusted by GeometryHelpers before use, and GetTempMap may
                // adjust it again through ref. The caller's rectangle is updated only when a map
                // comes back.
                System.Drawing.Rectangle realSensorRequestedArea = 
                    GeometryHelpers.MakeSureRectHasNonNullArea(requiredSensorArea);
                using (MemoryBlockHandle tempMap = new MemoryBlockHandle())
                {
                    // These stay NaN when the emissivity, background temperature or transmission
                    // coefficient fails validation, and in that case the NaNs are what reach the
                    // mapper.
                    float bgTemp = float.NaN;
                    float tCorCoeff = float.NaN;
                    float em = float.NaN;
                    double tempMapExtremeTemp = 0;
                    int tempMapExtremeIdx = 0;
                    int bitmapWidth = realSensorRequestedArea.Width;
                    int bitmapHeight = realSensorRequestedArea.Height;
                    System.Drawing.Rectangle reqSensArea =
                        new System.Drawing.Rectangle(0, 0, bitmapWidth, bitmapHeight);

                    IRAccess.TemperatureUnit nativeUnits = _irSensor.GetNativeTemperatureUnits();
                    // The sensor applies the three caller parameters only if all of them are
                    // valid. If any one fails, the general overload computes the map without them.
                    if (TempHelpers.IsValidEmissivity(emissivity) && 
                        TempHelpers.IsValidTempC(bgTempC) &&
                        TempHelpers.IsValidTransmissionCorrectionCoefficient(transmissionCorrectionCoeff))
                    {
                        bgTemp = bgTempC;
                        tCorCoeff = transmissionCorrectionCoeff;
                        em = emissivity;
                        tempMap.reset(_irSensor.GetTempMap(frameIndex, false, getPIPScaledData, emissivity, transmissionCorrectionCoeff, 
                            bgTempC, nativeUnits, ref realSensorRequestedArea, ref err,
                            ref tempMapExtremeTemp, ref tempMapExtremeTemp, ref tempMapExtremeIdx, ref tempMapExtremeIdx));  // specific calc
                    }
                    else
                    {
                        tempMap.reset(_irSensor.GetTempMap(frameIndex, false, getPIPScaledData, 
                            nativeUnits, ref realSensorRequestedArea, ref err,
                            ref tempMapExtremeTemp, ref tempMapExtremeTemp, ref tempMapExtremeIdx, ref tempMapExtremeIdx)); // general calc
                    }

                    // When GetTempMap returns null, conversion is skipped and null is returned,
                    // with err left as the sensor set it.
                    if (tempMap.get() != null) // got temp map from IR sensor
                    {
                        requiredSensorArea = realSensorRequestedArea;
                        // The uint cast turns negative values into large ones, so anything outside
                        // 0..255 becomes 255: 128 stays 128, while -1 and 300 both give 255.
                        int alphaChannel = (uint)alphaChannelValue <= 255 ? (byte)alphaChannelValue : (byte)255;
                        // Each temperature is a 4-byte float, so a 320 x 240 map of 307200 bytes
                        // shifts down to 76800 values.
                        ulong tempMapLenFloats = tempMap.op_MemberSelection().GetNumAllocatedBytes() >> 2; // bytes into floats
                        unsafe
                        {
                            // The mapper writes its results over the temperature buffer itself, so
                            // no second block is allocated. Its return code replaces the sensor's
                            // error code.
                            err = _tcMapper.InplaceConvertTempsIntoARGBColorsOrColorIndexes(
                                frameIndex, getPIPScaledData, false, true, true,
                                (float*)tempMap.op_MemberSelection().GetMemoryPtrDirect(), (int)tempMapLenFloats,
                                nativeUnits, em,
                                bgTemp, tCorCoeff, useUltraContrastMode,
                                useIsotherms, useColorAlarms, (byte)alphaChannel);
                        }
                    }

                    // release() takes the block out of the handle before the using statement
                    // disposes the handle, and the block is returned to the caller.
                    rVal = tempMap.release();
                    return rVal;
                }
            }

            err = 5023;
            return null;
        }

        // Static methods

        public static IRBitmapGenerator Init(TCMapper tcMapper, IRSensor irSensor)
        {
            // A null sensor leaves _sensorRect as the default empty rectangle. Null arguments are
            // accepted here and are detected only later, by GenerateIRColorArray.
            IRBitmapGenerator rVal = new IRBitmapGenerator();
            rVal._tcMapper = tcMapper;
            rVal._irSensor = irSensor;
            if (irSensor != null)
            {
                System.Drawing.Rectangle sensorRect = irSensor.GetSensorRect();
                rVal._sensorRect = sensorRect;
            }
            return rVal;
        }

        // Getters

        public System.Drawing.Rectangle GetIRSensorRect()
        {
            // Returns the rectangle cached by Init rather than reading it from the sensor again.
            return _sensorRect;
        }

        // Private

        private System.Drawing.Rectangle _sensorRect;
        private TCMapper _tcMapper;
        private IRSensor _irSensor;

        // Resamples a temperature map (nearest neighbor) to the requested output size;
        // -1 for an output dimension keeps the input dimension
        private static MemoryBlock GetDataMapScaled_NearestNeighbor(MemoryBlock originalData,
            [MarshalAs(UnmanagedType.U1)] bool tempInDoubles, int width_in, int height_in,
            int width_out_override, int height_out_override)
        {
            // Output values are 8-byte doubles or 4-byte floats, but the source is always read as
            // floats.
            int valueByteAlignment = tempInDoubles ? 8 : 4;
            int width = (-1 == width_out_override) ? width_in : width_out_override;
            int height = (-1 == height_out_override) ? height_in : height_out_override;
            using (MemoryBlockHandle tempRval = new MemoryBlockHandle())
            {
                // The size is bytes per value times the output dimensions, for example 4 x 400 x
                // 300 = 480000 bytes.
                tempRval.reset(MemoryBlock.New((uint)(valueByteAlignment * width * height)));
                if (tempRval.get() == null)
                {
                    return null;
                }

                unsafe
                {
                    float* src = (float*)originalData.GetMemoryPtrDirect();
                    if (src != null)
                    {
                        float* dFloats = null;
                        double* dDoubles = null;
                        if (tempInDoubles)
                        {
                            dDoubles = (double*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                        }
                        else
                        {
                            dFloats = (float*)tempRval.op_MemberSelection().GetMemoryPtrDirect();
                        }

                        int pValueIdx = 0;
                        for (int currRow = 0; currRow < height; ++currRow)
                        {
                            // Maps the center of output row currRow back to a source row, then
                            // multiplies by width_in to get that row's start offset. Evaluation
                            // runs left to right, so the division truncates before the multiply.
                            // With height_in 240 and height 300, row 150 gives 240*301/600 = 120,
                            // so the offset is 120*width_in.
                            int rowOffset = height_in * (2 * currRow + 1) / (height * 2) * width_in;
                            for (int j = 0; j < width; ++j)
                            {
                                // Columns use the same center mapping. With width_in 320 and width
                                // 400, output columns 0..3 read source columns 0, 1, 2, 2, so some
                                // source columns repeat when enlarging.
                                int srcCol = width_in * (2 * j + 1) / (width * 2);
                                float value = src[rowOffset + srcCol];
                                if (tempInDoubles)
                                {
                                    dDoubles[pValueIdx] = value;
                                }
                                else
                                {
                                    dFloats[pValueIdx] = value;
                                }
                                ++pValueIdx;
                            }
                        }
                    }
                }

                return tempRval.release();
            }
        }

    }
}
