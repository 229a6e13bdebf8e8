/*
 * Paging contract implemented by OptimalFrameworkModel. It exposes only PageSize, so
 * NoOfPagesInMemory can be reached only through the concrete class.
 */
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace VirtualizationFramework.Interface
{
    public interface IOptimalFrameworkModel<T> where T : class
    {
        int PageSize { get; set; }
        IList<T> RetrieveData(IBaseVirtualizationFrameworkModelEntity model, DataSelection dataSelection);
    }
}
