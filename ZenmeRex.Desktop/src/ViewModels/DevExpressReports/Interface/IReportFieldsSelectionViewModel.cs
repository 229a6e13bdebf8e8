/*
 * Declares a disposable view model that raises a parameterless event when its metadata selection
 * changes.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public delegate void MetadataSelectionChanged();

    public interface IReportFieldsSelectionViewModel : IDisposable
    {
        event MetadataSelectionChanged MetadataSelectionChangedEvent;

    }
}
