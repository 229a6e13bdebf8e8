using System;
using ZenmeRex.UsbScanner.Interface;

namespace ZenmeRex.ToolPluginsFactory.Interface
{
    /// <summary>
    /// Can be used by plugins to get services and shared resources
    /// </summary>
    public interface IToolPluginServiceProvider : IDisposable
    {
        /// <summary>
        /// Returns one shared scanner instance, or null after the provider is disposed.
        /// </summary>
        IUsbToolScanner GetUsbToolScanner ();
    }
}
