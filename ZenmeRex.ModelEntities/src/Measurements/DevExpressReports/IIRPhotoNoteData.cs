namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// IR photo for reports; has a name, which the plain photo note data type lacks.
    /// </summary>
    public interface IIRPhotoNoteData
    {
        /// <summary>
        /// The photo notes identifier.
        /// </summary>
        string PhotoNotesId { get; set; }

        /// <summary>
        /// The photo preview image.
        /// </summary>
        byte[] PhotoNotesPreview { get; set; }
        
        /// <summary>
        /// The photo note name.
        /// </summary>
        string PhotoNoteName { get; set; }
    }
}
