/*
 * Declares a disposable manager that takes a list of selected measurement strings and a report
 * type, and returns a list of strings.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.ModelEntities.ReportGeneration;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public interface IImageSelectionManger : IDisposable
    {
        IList<string> GetThermalMeasurementsFromUser(IList<string> selectedMeasurements, ReportType reportType);
    }
}
