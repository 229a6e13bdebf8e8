/*
 * Text note attached to a measurement detail that records the note text and its author as strings.
 * It extends ZenmeRexBaseData, and Dispose does nothing.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementTextNotes : ZenmeRexBaseData, IAcousticMeasurementTextNotes
    {
        public string TextNoteId { get; set; }

        public string AcousticMeasurementDetailId { get; set; }

        public string TextNote { get; set; }

        public string CreatedBy { get; set; }

        public void Dispose()
        {
        }
    }
}
