using System;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetVoiceNote"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetVoiceNote" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetVoiceNote" />
    public class AssetVoiceNote : IAssetVoiceNote
    {
        /// <summary>
        /// Gets or sets the created by.
        /// </summary>
        /// <value>The created by.</value>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the crested date.
        /// </summary>
        /// <value>The crested date.</value>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public long Duration { get; set; }

        /// <summary>
        /// Gets or sets the entry date.
        /// </summary>
        /// <value>The entry date.</value>
        public DateTime EntryDate { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the object identifier.
        /// </summary>
        /// <value>The object identifier.</value>
        public string ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the object status.
        /// </summary>
        /// <value>The object status.</value>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>The type of the object.</value>
        public string ObjectType { get; set; }

        /// <summary>
        /// Gets or sets the voice note file.
        /// </summary>
        /// <value>The voice note file.</value>
        public string VoiceNoteFile { get; set; }

        /// <summary>
        /// Gets or sets the voice note identifier.
        /// </summary>
        /// <value>The voice note identifier.</value>
        public string VoiceNoteId { get; set; }
        /// <summary>
        /// Gets or sets the name of the voice note.
        /// </summary>
        /// <value>The name of the voice note.</value>
        public string VoiceNoteName { get; set; }
    }
}
