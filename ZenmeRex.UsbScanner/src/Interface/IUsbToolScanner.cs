using System;
using ZenmeRex.UsbScanner.Delegates;

namespace ZenmeRex.UsbScanner.Interface
{
    /// <summary>
    /// One scanner shared by the USB tool types: it polls the media devices and hands each tool
    /// type the devices of its kind.
    /// </summary>
    public interface IUsbToolScanner : IDisposable
    {
        event AcousticToolConnect AcousticToolConnect;
        event RoverToolConnect RoverToolConnect;
        /// <summary>
        /// Reports the serial numbers of the tools that went away.
        /// </summary>
        event ToolDisconnect OnToolDisconnect;
        /// <summary>
        /// Starts polling; after a pause it also announces the tools that connected meanwhile.
        /// </summary>
        void StartToolScanAndNotify();
        void PauseNotifyToolScan();
    }
}
