/*
 * Wraps a PTIToolEngine with its media device, serial number and firmware version, plus remote
 * commands to delete a file and list the file hierarchy.
 */
using Selmetra.Thermography.SmartView.PTIToolPlugin;
using System;
using System.Collections.Generic;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface
{
    public interface IPocketThermalImagerEngineWrapper : IDisposable
    {
        PTIToolEngine PTIToolEngine { get; }
        IMediaDeviceWrapper PTITool_MediaDevice { get; }
        string DeviceSerialNumber { get; }
        string DeviceFWVersion { get; }

        bool RemoteCommand_DELETE_FILE(string filename);
        List<string> RemoteCommand_GetFileHierarchy();
    }
}
