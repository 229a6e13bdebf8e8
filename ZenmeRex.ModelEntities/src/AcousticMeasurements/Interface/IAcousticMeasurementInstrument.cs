/*
 * Device data recorded with a measurement: versions, sensor head details, frequency limits, sample
 * rate and window size, plus nested settings and camera register records. It links to its detail
 * through AcousticMeasurementDetailId, and the settings record points back through its own
 * InstrumentId.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementInstrument : IDisposable
    {
        string InstrumentId { get; set; }
        string AcousticMeasurementDetailId { set; get; }
        string FirmwareVersion { get; set; }
        int sensorHeadChannelCount { get; set; }
        string sensorHeadSerialNumber { get; set; }
        int sensorHeadType { get; set; }
        string sensorHeadVersion { get; set; }
        string serialNumber { get; set; }
        IAcousticMeasurementInstrumentSettings AcousticMeasurementInstrumentSettings { get; set; }
        double InterposerVersion { get; set; }
        IAcousticMeasurementCameraRegisters AcousticMeasurementCameraRegisters { get; set; }
        string FpgaVersion { get; set; }
        /// <summary>
        /// Frequency limits are plain doubles with no unit field beside them.
        /// </summary>
        double MaxFrequency { get; set; }
        double MinFrequency { get; set; }
        double SampleRate { get; set; }
        string UiVersion { get; set; }
        double WindowSize { get; set; }
    }
}
