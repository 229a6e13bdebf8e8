/*
 * Describes a photo note tied to a measurement detail and group, with name, file path, timestamps,
 * object status and local data status.
 */
using System;

namespace ZenmeRex.ModelEntities.Measurements
{
	public interface IPhotoNote
	{
		string PhotoNoteId { get; set; }

		string MeasurementDetailId { get; set; }

		string PhotoNoteName { get; set; }

        /// <summary>
        /// PhotoNotePath sits beside PhotoNoteRelativePath; implementations decide which one
        /// locates the file.
        /// </summary>
        string PhotoNotePath { get; set; }

        DateTime CreatedDate { get; set; }

		DateTime ModifiedDate { get; set; }

		string MeasurementGroupId { get; set; }

		string ObjectStatusId { get; set; }

		ObjectStatus ObjectStatus { get; set; }

        LocalDataStatus DataStatus { get; set; }

        /// <summary>
        /// The relative path for the photonote (replacing the absolute path)
        /// </summary>
        string PhotoNoteRelativePath { get; set; }
    }
}
