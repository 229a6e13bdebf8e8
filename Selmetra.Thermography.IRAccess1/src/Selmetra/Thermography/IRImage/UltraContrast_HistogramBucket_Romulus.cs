/*
 * Holds one bin of the Romulus ultra-contrast histogram. It keeps the bin's value bounds, the
 * count and actual range of values placed in it, a running log-count filled in by the histogram, a
 * colour index range and a flag. Init must run before use, because the ranges start from sentinel
 * values.
 */
namespace Selmetra.Thermography.IRImage
{
    /// <title>
    ///     Internal value stucture <c>UltraContrast_HistogramBucket_Romulus</c>
    /// </title>
    internal struct UltraContrast_HistogramBucket_Romulus
    {
        public uint count;
        public uint cumulativeProcessedCount;
        public double lowestValue_Actual;
        public double highestValue_Actual;
        public double lowestValue_Bin;
        public double highestValue_Bin;
        public uint lowestColorIndex;
        public uint highestColorIndex;
        public bool hasTransparentColors;

        public void Init()
        {
            // The lowest values start at 10000 and the highest at -10000, so the first Update
            // replaces both; the histogram then overwrites the bin bounds.
            count = 0;
            cumulativeProcessedCount = 0;
            lowestValue_Actual = 10000.0F;
            highestValue_Actual = -10000.0F;
            lowestValue_Bin = 10000.0F;
            highestValue_Bin = -(double)10000.0F;
            lowestColorIndex = 0;
            highestColorIndex = 0;
            hasTransparentColors = false;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetHasSpecialColorFlag()
        {
            return hasTransparentColors;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool SetHasSpecialColorFlag([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
        {
            hasTransparentColors = value;
            // Returns the value just stored.
            return value;
        }

        public void Update(double value)
        {
            // Counts the value and widens the observed range. After 21.3 and 20.8, a freshly
            // initialised bucket holds count 2, lowest 20.8 and highest 21.3.
            count++;
            lowestValue_Actual = System.Math.Min(lowestValue_Actual, value);
            highestValue_Actual = System.Math.Max(highestValue_Actual, value);
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Contains(double powerValue, double rangeLow, double rangeHigh)
        {
            // Inclusive range test on the arguments alone; none of the bucket's fields are used.
            if ((powerValue >= rangeLow) && (powerValue <= rangeHigh))
            {
                return true;
            }

            return false;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool BinRangeContainedIn(double minValue, double maxValue)
        {
            // True when either bin bound falls inside the inclusive range. A bin of [20, 25]
            // checked against [21, 22] returns false, because neither bound lies inside even
            // though the bin covers the range.
            if ((lowestValue_Bin >= minValue) && (lowestValue_Bin <= maxValue))
            {
                return true;
            }

            if ((highestValue_Bin >= minValue) && (highestValue_Bin <= maxValue))
            {
                return true;
            }

            return false;
        }
    }
}
