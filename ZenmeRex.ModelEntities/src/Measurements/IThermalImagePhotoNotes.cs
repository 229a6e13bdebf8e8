/*
 * Ties a photo note's id, name and preview bytes to a measurement detail.
 */
namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IThermalImagePhotoNotes
    {
        string PhotoNoteId { get; set; }

        string MeasurementDetailId { get; set; }

        string PhotoNoteName { get; set; }

        byte[] PhotoNotePreview { get; set; }
    }
}
