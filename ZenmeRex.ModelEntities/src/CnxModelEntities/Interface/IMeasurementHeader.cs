/*
 * Header with a read-only list of details of type T and a method that adds a batch of them.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Interface
{
    public interface IMeasurementHeader<T> : IBaseMeasurementHeader, IZenmeRexBaseData
    {
        IList<T> MeasurementDetails { get; }

        int AddMeasurementDetails(IEnumerable<T> list);
    }
}
