/*
 * Named, versioned profile used by a measurement detail, carrying ProfileId and Id as two separate
 * strings plus a nested settings record.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementProfile : IDisposable
    {
        string ProfileId { get; set; }
        string Name { get; set; }
        string Version { get; set; }
        IAcousticMeasurementProfileSettings AcousticMeasurementProfileSettings { get; set; }
        string Id { get; set; }
    }
}
