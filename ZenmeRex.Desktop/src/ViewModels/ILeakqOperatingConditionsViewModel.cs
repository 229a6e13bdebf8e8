using System;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Operating conditions entered for a LeakQ report.
    /// </summary>
    public interface ILeakqOperatingConditionsViewModel : IDisposable
    {
    }
}
