/*
 * Shared distance and sound-pressure fields that the LeaQ, MecQ and PdQ interfaces inherit; it is
 * disposable and linked back to its detail record by AcousticMeasurementDetailId.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementBaseLeakQInfo : IDisposable
    {
        string Id { get; set; }
        string AcousticMeasurementDetailId { get; set; }
        double DistanceToSource { get; set; }
        double NormalisationDistance { get; set; }
        double DistanceVariance { get; set; }
        /// <summary>
        /// Units are held as text beside the numbers they describe.
        /// </summary>
        string DistanceUnit { get; set; }
        double SoundPressurelevelAtSource { get; set; }
        double SoundPressurelevelAtSensor { get; set; }
        string SoundPressureLevelUnit { get; set; }
        double ManualDistance { get; set; }
    }
}
