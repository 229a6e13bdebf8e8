/*
 * Tests temperature maps and colour arrays built from sensor data. Sensor puts a 4x4 FlexCam
 * sensor over the P data segment of an in-memory file, with emissivity 1, background 20 C and
 * linear coefficients, and hands the loader back so the caller disposes of both. The area tests
 * read pixels (1,1) to (2,2), with sensor values 1005, 1006, 1009 and 1010. Pyro and PSensor
 * override GetPixelDataMap with one fixed reading, to check that BuildTempMap gives the same value
 * for float and double maps.
 */
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess1;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;
using Selmetra.Thermography.LibSupport1;
using Xunit;

namespace Selmetra.Thermography.IRAccess1.Tests
{
    public unsafe class SensorTests
    {
        private sealed class Radiometry : IRadiometryInfo
        {
            /// <summary>
            /// Together with the coefficients, these fix the expected temperatures.
            /// </summary>
            public float GetEmissivity() => 1f;
            public float GetBgTempC() => 20f;
            public InterpolationScheme GetInterpolationScheme() => default(InterpolationScheme);
        }

        // T = -100 + 0.1 * U: sensor values 1000..1015 read 0.0..1.5 C.
        private sealed class Coefficients : IIRImageCoefficientsFlexCam
        {
            public int GetComputationID() => 1;
            public int GetCoefficientCount() => 2;
            public float[] GetCoefficients() => new[] { -100f, 0.1f };
        }

        // A 4x4 FlexCam sensor (P data of a file) with the values 1000 + i, row by row.
        private static IRSensorFlexCam Sensor(out IS2Loader loader)
        {
            var s = DataSerializer.littleEndianDataSerializer;
            byte[] seg = new byte[24 + 4 * 4 * 2];
            fixed (byte* p = seg)
            {
                // The header is little-endian: version 2, header size 24, and flag 0 for
                // little-endian pixels, followed by width and height 4 and unsigned 16-bit pixels.
                s.U32ToBuffer(p, 0, 2);
                s.U32ToBuffer(p, 4, 24);
                s.U32ToBuffer(p, 8, 0);
                s.U32ToBuffer(p, 12, 4);
                s.U32ToBuffer(p, 16, 4);
                s.S32ToBuffer(p, 20, (int)IR_DATA_FORMAT.IR_DATA_USHORT);
                for (int i = 0; i < 16; i++)
                    s.U16ToBuffer(p, 24 + 2 * i, (ushort)(1000 + i));
            }
            int err = 0;
            loader = IS2Loader.LoadIS2(IS2Tests.FileWith(SegmentType.PDatSegmentV2, seg, s, TI_FAMILY.TI_FAMILY_OMAP), 0u, ref err);
            // New reports failure through err, which must be 0 here.
            var sensor = IRSensorFlexCam.New(new Radiometry(), (IIRSensorData)loader.GetSegment(0), new Coefficients(), ref err);
            Assert.Equal(0, err);
            return sensor;
        }

        [Fact]
        public void TempMapOfAnAreaGivesItsTemperaturesAndStatistics()
        {
            using (var sensor = Sensor(out var loader))
            using (loader)
            {
                var area = new Rectangle(3, 3, -2, -2);    // reversed: pixels (1,1)..(2,2)
                int err = 0, minIdx = -1, maxIdx = -1;
                double average = 0, stdDev = 0;
                // Fahrenheit is requested. The area comes back normalised, and the map holds one
                // float per pixel in row order.
                using (MemoryBlock map = sensor.GetTempMap(0, false, false, 1f, 1f, 20f, TemperatureUnit.Fahrenheit, ref area, ref err, ref average, ref stdDev, ref minIdx, ref maxIdx))
                {
                    Assert.Equal(0, err);
                    // x 3 with width -2 becomes x 1 with width 2, and the same happens for y.
                    Assert.Equal(new Rectangle(1, 1, 2, 2), area);
                    float* t = (float*)map.GetMemoryPtrDirect();
                    // U 1005, 1006, 1009, 1010 -> 0.5, 0.6, 0.9, 1.0 C
                    double[] expected = { 32.9, 33.08, 33.62, 33.8 };
                    // For example, 1005 gives -100 + 100.5 = 0.5 C, which is 0.5 * 1.8 + 32 = 32.9
                    // F.
                    for (int i = 0; i < 4; i++)
                        Assert.Equal(expected[i], t[i], 2);
                    // (32.9 + 33.08 + 33.62 + 33.8) / 4 = 133.4 / 4 = 33.35.
                    Assert.Equal(33.35, average, 2);
                    // The indices point into the four map values: the lowest is first and the
                    // highest is last.
                    Assert.Equal(0, minIdx);
                    Assert.Equal(3, maxIdx);
                }
            }
        }

