using System;
using System.Collections.Generic;
using System.IO;
using MediaDevices;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;

namespace ZenmeRex.UsbScanner.Interface
{
    /// <summary>
    /// One connected media device with retried file operations on it.
    /// </summary>
    public interface IBaseMediaDeviceWrapper : IDisposable
    {
        MediaDevice MediaDevice { get; }
        string DeviceId { get; }
        bool IsConnected { get; }
        string Name { get; }
        string SerialNumber { get; }
        string Model { get; }
        CommunicationChannel Channel { get; }
        string FirmwareVersion { get; }
        bool UploadFile(string sourcePath, string firmwareFileName);
        bool DeleteFiles(IEnumerable<IToolFile> toolFiles, Action<int, int> progressUpdate);
        bool DownloadFile(string path, Stream stream);
        IEnumerable<IToolFile> GetDirectoryContents(string filters, string path = null);
        IEnumerable<IToolFile> GetDirectories(string filters, string path = null);
    }

    /// <summary>
    /// An acoustic imager keeping .as2 recordings under User Data\Storage.
    /// </summary>
    public interface IMediaDeviceWrapper : IBaseMediaDeviceWrapper
    {
    }

    /// <summary>
    /// A device using the 100SELMETRA folder layout.
    /// </summary>
    public interface IRoverMediaDeviceWrapper : IBaseMediaDeviceWrapper
    {
    }
}
