/*
 * Wraps a Rom_DeviceInfo, which can be set, alongside the device name, serial number, firmware
 * revision, flags and a camera family check.
 */
using Raylib.IO.USB.Romulus;
using System;

namespace ZenmeRex.OpenAccessWrapper.Romulus.Interface
{
    public interface IRomDeviceInfoWrapper : IDisposable
    {
        Rom_DeviceInfo DeviceInfo { get; set; }
        string DeviceName { get; }
        string SerialNo { get; }
        bool RomulusCameraFamily { get; }
        VersionInfo FirmwareRev { get; }
        uint Flags { get; }
    }
}
