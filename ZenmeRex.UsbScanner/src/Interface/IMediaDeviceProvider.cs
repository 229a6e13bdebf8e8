using System;
using ZenmeRex.UsbScanner.Delegates;

namespace ZenmeRex.UsbScanner.Interface
{
    public interface IMediaDeviceProvider : IDisposable
    {
        event ToolConnect OnToolConnect;
        /// <summary>
        /// Reports the DeviceIds of the devices that went away.
        /// </summary>
        event ToolDisconnect OnToolDisconnect;
        void StartToolScan();
    }
}
