/*
 * Wraps a media device: connect, disconnect, read a named file as bytes, and remove the device.
 */
using System;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface
{
    public interface IMediaDeviceWrapper : IDisposable
    {
        bool IsConnected { get; }
    
        void Connect();
        void Disconnect();
        byte[] GetMediaDeviceFile(string fileName);
        void RemoveDevice();
    }
    
}
