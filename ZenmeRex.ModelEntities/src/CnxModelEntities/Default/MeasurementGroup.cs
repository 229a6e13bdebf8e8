/*
 * A generic group holding measurement headers of type T and text notes, both in lists the
 * constructor creates empty. The Add methods append items and report how many they added. The
 * count properties read the current list sizes each time they are called.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.ModelEntities.Measurements;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class MeasurementGroup<T> : BaseMeasurementGroup, IMeasurementGroup<T>
    {
        public MeasurementGroup() 
        {
            MeasurementHeaders = new List<T>();
            TextNotes = new List<ITextNote>();
        }

        public int MeasurementHeaderCount => MeasurementHeaders.Count;

        /// <summary>
        /// The setter is private, so this list reference never changes, but callers can still add
        /// to the list directly.
        /// </summary>
        public IList<T> MeasurementHeaders { get; private set; }

        public IList<ITextNote> TextNotes { get; private set; }

        public int TextNotesCount => TextNotes.Count;

        /// <summary>
        /// Appends every item in enumeration order, with no check for duplicates or nulls. Returns
        /// the number appended: 3 for a three-item sequence, 0 for an empty one. A null list throws
        /// when the loop enumerates it.
        /// </summary>
        public int AddMeasurementHeaders(IEnumerable<T> list)
        {
            var cnt = 0;
            foreach (var item in list)
            {

                MeasurementHeaders.Add(item);
                ++cnt;
            }

            return cnt;
        }

        /// <summary>
        /// Works the same way as AddMeasurementHeaders, but adds to TextNotes.
        /// </summary>
        public int AddTextNote(IEnumerable<ITextNote> list)
        {
            var cnt = 0;
            foreach (var item in list)
            {
                TextNotes.Add(item);
                ++cnt;
            }
            return cnt;
        }
    }
}
