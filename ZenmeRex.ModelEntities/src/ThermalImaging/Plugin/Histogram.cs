/*
 * Builds the data for a temperature histogram chart. CalculateAutoXAxisRange widens an image's
 * temperature range to whole degrees. CalculateAutoBinCount picks a bin count from the chart width
 * and the palette span. RecalculateHistogramBins splits the x-axis range into equal bins, counts
 * the supplied temperature values that fall inside the display range, and returns one coordinate
 * per bin. The bins are kept in _bins between calls.
 */
namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    using Catel.Data;
    using Selmetra.Thermography.IRAccess;
    using Selmetra.Thermography.SmartView.Components;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IRAccess = Selmetra.Thermography.IRAccess;

    /// <summary>
    /// Represents the histogram model with logic for calculating histogram bins
    /// </summary>
    public class Histogram : ModelBase, IHistogram
    {
        /// <summary>
        /// max bin count for "auto X label range"
        /// </summary>
        private const int NUM_FIFTEEN = 15;

        /// <summary>
        /// minimum bin count for "auto X label range"
        /// </summary>
        private const int NUM_TEN = 10;

        /// <summary>
        /// Constant for device low span.
        /// </summary>
        private const int NUM_TWO = 2;

        /// <summary>
        /// Constant for minimum number of bin taken into consideration.
        /// </summary>
        private const int NUM_ONE = 1;

        /// <summary>
        /// @cons temperature span.
        /// </summary>
        private const double NUM_FIVE = 5.0;

        /// <summary>
        /// Constant used for one decimal place.
        /// </summary>
        private const string N1 = "N1";

        /// <summary>
        /// Array of histogram bins
        /// </summary>
        private HistogramBin[] _bins;

        /// <summary>
        /// Rounds the minimum down and the maximum up in the requested unit, so 21.3–37.8 becomes
        /// 21–38; a null image range gives a default-constructed range.
        /// </summary>
        public IRAccess.TemperatureRange CalculateAutoXAxisRange(
            IRAccess.TemperatureUnit unit,
            IRAccess.TemperatureRange imageRange)
        {
            IRAccess.TemperatureRange histogramXRange = new IRAccess.TemperatureRange();
            if (imageRange != null)
            {
                double min = Math.Floor(imageRange.Min.GetAs(unit));
                double max = Math.Ceiling(imageRange.Max.GetAs(unit));
                histogramXRange = new IRAccess.TemperatureRange(new IRAccess.Temperature(unit, min), new IRAccess.Temperature(unit, max));
            }
            return histogramXRange;
        }

        /// <summary>
        /// Calculates bin count for auto algorithm
        /// </summary>
        /// <param name="histogramInterface"></param>
        /// <param name="chartWidth"></param>
        /// <returns></returns>
        public Int32 CalculateAutoBinCount(
           Selmetra.Thermography.SmartView.Components.IHistogram histogramInterface,
           int chartWidth)
        {
            // Without a histogram or a palette, the count falls back to 10 bins.
            if (histogramInterface == null || histogramInterface.Palette == null)
            {
                return NUM_TEN;
            }

            int thresholdValue = NUM_FIFTEEN;

            if (chartWidth >= thresholdValue)
            {
                IRAccess.TemperatureRange displayRange = histogramInterface.Palette.Palette.Range;
                // Gives one bin per 15 pixels of width: 600 px gives 40 bins, or 20 when the
                // palette range spans under 5 °C. A width of 15–29 with a narrow span halves 1 to
                // 0.
                int binCount = chartWidth / thresholdValue;

                if (displayRange != null && displayRange.Span.Celsius < NUM_FIVE)
                {
                    // Display range is very small, use half as many bins
                    binCount /= NUM_TWO;
                }
                return binCount;
            }
            // Widths under 15 pixels get a single bin.
            return NUM_ONE;
        }

        /// <summary>
        /// Re-calculates histogram bins
        /// </summary>
        /// <param name="binCount">freqeuncy</param>
        /// <param name="xAxisRange">x Axis range</param>
        /// <param name="temperatureUnit">temp. units</param>
        /// <param name="displayRange">display range</param>
        /// <param name="pixelCount">pixel count </param>
        /// <returns>Histogram coordinates</returns>
        public List<HistogramCordinates> RecalculateHistogramBins(
            int binCount,
            IRAccess.TemperatureRange xAxisRange,
            IRAccess.TemperatureUnit temperatureUnit,
            IRAccess.TemperatureRange displayRange,
            double[] pixelCount)
        {
            var histogramBins = new List<HistogramCordinates>();
            // With zero bins or a null range, no new bins are built, and _bins keeps whatever the
            // previous call left there.
            if (binCount > 0 && xAxisRange != null && displayRange != null)
            {
                // Calculate histogram bins
                int numBins = binCount;
                _bins = new HistogramBin[numBins];

                IRAccess.TemperatureSpan binSpan = xAxisRange.Span / numBins;
                IRAccess.Temperature binMin = xAxisRange.Min;
                for (int index = 0; index < numBins; index++)
                {
                    // Each bin starts where the previous one ended, so the bins are contiguous and
                    // equal in width: a 20–40 range with 10 bins gives 20–22, 22–24 and so on.
                    IRAccess.Temperature binMax = binMin + binSpan;
                    this._bins[index] = new HistogramBin();
                    _bins[index].Count = 0;
                    _bins[index].Range = new IRAccess.TemperatureRange(binMin, binMax);
                    binMin = binMax;
                }

                // Calculate bin summing
                IRAccess.TemperatureUnit temperatureUnitForIndex = temperatureUnit;
                // Everything below is compared in the requested unit, so the values in pixelCount
                // must already be temperatures in that unit.
                double xMin = xAxisRange.Min.GetAs(temperatureUnitForIndex);
                double binWidth = binSpan.GetAs(temperatureUnitForIndex);
                double displayMin = displayRange.Min.GetAs(temperatureUnitForIndex);
                double displayMax = displayRange.Max.GetAs(temperatureUnitForIndex);
                // A zero-width range skips counting and leaves every bin at zero.
                if (binWidth > 0)
                {
                    foreach (var i in pixelCount)
                    {
                        // Values outside the display range are not counted, even if they lie
                        // within the x-axis range.
                        if (i >= displayMin && i <= displayMax)
                        {
                            // Finds the bin by the value's offset from the axis minimum: with xMin
                            // 20 and a width of 2, a value of 25.3 gives floor(2.65) = 2, the
                            // third bin. A value equal to the axis maximum gives numBins and is
                            // dropped by the bound check.
                            var index = (int)Math.Floor((i - xMin) / binWidth);
                            if (index >= 0 && index < numBins)
                            {
                                _bins[index].Count += 1;
                            }
                        }
                    }
                }
            }
            // Each bin yields its range Level in the requested unit, paired with its count; units
            // other than the three handled add no points.
            if (_bins != null && _bins.Any())
            {
                // Append histogram bins based on Temperature unit
                switch (temperatureUnit)
                {
                    case IRAccess.TemperatureUnit.Celsius:
                        foreach (HistogramBin bin in _bins)
                        {
                            // Formatting with N1 and converting back rounds the x value to one
                            // decimal, so 21.04 becomes 21.0.
                            histogramBins.Add(new HistogramCordinates(Convert.ToDouble(bin.Range.Level.Celsius.ToString(N1)), bin.Count));
                        }

                        break;
                    case IRAccess.TemperatureUnit.Fahrenheit:
                        foreach (HistogramBin bin in _bins)
                        {
                            histogramBins.Add(new HistogramCordinates(Convert.ToDouble(bin.Range.Level.Fahrenheit.ToString(N1)), bin.Count));
                        }

                        break;
                    case IRAccess.TemperatureUnit.Kelvin:
                        foreach (HistogramBin bin in _bins)
                        {
                            histogramBins.Add(new HistogramCordinates(Convert.ToDouble(bin.Range.Level.Kelvin.ToString(N1)), bin.Count));
                        }

                        break;
                }
            }

            return histogramBins;
        }
    }

    /// <summary>
    /// One histogram bin: its temperature range and the number of values counted into it.
    /// </summary>
    public class HistogramBin
    {
        public HistogramBin()
        { }

        public IRAccess.TemperatureRange Range
        {
            get;
            set;
        }

        public int Count
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Represents the Histogram error bin coordinates
    /// </summary>
    public class HistogramCordinates
    {
        /// <summary>
        /// One chart point: the x temperature value and the count of values in that bin.
        /// </summary>
        public HistogramCordinates(double temperature, int pixcelCount)
        {
            this.Temperature = temperature;
            this.PixcelCount = pixcelCount;
        }

        public double Temperature
        {
            get;
            set;
        }

        public int PixcelCount
        {
            get;
            set;
        }
    }
}
