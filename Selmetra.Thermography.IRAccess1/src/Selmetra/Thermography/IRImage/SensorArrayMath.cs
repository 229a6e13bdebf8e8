/*
 * Finds, within a rectangle of a sensor array, the indices of the smallest and largest values, or
 * the mean and standard deviation of its values. Each typed pointer entry point wraps its element
 * read in a delegate and hands it to one generic scan, which checks the rectangle against the
 * array size before reading anything. The protected IRSensorPData helpers forward to the min/max
 * scans and return the same codes.
 */
using System;
using System.Drawing;

namespace Selmetra.Thermography.IRImage
{
    /// <summary>
    /// Scans over a rectangle of a row-major sensor array. Indices are sensor-wide (row * width +
    /// column); the first of equal values wins. Returns 87 for an area outside the array.
    /// </summary>
    internal static unsafe class SensorArrayMath
    {
        private const int ErrInvalidParameter = 87;

        /// <summary>
        /// Rectangle.Right and Bottom are exclusive (Left + Width, Top + Height), so the area must
        /// lie wholly inside the array. A zero or negative size fails too, which keeps the element
        /// count above zero and the starting index inside the area.
        /// </summary>
        private static bool IsValidArea(int width, int height, Rectangle area)
        {
            return area.Left >= 0 && area.Top >= 0 && area.Width > 0 && area.Height > 0 && area.Right <= width && area.Bottom <= height;
        }

        private static int FindMinMax<T>(Func<int, T> valueAt, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx) where T : IComparable<T>
        {
            if (!IsValidArea(width, height, area))
            {
                return ErrInvalidParameter;
            }
            // Both indices start at the area's top-left element. Example: width 4 and an area at
            // column 1, row 2 give 2 * 4 + 1 = 9.
            int minIdx = area.Top * width + area.Left;
            int maxIdx = minIdx;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    int idx = y * width + x;
                    T value = valueAt(idx);
                    // The current extremes are read again through the pointer for every comparison
                    // rather than cached. For floats, CompareTo orders NaN below every number, so
                    // a NaN in the area becomes the minimum.
                    if (value.CompareTo(valueAt(minIdx)) < 0)
                    {
                        minIdx = idx;
                    }
                    if (value.CompareTo(valueAt(maxIdx)) > 0)
                    {
                        maxIdx = idx;
                    }
                }
            }
            // The outputs are written only on success; with 87 the caller's ref values are left as
            // they were.
            minValueIdx = minIdx;
            maxValueIdx = maxIdx;
            return 0;
        }

        public static int FindMinMaxShort(short* values, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx)
        {
            // The lambda captures the raw pointer, so the buffer must hold at least width * height
            // elements and stay valid for the whole call.
            return FindMinMax(i => values[i], width, height, area, ref minValueIdx, ref maxValueIdx);
        }

        public static int FindMinMaxUShort(ushort* values, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx)
        {
            return FindMinMax(i => values[i], width, height, area, ref minValueIdx, ref maxValueIdx);
        }

        public static int FindMinMaxInt(int* values, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx)
        {
            return FindMinMax(i => values[i], width, height, area, ref minValueIdx, ref maxValueIdx);
        }

        public static int FindMinMaxFloat(float* values, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx)
        {
            return FindMinMax(i => values[i], width, height, area, ref minValueIdx, ref maxValueIdx);
        }

        private static int ComputeAverageAndStdDev(Func<int, double> valueAt, int width, int height, Rectangle area, ref double average, ref double stdDev)
        {
            if (!IsValidArea(width, height, area))
            {
                return ErrInvalidParameter;
            }
            double sum = 0.0;
            double sumOfSquares = 0.0;
            // This count cannot be zero here, because IsValidArea rejected empty areas.
            int count = area.Width * area.Height;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    double value = valueAt(y * width + x);
                    sum += value;
                    sumOfSquares += value * value;
                }
            }
            average = sum / count;
            // This is the population variance, mean of squares minus square of mean. Rounding can
            // push it just below zero, and the clamp keeps Sqrt from returning NaN. Example: the
            // values 1 and 3 give mean 2, mean square 5, variance 1 and stdDev 1.
            stdDev = Math.Sqrt(Math.Max(0.0, sumOfSquares / count - average * average));
            return 0;
        }

        public static int ComputeAverageAndStdDevFloat(float* values, int width, int height, Rectangle area, ref double average, ref double stdDev)
        {
            return ComputeAverageAndStdDev(i => values[i], width, height, area, ref average, ref stdDev);
        }

        public static int ComputeAverageAndStdDevDouble(double* values, int width, int height, Rectangle area, ref double average, ref double stdDev)
        {
            return ComputeAverageAndStdDev(i => values[i], width, height, area, ref average, ref stdDev);
        }
    }

    internal abstract partial class IRSensorPData
    {
        /// <summary>
        /// This is the same scan as SensorArrayMath, with the same return codes.
        /// </summary>
        protected static unsafe int FindMinAndMaxSensorValues_SHORT(short* values, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx)
        {
            return SensorArrayMath.FindMinMaxShort(values, width, height, area, ref minValueIdx, ref maxValueIdx);
        }

        protected static unsafe int FindMinAndMaxSensorValues_USHORT(ushort* values, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx)
        {
            return SensorArrayMath.FindMinMaxUShort(values, width, height, area, ref minValueIdx, ref maxValueIdx);
        }

        protected static unsafe int FindMinAndMaxSensorValues_I32(int* values, int width, int height, Rectangle area, ref int minValueIdx, ref int maxValueIdx)
        {
            return SensorArrayMath.FindMinMaxInt(values, width, height, area, ref minValueIdx, ref maxValueIdx);
        }
    }
}
