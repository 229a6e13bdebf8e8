using System;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// A voice note points at its owner through the ObjectId and ObjectType pair rather than
    /// through a typed reference. Both must be set together for the note to be found again.
    /// </summary>
    public interface IAssetVoiceNote
    {
        /// <summary>
        /// Gets or sets the VoiceNote
        /// </summary>
        string VoiceNoteId { get; set; }

        /// <summary>
        /// Gets or sets the VoiceNoteName
        /// </summary>
        string VoiceNoteName { get; set; }

        /// <summary>
        /// Gets or sets the VoiceNoteFile
        /// </summary>
        string VoiceNoteFile { get; set; }

        /// <summary>
        /// Gets or sets the Duration
        /// </summary>
        long Duration { get; set; }

        /// <summary>
        /// Gets or sets the ObjectId
        /// </summary>
        string ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectType
        /// </summary>
        string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatus
        /// </summary>
        string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the CreatedDate
        /// </summary>
        DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the CreatedBy
        /// </summary>
        string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the ModifiedDate
        /// </summary>
        DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the EntryDate
        /// </summary>
        DateTime EntryDate { get; set; }
    }
}
