using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements
{
    /// <summary>
    /// A measurement group with its headers, notes and tests.
    /// </summary>
    public interface IMeasurement
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the DateCreated
        /// </summary>
        DateTime DateCreated { get; set; }

        /// <summary>
        /// Gets or sets the DateModified
        /// </summary>
        DateTime DateModified { get; set; }

        /// <summary>
        /// The group id. It is named MeasurementGroupId elsewhere.
        /// </summary>
        string MeasGroupId { get; set; }

        /// <summary>
        /// Gets or sets the MeasurementHeaders
        /// </summary>
        IList<IMeasurementHeader> MeasurementHeaders { get; }

        /// <summary>
        /// Gets or sets the MeasurementHeaderCount
        /// </summary>
        int MeasurementHeaderCount { get; }

        /// <summary>
        /// Gets or sets the VoiceNotes
        /// </summary>
        IList<IVoiceNote> VoiceNotes { get; }

        /// <summary>
        /// Gets or sets the VoiceNotesCount
        /// </summary>
        int VoiceNotesCount { get; }

        /// <summary>
        /// Gets or sets the TextNotes
        /// </summary>
        IList<ITextNote> TextNotes { get; }

        /// <summary>
        /// Gets or sets the TextNotesCount
        /// </summary>
        int TextNotesCount { get; }

        /// <summary>
        /// Gets or sets the MeasurementTests
        /// </summary>
        IList<IMeasurementTest> MeasurementTests { get; }

        /// <summary>
        /// Gets or sets the EquipmentId
        /// </summary>
        string EquipmentId { get; set; }

        /// <summary>
        /// Gets or sets the OrganizationId
        /// </summary>
        string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatusId
        /// </summary>
        string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the ObjectStatus
        /// </summary>
        ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the DataStatus
        /// </summary>
        LocalDataStatus DataStatus { get; set; }

        /// <summary>
        /// Cloud sync flag kept apart from DataStatus.
        /// </summary>
        bool IsSyncronizedWithCloud { get; set; }
        #endregion Public Properties

        #region Functions

        /// <summary>
        /// The AddVoiceNotes
        /// </summary>
        /// <param name="list">The list<see cref="IEnumerable{IVoiceNote}"/></param>
        int AddVoiceNotes(IEnumerable<IVoiceNote> list);

        /// <summary>
        /// The AddTextNote
        /// </summary>
        /// <param name="list">The list<see cref="IEnumerable{ITextNote}"/></param>
        int AddTextNote(IEnumerable<ITextNote> list);

        /// <summary>
        /// The AddMeasurementHeaders
        /// </summary>
        /// <param name="list">The list<see cref="IEnumerable{IMeasurementHeader}"/></param>
        int AddMeasurementHeaders(IEnumerable<IMeasurementHeader> list);

        /// <summary>
        /// Each Add method returns an int whose meaning is set by the implementer. The matching
        /// Count property is read-only and must follow the list.
        /// </summary>
        int AddMeasurementTests(IEnumerable<IMeasurementTest> list);
        #endregion Functions
    }
}
