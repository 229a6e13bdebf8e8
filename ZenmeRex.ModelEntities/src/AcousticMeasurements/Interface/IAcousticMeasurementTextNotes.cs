/*
 * Text note of a measurement detail with its author in CreatedBy, linked to the detail through
 * AcousticMeasurementDetailId and disposable.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementTextNotes : IZenmeRexBaseData, System.IDisposable
    {
        string TextNoteId { get; set; }
        string AcousticMeasurementDetailId { get; set; }
        string TextNote { get; set; }
        string CreatedBy { get; set; }
    }
}
