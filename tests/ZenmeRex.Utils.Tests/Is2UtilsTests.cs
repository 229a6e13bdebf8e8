/*
 * Exercises the thermal image helpers: rendering an image that has a child marker into a bitmap,
 * and converting temperatures between units. The rendering test shows that output is scaled to fit
 * within 320x240 while keeping the aspect ratio. It also shows that a marker's own unit is
 * unchanged after a render requested in another unit.
 */
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Xunit;
using ZenmeRex.Utils;

namespace ZenmeRex.Utils.Tests
{
    public class Is2UtilsTests
    {
        [Fact]
        public void Thumbnail_fits_320x240_and_markers_keep_their_unit()
        {
            var marker = new MarkerPoint { TemperatureUnit = TemperatureUnit.Celsius };
            var image = new IsiImage { DrawnSize = new Size(640, 480), MainImage = new Bitmap(640, 480) };
            image.ChildImages.Add(marker);

            // The render asks for Fahrenheit while the marker holds Celsius; the later assertion
            // checks that the marker ends up back in, or never leaves, Celsius.
            using (var bitmap = Is2Utils.GetIs2Bitmap(image, false, TEMP_UNIT.TEMP_UNIT_FAHRENHEIT, true))
            {
                // A 640x480 image scaled by 0.5 gives exactly 320x240.
                Assert.Equal(new Size(320, 240), bitmap.Size);
            }
            Assert.Equal(TemperatureUnit.Celsius, marker.TemperatureUnit);

            image.DrawnSize = new Size(300, 400);
            using (var bitmap = Is2Utils.GetIs2Bitmap(image, false, TEMP_UNIT.TEMP_UNIT_CELSIUS))
            {
                // A portrait 300x400 image is bound by height: 240/400 = 0.6, so the width becomes
                // 300 x 0.6 = 180.
                Assert.Equal(new Size(180, 240), bitmap.Size);
            }
        }

        [Fact]
        public void Converts_temperatures_between_units()
        {
            // Arguments are target unit, source unit, then value, so 100 °C gives 212 °F; the
            // comparison uses nine decimal places.
            Assert.Equal(212, Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Fahrenheit, TemperatureUnit.Celsius, 100), 9);
            Assert.Equal(373.15, Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Kelvin, TemperatureUnit.Celsius, 100), 9);
            Assert.Equal(100, Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, TemperatureUnit.Fahrenheit, 212), 9);
            Assert.Equal(212, Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Fahrenheit, TemperatureUnit.Kelvin, 373.15), 9);
            // An unknown source unit yields 0 instead of an exception.
            Assert.Equal(0, Is2Utils.ConvertTemperatureUnits(TemperatureUnit.Celsius, TemperatureUnit.UnknownTempUnit, 5));
            Assert.Equal(TemperatureUnit.Kelvin, Is2Utils.GetTemperatureUnit(TEMP_UNIT.TEMP_UNIT_KELVIN));
        }
    }
}
