using System;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>The Romulus model numbers the image objects name (their names come from the model number minus 130).</summary>
    internal enum IR_CAMERA_MODEL_ID : uint
    {
        TI32 = 130,
        TIR32 = 131,
        TI32_MULTIBAND_PX = 132,
        TIR32_MULTIBAND_PX = 133
    }

    /// <summary>The Nemesis model numbers; the emulated models go by the names of the real ones.</summary>
    internal enum TiR_MODEL_ID
    {
        TiR_MODEL_ID_TiS = (int)IR_CAMERA_MODEL_ID.TI32,
        TiR_MODEL_ID_TiR = (int)IR_CAMERA_MODEL_ID.TIR32,
        TiR_MODEL_ID_TiS_EMU = (int)IR_CAMERA_MODEL_ID.TI32_MULTIBAND_PX,
        TiR_MODEL_ID_TiR_EMU = (int)IR_CAMERA_MODEL_ID.TIR32_MULTIBAND_PX
    }

    /// <summary>Which part of an image a reading covers; the centre point is read for the rectangle region only.</summary>
    internal enum nEMISSIVITY_REGION
    {
        BI_RECT_REGION_ONLY = 0
    }

    internal static class IBlendingLevelControlHelpers
    {
        /// <summary>A blending level is a byte: 0 to 255.</summary>
        public static bool IsValidBlendingLevelValue(int blendingLevel)
        {
            return blendingLevel >= byte.MinValue && blendingLevel <= byte.MaxValue;
        }
    }

    internal static class TempConversionModule
    {
        /// <summary>
        /// Moves an autoscale range into the calibrated and displayable limits, keeping its span;
        /// a range wider than the limits becomes the limits. Returns 0, or 87 when the limits are
        /// not at least minLimitsSpan apart.
        /// </summary>
        public static int AdjustColdHotPointsInAutoScaleMode(float minSpan, float minLimitsSpan, float lowerLimitC, float upperLimitC, ref float rangeMin, ref float rangeMax)
        {
            if (!(upperLimitC - lowerLimitC >= minLimitsSpan))
            {
                return 87;
            }
            float span = rangeMax - rangeMin;
            if (span >= upperLimitC - lowerLimitC)
            {
                rangeMin = lowerLimitC;
                rangeMax = upperLimitC;
            }
            else if (rangeMin < lowerLimitC)
            {
                rangeMin = lowerLimitC;
                rangeMax = lowerLimitC + span;
            }
            else if (rangeMax > upperLimitC)
            {
                rangeMax = upperLimitC;
                rangeMin = upperLimitC - span;
            }
            return 0;
        }
    }

    /// <summary>The calibration date of the camera information: its encoding is that of the camera information segments.</summary>
    internal static class TimeCodingModule
    {
        public static bool DecodeCalibrationVersion(long encodedDate, ref ushort year, ref byte month, ref byte day, ref uint time)
        {
            return GladiatorCameraInfoDataSegment.DecodeDate(encodedDate, ref year, ref month, ref day, ref time);
        }

        public static long CalDate2Windows(ushort year, byte month, byte day, uint time)
        {
            return GladiatorCameraInfoDataSegment.DateTimeToWinFileTime(year, month, day, time);
        }
    }

    internal static class MODULE_LOCAL
    {
        public static bool ParseCalibrationDate64(long encodedDate, ref ushort year, ref byte month, ref byte day, ref uint time)
        {
            return TimeCodingModule.DecodeCalibrationVersion(encodedDate, ref year, ref month, ref day, ref time);
        }

        public static long ToWindowsDateInteger(ushort year, byte month, byte day, uint time)
        {
            return TimeCodingModule.CalDate2Windows(year, month, day, time);
        }

        public static int CheckRange(float minSpan, float minLimitsSpan, float lowerLimitC, float upperLimitC, ref float rangeMin, ref float rangeMax)
        {
            return TempConversionModule.AdjustColdHotPointsInAutoScaleMode(minSpan, minLimitsSpan, lowerLimitC, upperLimitC, ref rangeMin, ref rangeMax);
        }
    }
}
