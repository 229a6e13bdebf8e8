/*
 * Holds one photo note's identifier and preview bytes.
 */
namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class PhotoNoteData : IPhotoNoteData
    {
        public string PhotoNotesId { get; set; }
        public byte[] PhotoNotesPreview { get; set; }
    }
}
