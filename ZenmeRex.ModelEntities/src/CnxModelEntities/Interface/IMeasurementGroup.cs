/*
 * Generic group that adds read-only lists and counts of headers of type T and of text notes, with
 * a method to add to each.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.Measurements;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface IMeasurementGroup<T> : IBaseMeasurementGroup, IZenmeRexBaseData
    {
        int MeasurementHeaderCount { get; }

        IList<T> MeasurementHeaders { get; }

        int TextNotesCount { get; }

        IList<ITextNote> TextNotes { get; }

        /// <summary>
        /// Returns an int; the implementation decides what that count means.
        /// </summary>
        int AddMeasurementHeaders(IEnumerable<T> list);

        int AddTextNote(IEnumerable<ITextNote> list);
    }
}
