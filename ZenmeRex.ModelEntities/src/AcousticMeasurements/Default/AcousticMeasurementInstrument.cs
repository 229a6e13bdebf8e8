/*
 * Stores instrument data for one acoustic measurement detail, linked back to it by
 * AcousticMeasurementDetailId. It covers firmware, FPGA and UI versions, sensor head fields,
 * frequency range, sample rate and window size, plus settings and camera register children.
 * Dispose passes on to the settings only.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementInstrument : IAcousticMeasurementInstrument
    {
        public string InstrumentId { get; set; }

        public string AcousticMeasurementDetailId { get; set; }

        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Typed int here, while SensorHead.ChannelCount and SensorHead.Type in the JSON model are
        /// long.
        /// </summary>
        public int sensorHeadChannelCount { get; set; }

        public string sensorHeadSerialNumber { get; set; }

        public int sensorHeadType { get; set; }

        public string sensorHeadVersion { get; set; }

        public string serialNumber { get; set; }

        public IAcousticMeasurementInstrumentSettings AcousticMeasurementInstrumentSettings { get; set; }

        public double InterposerVersion { get; set; }

        public IAcousticMeasurementCameraRegisters AcousticMeasurementCameraRegisters { get; set; }

        public string FpgaVersion { get; set; }

        public double MaxFrequency { get; set; }

        public double MinFrequency { get; set; }

        public double SampleRate { get; set; }

        public string UiVersion { get; set; }

        public double WindowSize { get; set; }

        public void Dispose()
        {
            AcousticMeasurementInstrumentSettings?.Dispose();
        }
    }
}
