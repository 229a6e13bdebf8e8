using System;

namespace ZenmeRex.Desktop.VirtualizationFrameworkViewModel.Interface
{
    /// <summary>
    /// An item view model of a paged collection; released when its page is replaced.
    /// </summary>
    public interface IOptimalFrameworkClientViewModel : IDisposable
    {
    }
}
