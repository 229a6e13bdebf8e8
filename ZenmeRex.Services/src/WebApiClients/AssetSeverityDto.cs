namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Struct for creating json object.
    /// <param name="assetSeverityId">asset severity id</param>
    /// <param name="severityId">severity id</param>
    /// <param name="assetId">asset id</param>
    /// <param name="objectStatusId">object status id</param>
    /// <param name="note">note</param>
    /// <param name="createdDate">created date</param>
    /// <param name="createdBy">created by</param>
    /// <param name="modifiedDate">modified date</param>
    /// <param name="modifiedBy">modified by</param>
    /// <param name="entryDate">entry date</param>
    /// <param name="voiceNotes">voice note list is added in asset severity object</param>
    /// </summary>
    public class AssetSeverityDto
    {
        /// <summary>
        /// asset severity id
        /// </summary>
        public string assetSeverityId { get; set; }

        /// <summary>
        /// severity id
        /// </summary>
        public string severityId { get; set; }

        /// <summary>
        /// asset id
        /// </summary>
        public string assetId { get; set; }

        /// <summary>
        /// object status id
        /// </summary>
        public string objectStatusId { get; set; }

        /// <summary>
        /// note
        /// </summary>
        public string note { get; set; }

        /// <summary>
        /// created date
        /// </summary>
        public long? createdDate { get; set; }

        /// <summary>
        /// created by
        /// </summary>
        public string createdBy { get; set; }

        /// <summary>
        /// modified date
        /// </summary>
        public long? modifiedDate { get; set; }

        /// <summary>
        /// modified by
        /// </summary>
        public string modifiedBy { get; set; }

        /// <summary>
        /// entry date
        /// </summary>
        public long entryDate { get; set; }

        /// <summary>
        /// voice notes
        /// </summary>
        public List<VoiceNoteDTO> voiceNotes { get; set; }
    }

    /// <summary>
    /// Struct for creating json object.
    /// <param name="voiceNoteId">voice note id</param>
    /// <param name="voiceNoteName">voice note name</param>
    /// <param name="objectId">object id</param>
    /// <param name="objectType">object type</param>
    /// <param name="objectStatusId">object status id</param>
    /// <param name="createdDate">created date</param>
    /// <param name="createdBy">created by</param>
    /// <param name="modifiedDate">modified date</param>
    /// <param name="entryDate">entry date</param>
    /// </summary>
    public class VoiceNoteDTO
    {
        /// <summary>
        /// voice note id
        /// </summary>
        public string voiceNoteId { get; set; }

        /// <summary>
        /// voice note name
        /// </summary>
        public string voiceNoteName { get; set; }

        /// <summary>
        /// voice note file
        /// </summary>
        public string voiceNoteFile { get; set; }

        /// <summary>
        /// voice note duration
        /// </summary>
        public long duration { get; set; }

        /// <summary>
        /// object id
        /// </summary>
        public string objectId { get; set; }

        /// <summary>
        /// object type
        /// </summary>
        public string objectType { get; set; }

        /// <summary>
        /// object status id
        /// </summary>
        public string objectStatusId { get; set; }

        /// <summary>
        /// created date
        /// </summary>
        public long? createdDate { get; set; }

        /// <summary>
        /// created by
        /// </summary>
        public string createdBy { get; set; }

        /// <summary>
        /// modified date
        /// </summary>
        public long? modifiedDate { get; set; }

        /// <summary>
        /// entry date
        /// </summary>
        public long? entryDate { get; set; }
    }
}
