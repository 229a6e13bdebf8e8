using System.Collections.Generic;
using BriviFen.Models;
using ZenmeRex.UsbScanner.Interface;

namespace ZenmeRex.UsbScanner.Delegates
{
    /// <summary>
    /// Raised by the device provider with the media devices that appeared since the last scan.
    /// </summary>
    public delegate void ToolConnect(IList<IMediaDeviceInfo> mediaDevices);

    /// <summary>
    /// Raised by the scanner with the acoustic imagers that connected.
    /// </summary>
    public delegate void AcousticToolConnect(IList<IMediaDeviceWrapper> tools, IList<ISelmetraDevice> selmetraDevices = null);

    /// <summary>
    /// Raised by the scanner with the devices using the 100SELMETRA folder layout that connected.
    /// </summary>
    public delegate void RoverToolConnect(IList<IRoverMediaDeviceWrapper> tools);
}
