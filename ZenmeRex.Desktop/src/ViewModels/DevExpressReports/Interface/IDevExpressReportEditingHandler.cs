/*
 * Declares a disposable report editing handler that raises an event when an editing field changes,
 * with a flag saying whether a refresh is required.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public delegate void EditingFieldChanged(bool isRefreshRequired);
    public interface IDevExpressReportEditingHandler : IDisposable
    {
        event EditingFieldChanged EditingFieldChangedEvent;

    }
}
