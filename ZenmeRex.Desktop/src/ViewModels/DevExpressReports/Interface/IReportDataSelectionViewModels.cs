/*
 * Declares a disposable view model that raises a parameterless event when its report data
 * selection changes.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public delegate void ReportDataSelectionChanged();

    public interface IReportDataSelectionViewModel : IDisposable
    {
        event ReportDataSelectionChanged ReportDataSelectionChangedEvent;

    }
}
