/*
 * One photo note of a measurement detail, named and located by path, tied to the detail by
 * AcousticMeasurementDetailId.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementPhotoNotes : IZenmeRexBaseData, System.IDisposable
    {
        string PhotoNoteId { get; set; }
        string AcousticMeasurementDetailId { get; set; }
        string PhotoNoteName { get; set; }
        string PhotoNotePath { get; set; }
    }
}
