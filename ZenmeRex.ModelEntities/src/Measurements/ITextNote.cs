/*
 * Describes a text note with title and body, linked to a group, a measurement detail and any
 * object through ObjectId and ObjectType, with author, timestamps and status.
 */
using System;

namespace ZenmeRex.ModelEntities.Measurements
{
	public interface ITextNote
	{
		string TextNoteId { get; set; }

		string MeasurementGroupId { get; set; }

		string TextTitle { get; set; }

		string Note { get; set; }

		string ObjectId { get; set; }

		string ObjectType { get; set; }

		DateTime CreatedDate { get; set; }

		string CreatedBy { get; set; }

		DateTime ModifiedDate { get; set; }

		string ObjectStatusId { get; set; }

		ObjectStatus ObjectStatus { get; set; }

        LocalDataStatus DataStatus { get; set; }

        string MeasurementDetailId { get; set; }
    }
}
