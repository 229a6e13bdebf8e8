/*
 * Declares a disposable band reorder view model. It raises a parameterless event when band order
 * changes and reports whether reordering is supported.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public delegate void ReportBandsOrderChanged();


    public interface IReportBandReorderViewModel: IDisposable
    {
        event ReportBandsOrderChanged ReportBandsOrderChangedEvent;

        bool IsBandReorderingSupported { get; }
    }
}
