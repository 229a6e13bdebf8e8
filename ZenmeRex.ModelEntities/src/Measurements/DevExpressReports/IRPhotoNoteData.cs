/*
 * Holds one infrared photo note: its identifier, preview bytes and a display name, with no logic.
 */
namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    public class IRPhotoNoteData : IIRPhotoNoteData
    {
        public string PhotoNotesId { get; set; }
        public byte[] PhotoNotesPreview { get; set; }
        public string PhotoNoteName { get; set; }
    }
}
