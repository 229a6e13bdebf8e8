/*
 * Disposable monitor that exposes a ConnectionChangedEvent of the ConnectionChanged delegate type.
 */
using ZenmeRex.Services.Delegates;
using System;

namespace ZenmeRex.Services.NetworkMonitor
{
    public interface INetworkMonitor : IDisposable
    {
       event ConnectionChanged ConnectionChangedEvent;
    }
}
