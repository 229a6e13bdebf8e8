/*
 * Checks the histogram model: pixel temperatures are counted into equal-width bins across the
 * display range, each bin reported by its centre, and the automatic x-axis range is widened
 * outward to whole degrees.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Selmetra.Thermography.IRAccess;
using Xunit;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;

namespace ZenmeRex.ModelEntities.Tests
{
    public class ThermalModelTests
    {
        [Fact]
        public void Histogram_counts_pixels_inside_the_display_range_into_equal_bins()
        {
            // Fixes the thread culture so number handling in the model does not depend on the
            // machine's settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            var range = new TemperatureRange(new Temperature(20), new Temperature(40));
            // 40 lies on the upper edge (no bin), 50 is outside the display range.
            var pixels = new[] { 20, 24.9, 25, 39.9, 40, 50 };

            // The 20–40 range split into 4 bins gives a width of 5 and centres 22.5, 27.5, 32.5
            // and 37.5; 20 and 24.9 fall in the first bin, 25 starts the second and 39.9 lands in
            // the last.
            var bins = new Histogram().RecalculateHistogramBins(4, range, TemperatureUnit.Celsius, range, pixels);

            Assert.Equal(new[] { 22.5, 27.5, 32.5, 37.5 }, bins.Select(b => b.Temperature));
            Assert.Equal(new[] { 2, 1, 0, 1 }, bins.Select(b => b.PixcelCount));
        }

        [Fact]
        public void Histogram_x_axis_widens_to_whole_degrees()
        {
            var imageRange = new TemperatureRange(new Temperature(21.3), new Temperature(38.7));

            // 21.3 is rounded down to 21 and 38.7 up to 39, so the axis still covers the whole
            // image range.
            var axis = new Histogram().CalculateAutoXAxisRange(TemperatureUnit.Celsius, imageRange);

            Assert.Equal(21, axis.Min.Celsius, 6);
            Assert.Equal(39, axis.Max.Celsius, 6);
        }
    }
}
