using ZenmeRex.ModelEntities.ReportGeneration;
using System;
using System.Collections.Generic;
namespace ZenmeRex.Services.DataAccess
{
    /// <summary>
    /// Interface to define the filter's for data access controller to filter items based
    /// on options like date,time or text
    /// </summary>
    public interface IDataFilter<T>
    {
        /// <summary>
        /// Use to filter the data from the given data list by name
        /// </summary>
        IEnumerable<T> FilterByText(IEnumerable<T> dataList, string text, Func<IReport, string, bool> filterPredicate);
    }
}
