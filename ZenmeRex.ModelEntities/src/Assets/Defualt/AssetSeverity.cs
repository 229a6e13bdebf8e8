using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAssetSeverity"/>
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAssetSeverity" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAssetSeverity" />
    public class AssetSeverity : IAssetSeverity
    {
        /// <summary>
        /// Adds to voice notes.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddToVoiceNotes(IEnumerable<IAssetVoiceNote> list)
        {
            // Relies on the constructor having created VoiceNotes. Notes are appended in the order
            // given and duplicates are kept. A null argument, or a VoiceNotes list later set to
            // null, throws.
            foreach(var note in list)
            {
                VoiceNotes.Add(note);
            }
        }
        /// <summary>
        /// Creates the list so that AddToVoiceNotes can append at once. Every other member keeps
        /// its default: null strings, DateTime.MinValue dates, and the enum zero values for
        /// ObjectStatus and LocalDataStatus. SeverityId and AssetSeverityId are separate ids, and
        /// neither is filled in here.
        /// </summary>
        public AssetSeverity()
        {
            VoiceNotes = new List<IAssetVoiceNote>();
        }

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>The asset identifier.</value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the asset severity identifier.
        /// </summary>
        /// <value>The asset severity identifier.</value>
        public string AssetSeverityId { get; set; }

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
        /// Gets or sets the entry date.
        /// </summary>
        /// <value>The entry date.</value>
        public DateTime EntryDate { get; set; }

        /// <summary>
        /// Gets or sets the modified by.
        /// </summary>
        /// <value>The modified by.</value>
        public string ModifiedBy { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        /// <value>The note.</value>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the object status.
        /// </summary>
        /// <value>The object status.</value>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the object status identifier.
        /// </summary>
        /// <value>The object status identifier.</value>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the severity identifier.
        /// </summary>
        /// <value>The severity identifier.</value>
        public string SeverityId { get; set; }

        /// <summary>
        /// Gets or sets the voice notes.
        /// </summary>
        /// <value>The voice notes.</value>
        public List<IAssetVoiceNote> VoiceNotes { get; set; }

        /// <summary>
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>The organization identifier.</value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the data status.
        /// </summary>
        /// <value>The local data status.</value>
        public LocalDataStatus LocalDataStatus { get; set; }
    }
}
