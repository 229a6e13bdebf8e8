using ZenmeRex.ModelEntities.CloudSyncronization;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Assets
{
    /// <summary>
    /// Carries the status both as an id string and as an ObjectStatus value. Nothing here ties the
    /// two together, so code that changes one has to set the other as well.
    /// </summary>
    public interface IAssetSeverity
    {
        /// <summary>
        /// Gets or sets the AssetSeverityId
        /// </summary>
        string AssetSeverityId { get; set; }

        /// <summary>
        /// Gets or sets the Severity
        /// </summary>
        string SeverityId { get; set; }

        /// <summary>
        /// Gets or sets the AssetId
        /// </summary>
        string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatus
        /// </summary>
        string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatus
        /// </summary>
        ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the Note
        /// </summary>
        string Note { get; set; }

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
        /// Gets or sets the ModifiedBy
        /// </summary>
        string ModifiedBy { get; set; }

        /// <summary>
        /// Gets or sets the EntryDate
        /// </summary>
        DateTime EntryDate { get; set; }

        /// <summary>
        /// Gets or sets the VoiceNote
        /// </summary>
        List<IAssetVoiceNote> VoiceNotes { get; set; }

        /// <summary>
        /// Gets or sets the OrganisationId
        /// </summary>
        string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the LocalDataStatus
        /// </summary>
        LocalDataStatus LocalDataStatus { get; set; }
    }
}
