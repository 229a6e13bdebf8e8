/*
 * Tests sensor value conversion, YData save and reload, configuration items, and the field-of-view
 * travel limit for visible-light data. RomulusOver places a temperature segment, created on an
 * in-memory loader, into a Romulus sensor. The file test builds its input with IS2Tests.FileWith,
 * loads it, saves it into a new BufferedIO_RAM, and compares the two with ReadAll.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport1;
using Xunit;

namespace Selmetra.Thermography.IRAccess1.Tests
{
    public unsafe class IRImageTests
    {
        private sealed class RomulusOver : IRSensorRomulus
        {
            /// <summary>
            /// Sets the protected _sensorData directly, so the sensor can convert values without a
            /// loaded file.
            /// </summary>
            public RomulusOver(IIRTemperatureData data) { _sensorData = data; }
        }

        [Fact]
        public void RomulusTemperatureSurvivesTheTripThroughItsSensorValue()
        {
            int err = 0;
            using (var loader = new IS2Loader(TI_FAMILY.TI_FAMILY_OMAP, null))
            {
                var temps = (TDataSegment)loader.AddDataSegment(SegmentType.SEGMENT_TYPE_V1_TD, ref err);
                var sensor = new RomulusOver(temps);
                float sensorValue = 0f, tempC = 0f;
                // emissivity 0.8, background 30 C, transmission 0.9
                Assert.Equal(0, sensor.ConvertTempC2SensorValue(0, 50f, 0.8f, 30f, 0.9f, ref sensorValue));
                // Converts back with the same emissivity, background and transmission; the result
                // must round to 50.0 at one decimal place.
                Assert.Equal(0, sensor.ConvertSensorValue2TempC(0, sensorValue, 0.8f, 30f, 0.9f, ref tempC));
                Assert.Equal(50.0, tempC, 1);
            }
        }

        [Fact]
        public void YDataWithAFullSizeHighPartIsSavedWhole()
        {
            var s = DataSerializer.littleEndianDataSerializer;
            const int pixels = 160 * 120;
            // version 2, 160x120, 16 bits; high and low sizes 0 mean pixels bytes each
            byte[] seg = new byte[20 + pixels + pixels + 4];
            fixed (byte* p = seg)
            {
                s.U16ToBuffer(p, 0, 2);
                s.U16ToBuffer(p, 2, 120);
                s.U16ToBuffer(p, 4, 160);
                s.U16ToBuffer(p, 6, 16);
                // Each byte after the header holds its own offset modulo 256, so any dropped,
                // moved or reordered byte shows up in the comparison.
                for (int i = 20; i < seg.Length; i++)
                    p[i] = (byte)i;
            }
            BufferedIO_RAM file = IS2Tests.FileWith(SegmentType.SEGMENT_YDATA, seg, s, TI_FAMILY.TI_FAMILY_OMAP);
            byte[] original = ReadAll(file);
            int err = 0;
            using (var loader = IS2Loader.LoadIS2(file, 0u, ref err))
            {
                Assert.Equal(160, ((YDataSegment)loader.GetSegment(0)).GetIRDataWidth());
                var copy = new BufferedIO_RAM(false);
                Assert.Equal(0, loader.Save(copy));
                // The saved file must equal the loaded one byte for byte.
                Assert.Equal(original, ReadAll(copy));
            }
        }

        [Fact]
        public void ConfigClearedAndRefilledHoldsOnlyTheNewItem()
        {
            using (var config = new ConfigData())
            {
                int err = 0;
                config.AddConfigItem("Lens", "25", ref err);
                config.ClearConfig();
                // After clearing, the count is 0 and index 0 yields null rather than the old key.
                Assert.Equal(0, config.GetConfigItemsCount());
                Assert.Null(config.GetConfigItemKey(0, ref err));
                // The new item lands at index 0, and only its key and value are found.
                Assert.Equal(0, config.AddConfigItem("Range", "2", ref err));
                Assert.Equal("Range", config.GetConfigItemKey(0, ref err));
                Assert.Equal("2", config.GetConfigItemData("Range", ref err));
            }
        }

        // A 100x100 visible image that supports PIP: its infrared field of view is 40x40 at
        // (10, 10) full screen and at (30, 10) in PIP mode.
        private sealed class VisibleLight : IVLData
        {
            public int ReadVLDataWidthField() => 100;
            public int ReadVLDataHeightField() => 100;
            public int ReadPIPModeAreaWidthField() => 50;
            public int ReadPIPModeAreaHeightField() => 50;
            public int ReadXParallaxOffsetField(bool pipMode) => 0;
            public int ReadYParallaxOffsetField(bool pipMode) => 0;
            public void WriteXParallaxOffsetField(bool pipMode, int offset) { }
            public void WriteYParallaxOffsetField(bool pipMode, int offset) { }
            /// <summary>
            /// Setting the PIP-supported flag makes the PIP rectangle available as well.
            /// </summary>
            public int ReadVLDataFlagsField() => IVLDataInfo.PIPModeSupportedFlag;
            public int ReadMaxFOVRectWidthField() => 80;
            public int ReadMaxFOVRectHeightField() => 80;
            public System.Drawing.Image GetVLDataImage() => null;
            public int GetFOV(bool pipMode, int fovOffsetX, int fovOffsetY, int maxFOVRectWidth, int maxFOVRectHeight, ref System.Drawing.Rectangle fovRect)
            {
                fovRect = new System.Drawing.Rectangle((pipMode ? 30 : 10) + fovOffsetX, 10 + fovOffsetY, 40, 40);
                return 0;
            }
        }

        [Fact]
        public void FullScreenTravelLimitIsMeasuredFromTheFullScreenFieldOfView()
        {
            // In full screen the field of view sits 10 pixels in from the left and top edges,
            // which is the expected limit.
            Assert.Equal(10, new VLData(new VisibleLight()).GetRemainingFOVTravelLimit(false, true, true));
        }

        /// <summary>
        /// Reads the whole buffer from offset 0; Read must return 0.
        /// </summary>
        private static byte[] ReadAll(BufferedIO_RAM ram)
        {
            byte[] bytes = new byte[ram.GetDataSizeBytes()];
            fixed (byte* p = bytes)
                Assert.Equal(0, ram.Read(p, bytes.Length, 0));
            return bytes;
        }
    }
}
