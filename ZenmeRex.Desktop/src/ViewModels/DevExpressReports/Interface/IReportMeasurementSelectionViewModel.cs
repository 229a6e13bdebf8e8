/*
 * Declares a disposable view model that raises a parameterless event when its measurements change.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public delegate void MeasurementsChanged();

    public interface IReportMeasurementSelectionViewModel: IDisposable
    {
        event MeasurementsChanged MeasurementsChangedEvent;

    }
}
