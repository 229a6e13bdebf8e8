using System;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface
{
    /// <summary>
    /// Archived reports sub tab of the reports tab.
    /// </summary>
    public interface IArchivedReportsSubTabViewModel : IDisposable
    {
    }
}