        // A one-pixel signed pyro sensor reading -5.
        private sealed class Pyro : IRSensorSPyroData
        {
            public double Offset(bool tempInDoubles)
            {
                var area = new Rectangle(0, 0, 1, 1);
                int err = 0;
                // No conversion table is given (null, start 0), so the reading is converted
                // without one.
                using (MemoryBlock map = BuildTempMap(0, false, tempInDoubles, ref area, null, 0, ref err))
                    return tempInDoubles ? *(double*)map.GetMemoryPtrDirect() : *(float*)map.GetMemoryPtrDirect();
            }
            public override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err)
            {
                // A zeroed block one value wide, into which -5 is written as the unsigned 65531.
                MemoryBlock map = MemoryBlock.NewZeroed((uint)valueByteAlignment);
                *(ushort*)map.GetMemoryPtrDirect() = unchecked((ushort)-5);
                return map;
            }
            /// <summary>
            /// A signed range from -32767 to 32767, so the stored 65531 must read as -5.
            /// </summary>
            public override int GetLowestPossibleSensorValue(int selectedRange) => -32767;
            public override int GetHighestPossibleSensorValue(int selectedRange) => 0x7fff;
            public override float GetMinCalibratedTempC(int selectedRange) => 0f;
            public override float GetMaxCalibratedTempC(int selectedRange) => 0f;
            public override float GetMinDisplayTempC(int selectedRange) => 0f;
            public override float GetMaxDisplayTempC(int selectedRange) => 0f;
            public override float GetBackgroundTemp_MinTempC(int selectedRange) => 0f;
            public override float GetBackgroundTemp_MaxTempC(int selectedRange) => 0f;
            public override int GetMovieTimeOffsetInMilliseconds(int frameIndex) => 0;
            public override float GetTransmissionCorrectionCoeff() => 1f;
            public override void SetTransmissionCorrectionCoeff(float transmissionCorrectionCoeff) { }
            public override int ConvertTempC2SensorValue(int frameIndex, float tempC, float em, float bgTempC, float transmissionCoeff, ref float sensorValue) => 0;
            protected override int ComputeTempConversionTableForSensorDataRange(int lowSensorValue, int highSensorValue, void* conversionTable, float em, float transmissionCoeff, float bgTempC) => 0;
        }

        [Fact]
        public void SignedPyroReadingBelowTheTableGivesTheSameOffsetAsFloatOrDouble()
        {
            using (var sensor = new Pyro())
            {
                // A float map and a double map must both give -5.
                Assert.Equal(-5.0, sensor.Offset(false));
                Assert.Equal(-5.0, sensor.Offset(true));
            }
        }

        // A one-pixel Gladiator sensor reading 5, with a table from 10 whose entry for each offset is the offset.
        private sealed class PSensor : IRSensorGladiator
        {
            public double Temp(bool tempInDoubles)
            {
                var area = new Rectangle(0, 0, 1, 1);
                int err = 0;
                // 21 entries from -10 to 10, each equal to its index minus 10, with the table
                // starting at sensor value 10.
                float[] table = new float[21];
                for (int i = 0; i < 21; i++)
                    table[i] = i - 10;
                fixed (float* t = table)
                using (MemoryBlock map = BuildTempMap(0, false, tempInDoubles, ref area, t, 10, ref err))
                    return tempInDoubles ? *(double*)map.GetMemoryPtrDirect() : *(float*)map.GetMemoryPtrDirect();
            }
            public override MemoryBlock GetPixelDataMap(int frameIndex, int valueByteAlignment, bool getPIPScaledData, ref Rectangle areaOfInterest, ref int err)
            {
                // A reading of 5 lies 5 below the table start of 10.
                MemoryBlock map = MemoryBlock.NewZeroed((uint)valueByteAlignment);
                *(ushort*)map.GetMemoryPtrDirect() = 5;
                return map;
            }
            public override int GetLowestPossibleSensorValue(int selectedRange) => -10;
            public override int GetHighestPossibleSensorValue(int selectedRange) => 10;
            public override float GetMinCalibratedTempC(int selectedRange) => 0f;
            public override float GetMaxCalibratedTempC(int selectedRange) => 0f;
        }

        [Fact]
        public void PDataReadingBelowTheTableGivesTheSameTempAsFloatOrDouble()
        {
            using (var sensor = new PSensor())
            {
                Assert.Equal(-5.0, sensor.Temp(false));
                Assert.Equal(-5.0, sensor.Temp(true));
            }
        }

        [Fact]
        public void ColourArrayPaintsTheScaleAndSaturatesAboveIt()
        {
            using (var sensor = Sensor(out var loader))
            using (loader)
            {
                var palette = new IRPaletteScaleProxy(new ImagePaletteScale(loader));
                // A scale of 0 to 1 C: the area's 0.5 to 0.9 C fall inside it, and 1.0 C sits at
                // its top.
                palette.SetScaleMin(0f);
                palette.SetScaleMax(1f);
                int err = 0;
                // A mapper with 256 colours over the sensor and palette.
                using (TCMapper mapper = TCMapperFactory.New(256, sensor, palette, null, null, ref err))
                {
                    var area = new Rectangle(1, 1, 2, 2);
                    var generator = IRBitmapGenerator.Init(mapper, sensor);
                    using (MemoryBlock argb = generator.GenerateIRColorArray(0, false, ref area, 1f, 20f, 1f, 0, 0, 0, 255, 2, 2, ref err))
                    {
                        Assert.Equal(0, err);
                        // Each channel matches the temperature's fraction of the scale times 255:
                        // 0.5 gives 0x80 (128), 0.6 gives 0x99 (153), 0.9 gives 0xE6 (230), and
                        // 1.0 gives 0xFF. Alpha is FF in all four.
                        uint* c = (uint*)argb.GetMemoryPtrDirect();
                        // 0.5 C: half-way up the (grey) palette; 1.0 C: at the top, above the range
                        Assert.Equal(new uint[] { 0xFF808080, 0xFF999999, 0xFFE6E6E6, 0xFFFFFFFF }, new[] { c[0], c[1], c[2], c[3] });
                    }
                }
            }
        }
    }
}
