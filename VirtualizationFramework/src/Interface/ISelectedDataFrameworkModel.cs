/*
 * Disposable paging contract over a preselected set of ids, so RetrieveData needs nothing but the
 * DataSelection.
 */
using ZenmeRex.ModelEntities.VirtualizationFramework;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;

namespace VirtualizationFramework.Interface
{
    public interface ISelectedDataFrameworkModel : IDisposable
    {
        IList<ISelectedDataFrameworkBaseModel> RetrieveData(DataSelection dataSelection);
    }
}
