using System;
using MediaDevices;
using ZenmeRex.Utils;

namespace ZenmeRex.UsbScanner.Interface
{
    /// <summary>
    /// A connected media device with its identity details, read by LoadFirmwareSerialInfo.
    /// </summary>
    public interface IMediaDeviceInfo : IDisposable
    {
        MediaDevice MediaDevice { get; }
        string DeviceId { get; }
        string SerialNumber { get; }
        string Model { get; }
        string FirmwareVersion { get; }
        /// <summary>
        /// Unknown until LoadFirmwareSerialInfo has read the device's version file.
        /// </summary>
        ConnectedToolType ConnectedToolType { get; }
        void LoadFirmwareSerialInfo();
    }
}
