/*
 * Photo note attached to a measurement detail through AcousticMeasurementDetailId. It stores the
 * note's name and file path and takes shared fields from ZenmeRexBaseData. Dispose does nothing.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementPhotoNotes : ZenmeRexBaseData, IAcousticMeasurementPhotoNotes
    {
        public string PhotoNoteId { get; set; }

        public string AcousticMeasurementDetailId { get; set; }

        public string PhotoNoteName { get; set; }

        public string PhotoNotePath { get; set; }

        public void Dispose()
        {
        }
    }
}
