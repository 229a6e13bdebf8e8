using System;

namespace ZenmeRex.Desktop.Services
{
    /// <summary>
    /// Hands out the view model creators by their contract type (GetService).
    /// </summary>
    public interface IViewModelCreatorFactory : IServiceProvider
    {
    }
}
