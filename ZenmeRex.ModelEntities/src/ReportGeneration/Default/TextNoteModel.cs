/*
 * Holds one text note attached to an object, with its title, body, status and optional times.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class TextNoteModel
    {
        public string textNoteId { get; set; }
        public string textTitle { get; set; }
        public string textNote { get; set; }
        public string objectId { get; set; }
        public string objectType { get; set; }
        public string objectStatusId { get; set; }
        public long? createdDate { get; set; }
        public string createdBy { get; set; }
        public long? modifiedDate { get; set; }
        public long? entryDate { get; set; }

        /// <summary>
        /// Returns null for any argument, so callers must handle a null result.
        /// </summary>
        public static IEnumerable<TextNoteModel> GetNotes(object p)
        {
            return null;
        }
    }
}
