/*
 * Mechanical tag data using the MechanicalComponent and Severity types from ZenmeRex.Utils; the
 * nullable base rotational frequency may stay unset.
 */
using ZenmeRex.Utils;
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementMechanicalTags : IDisposable
    {
        string MechanicalTagsId { get; set; }
        int? BaseRotationalFrequency { get; set; }
        MechanicalComponent MechanicalComponent { get; set; }
        Severity Severity { get; set; }
    }
}
