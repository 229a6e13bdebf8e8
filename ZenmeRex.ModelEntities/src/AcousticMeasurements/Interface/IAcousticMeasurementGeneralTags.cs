/*
 * Asset id, name and type attached to a measurement's tags through IAcousticMeasurementTags.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementGeneralTags : IDisposable
    {
        string AssetId { get; set; }
        string AssetName { get; set; }
        string AssetType { get; set; }
    }
}
