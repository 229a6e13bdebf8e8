namespace ZenmeRex.ModelEntities.Measurements.DevExpressReports
{
    /// <summary>
    /// Photo id with its preview bytes for reports.
    /// </summary>
    public interface IPhotoNoteData
    {
        /// <summary>
        /// The photo notes identifier.
        /// </summary>
        string PhotoNotesId { get; set; }

        /// <summary>
        /// The photo preview image.
        /// </summary>
        byte[] PhotoNotesPreview { get; set; }
    }
}
