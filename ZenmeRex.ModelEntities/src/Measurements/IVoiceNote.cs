/*
 * Describes a voice note with its file, local path and duration, attached to any object through
 * ObjectId and ObjectType, with status and timestamps.
 */
using System;

namespace ZenmeRex.ModelEntities.Measurements
{
    public interface IVoiceNote
	{
		string VoiceNoteId { get; set; }

		string VoiceNoteName { get; set; }

        string VoiceNoteFile { get; set; }

        string LocalFilePath { get; set; }

        int Duration { get; set; }

		string ObjectId { get; set; }

		string ObjectType { get; set; }

		string ObjectStatusId { get; set; }

        ObjectStatus ObjectStatus { get; set; }

        DateTime CreatedDate { get; set; }

		DateTime ModifiedDate { get; set; }
	}
}
