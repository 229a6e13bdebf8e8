/*
 * Lists grouping option names, and DoGrouping returns a measurement list for a group name, such as
 * one from GetGroupingOptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;

namespace ZenmeRex.Services.DevExpressReports.Reports
{
    public interface IReportGrouping
    {
        IList<string> GetGroupingOptions();
        IList<IMeasurementData> DoGrouping(string groupName, ObservableCollection<IMeasurementData> measurements);
    }
}
