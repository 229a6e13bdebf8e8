/*
 * Text note as listed in measurement data, adding a selection flag and author name to the body,
 * timestamps and statuses.
 */
using System;

namespace ZenmeRex.ModelEntities.Measurements
{
    public interface ITextNoteData
    {
        string TextNoteId { get; set; }

        string Note { get; set; }

        string CreatedByName { get; set; }

        DateTime ModifiedDate { get; set; }

        bool IsSelected { get; set; }

        LocalDataStatus DataStatus { get; set; }

        ObjectStatus ObjectStatus { get; set; }

        DateTime CreatedDate { get; set; }
    }
}
