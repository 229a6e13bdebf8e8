/*
 * Same paging contract as IFrameworkModel, but fixed to IMeasurementBaseData results instead of a
 * type parameter, with the page chosen by a DataSelection value.
 */
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace VirtualizationFramework.Interface
{
    public interface IMeasurementFrameworkModel
    {
        int PageSize { get; set; }
        IList<IMeasurementBaseData> RetrieveData(IBaseVirtualizationFrameworkModelEntity model,
            DataSelection dataSelection);
    }
}
