/*
 * Exposes two read-only WPF commands on a disposable sub-tab, one for creating a report and one
 * for creating a template.
 */
using System;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    public interface IReportsSubTabViewModel: IDisposable
    {
        ICommand CreateReportCommand { get; }

        ICommand CreateTemplateCommand { get; }
    }
}
