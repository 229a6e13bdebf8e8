using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IS2;
using Xunit;

namespace Selmetra.Thermography.IRAccess1.Tests
{
    public unsafe class MendsIRImageTests
    {
        private sealed class RomulusOver : IRSensorRomulus
        {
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
                Assert.Equal(0, sensor.ConvertSensorValue2TempC(0, sensorValue, 0.8f, 30f, 0.9f, ref tempC));
                Assert.Equal(50.0, tempC, 1);
            }
        }
    }
}
