/*
 * Lists sorting option names, and DoSorting returns a measurement list for a sort name, such as
 * one from GetSortingOptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;

namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public interface IReportSorting
    {
        IList<string> GetSortingOptions();
        IList<IMeasurementData> DoSorting(string sortName, ObservableCollection<IMeasurementData> measurements);
    }
}
