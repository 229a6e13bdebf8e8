using System;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    /// <summary>
    /// Templates sub tab of the reports tab.
    /// </summary>
    public interface ITemplatesSubTabViewModel : IDisposable
    {
    }
}
