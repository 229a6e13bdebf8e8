/*
 * A header that owns a list of measurement details of type T, created empty and filled through
 * AddMeasurementDetails.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    public class MeasurementHeader<T> : BaseMeasurementHeader, IMeasurementHeader<T>
    {
        public MeasurementHeader() 
        {
            MeasurementDetails = new List<T>();
        }

        public IList<T> MeasurementDetails { get; private set; }

        /// <summary>
        /// Appends each item in order and keeps duplicates. Returns the count added, which is 0 for
        /// an empty sequence.
        /// </summary>
        public int AddMeasurementDetails(IEnumerable<T> list)
        {
            var cnt = 0;
            foreach (var item in list)
            {
                MeasurementDetails.Add(item);
                ++cnt;
            }
            return cnt;
        }
    }
}
