/*
 * Checks the image wrapper singleton, which holds one loaded thermal image and hands out part
 * wrappers for markers, histogram, fusion and image info. Each test loads a fresh image through
 * Load, which disposes the previous state first; part wrappers keep the image they were created on
 * until that dispose. Readings are taken as Celsius and converted to the requested unit when
 * reported, and formatted ones are compared by prefix. Loading from a file path goes through
 * ImageLoader.Cache, and measurement properties and info details are read from the loaded image
 * and its markers.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using Xunit;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper;

namespace ZenmeRex.OpenAccessWrapper.Tests
{
    /// <summary>One class: the image wrapper is a process-wide singleton.</summary>
    public class IsiImageWrapperTests
    {
        /// <summary>
        /// Temperatures here are taken as Celsius, as the Fahrenheit checks show (50 becomes 122).
        /// </summary>
        private static TemperatureRange Range(double min, double max) => new TemperatureRange(new Temperature(min), new Temperature(max));

        /// <summary>
        /// Builds a radiometric marker with full readings; the fixed standard deviation 1.234 is
        /// expected back as "1.23" and the emissivity as "0.95".
        /// </summary>
        private static T Marker<T>(string name, double min, double max, double avg) where T : MarkerRadiometric, new()
        {
            return new T { Name = name, TempRange = Range(min, max), AverageTemp = new Temperature(avg), BackgroundTemp = new Temperature(20), Stdev = 1.234, Emissivity = 0.95 };
        }

        /// <summary>
        /// The invariant culture makes formatted readings use "." as the decimal point. Dispose
        /// runs before the new image is set, so part wrappers created earlier do not keep pointing
        /// at an old image.
        /// </summary>
        private static OANemesisImage Load(OANemesisImage image)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            IsiImageWrapper.IsiImageWrapper.Instance.Dispose();
            IsiImageWrapper.IsiImageWrapper.Instance.IsiImage = image;
            return image;
        }

        [Fact]
        public void Marker_rows_give_readings_in_the_unit_and_delta_t_against_the_reference()
        {
            var image = Load(new OANemesisImage());
            var box = Marker<MarkerShape>("Box1", 30, 60, 40);
            image.Markers.Add(Marker<MarkerHot>("Hot", 20, 80, 50));
            image.Markers.Add(Marker<MarkerCenterPoint>("Center", 42.3, 42.3, 42.3));
            image.Markers.Add(new MarkerCold { Name = "Cold", Visible = false });
            image.Markers.Add(box);
            image.DeltaTRefMarker = box;

            var rows = IsiImageWrapper.IsiImageWrapper.Instance.MarkersWrapper.GetMarkerDetails(TEMP_UNIT.TEMP_UNIT_CELSIUS, null);

            // The invisible Cold marker gets no row, and the remaining rows keep the order the
            // markers were added in.
            Assert.Equal(new[] { "Hot", "Center", "Box1" }, rows.Select(r => r.Name));
            Assert.StartsWith("20.0", rows[0].Minimum);
            Assert.StartsWith("80.0", rows[0].Maximum);
            Assert.StartsWith("50.0", rows[0].Average);
            Assert.Equal("0.95", rows[0].Emissivity);
            Assert.Equal("1.23", rows[0].StDevation);
            Assert.Null(rows[0].DeltaT);
            // Box1 is the delta-T reference with average 40, so Center gives 42.3 − 40 = 2.3; the
            // reference row itself shows "Ref" and the Hot row has no delta.
            Assert.StartsWith("2.3", rows[1].DeltaT);
            Assert.Equal("Ref", rows[2].DeltaT);

            var fahrenheit = IsiImageWrapper.IsiImageWrapper.Instance.MarkersWrapper.GetMarkerDetails(TEMP_UNIT.TEMP_UNIT_FAHRENHEIT, null);
            Assert.StartsWith("122.0", fahrenheit[0].Average);
            // 50 °C gives 122 °F, while the 2.3 difference is only scaled by 1.8 to about 4.1,
            // with no 32° offset.
            Assert.StartsWith("4.1", fahrenheit[1].DeltaT);
        }

        [Fact]
        public void A_marker_without_readings_keeps_only_its_name()
        {
            var image = Load(new OANemesisImage());
            image.Markers.Add(new MarkerHot { Name = "Hot" });
            // A marker with no range or average still gets a row, carrying its name and null
            // readings.
            var row = IsiImageWrapper.IsiImageWrapper.Instance.MarkersWrapper.GetMarkerDetails(TEMP_UNIT.TEMP_UNIT_CELSIUS, null).Single();
            Assert.Equal("Hot", row.Name);
            Assert.Null(row.Average);
        }

        [Fact]
        public void Histogram_settings_write_through_and_values_come_in_the_unit()
        {
            var image = Load(new OANemesisImage());
            image.FrameTemperatures.Add(new[] { 0.0, 100.0 });
            var histogram = IsiImageWrapper.IsiImageWrapper.Instance.HistogramWrapper;
            histogram.BinCount = 64;
            histogram.XAxisRange = Range(10, 30);
            // BinCount and XAxisRange are written straight onto the image, the range as the same
            // object.
            Assert.Equal(64, image.BinCount);
            Assert.Same(histogram.XAxisRange, image.XAxisRange);
            // Frame 0 holds 0 and 100, which come back as 32 and 212 in Fahrenheit.
            Assert.Equal(new[] { 32.0, 212.0 }, histogram.GetValues(0, TemperatureUnit.Fahrenheit));
        }

        [Fact]
        public void Part_wrappers_stay_on_their_image_until_dispose()
        {
            Load(new OANemesisImage { SupportsFusion = true });
            Assert.True(IsiImageWrapper.IsiImageWrapper.Instance.FusionWrapper.SupportsFusion);
            // Replacing the image directly does not rebind the fusion wrapper; it still answers
            // for the first image until Load disposes the singleton.
            IsiImageWrapper.IsiImageWrapper.Instance.IsiImage = new OANemesisImage();
            Assert.True(IsiImageWrapper.IsiImageWrapper.Instance.FusionWrapper.SupportsFusion);
            Load(new OANemesisImage());
            Assert.False(IsiImageWrapper.IsiImageWrapper.Instance.FusionWrapper.SupportsFusion);
        }

        [Fact]
        public void Loading_a_second_image_gives_its_own_camera_model()
        {
            Load(new OANemesisImage());
            // Temporary files supply paths that exist on disk, while the images themselves come
            // from ImageLoader.Cache keyed by those paths.
            string first = System.IO.Path.GetTempFileName(), second = System.IO.Path.GetTempFileName();
            ImageLoader.Cache[first] = new OANemesisImage { Model = "TiX" };
            ImageLoader.Cache[second] = new OANemesisImage { Model = "Ti480" };

            IsiImageWrapper.IsiImageWrapper.Instance.LoadImage(first);
            IsiImageWrapper.IsiImageWrapper.Instance.LoadImage(second);

            // The second load replaces the asset info rather than keeping the model of the first.
            Assert.Equal("Ti480", IsiImageWrapper.IsiImageWrapper.Instance.AssetInfo.ModelName);
        }

        [Fact]
        public void Measurement_properties_read_point_markers_and_default_the_severity()
        {
            var image = Load(new OANemesisImage { ImageTime = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc) });
            image.Markers.Add(Marker<MarkerHot>("Hot", 70, 71, 70));
            image.Markers.Add(Marker<MarkerCold>("Cold", 5, 6, 5));
            image.Markers.Add(Marker<MarkerCenterPoint>("Center", 30, 31, 30));

            var properties = IsiImageWrapper.IsiImageWrapper.Instance.GetMeasurementProperties("image.is2");

            // Hot, cold and centre points come from the markers of those types; severity falls
            // back to "None" and the capture date is the image time.
            Assert.Equal(70.0, properties.HotPoint);
            Assert.Equal(5.0, properties.ColdPoint);
            Assert.Equal(30.0, properties.CenterPoint);
            Assert.Equal("None", properties.Severity);
            Assert.Equal(image.ImageTime, properties.CaptureDate);
            // A null path gives no properties at all.
            Assert.Null(IsiImageWrapper.IsiImageWrapper.Instance.GetMeasurementProperties(null));
        }

        [Fact]
        public void Thermal_info_details_are_formatted_in_the_unit()
        {
            Load(new OANemesisImage
            {
                Emissivity = 0.95, Transmission = 1, Model = "TiX", DisplayableIRSize = new System.Drawing.Size(320, 240),
                CalRange = Range(-20, 120), TempRange = Range(10, 40), AverageTemp = new Temperature(25), BackgroundTemp = new Temperature(20),
                AirTemperature = 100, Dewpoint = 10,
                ColorAlarm = new IsiImage.TemperatureAlarm { AlarmMode = ColorAlarmMode.Reference2, AlarmRange = ColorAlarmRangeSelection.Ref2 }
            });

            // Requested in Fahrenheit: an average of 25 °C gives 77, an air temperature of 100 °C
            // gives 212, a dew point of 10 °C gives 50, and the calibration range −20 to 120 °C
            // gives −4.0 to 248.0.
            var details = IsiImageWrapper.IsiImageWrapper.Instance.ImageInfoWrapper.GetThermalImageInfoDetails(TEMP_UNIT.FAHRENHEIT);

            Assert.Equal("0.95", details.Emissivity);
            // The sensor size is written as width, a capital X, then height.
            Assert.Equal("320X240", details.IRSensorSize);
            Assert.Equal("20", details.HumidityAdjustment);
            Assert.True(details.IsDewPointSelected);
            Assert.StartsWith("77.0", details.AverageTemperature);
            Assert.StartsWith("212.0", details.AirTemperatureAdjustment);
            Assert.StartsWith("50.0", details.DewPointValue);
            Assert.StartsWith("-4.0 - 248.0", details.CalibrationRange);
        }
    }
}
