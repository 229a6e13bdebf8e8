/*
 * Declares a disposable header view model that raises a refresh event.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetsHeaderUserControlViewModel : IDisposable
    {
        event EventHandler<EventArgs> RefreshEvent;
    }
}
