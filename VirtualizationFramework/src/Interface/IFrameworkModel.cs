/*
 * Paging contract for T rows: callers set PageSize and ask for the current, next or previous page
 * of a model entity.
 */
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace VirtualizationFramework.Interface
{
    public interface IFrameworkModel<T>
    {
        int PageSize { get; set; }
        IList<T> RetrieveData(IBaseVirtualizationFrameworkModelEntity model, DataSelection dataSelection);
    }
}
