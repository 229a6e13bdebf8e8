/*
 * Exposes a USB Romulus device's information, engine wrapper, engine state and update location
 * file, and starts firmware updates.
 */
using Raylib.IO.USB.Romulus;
using System;

namespace ZenmeRex.OpenAccessWrapper.Romulus.Interface
{
    public interface IRomulusEngineManagerWrapper : IDisposable
    {
        IRomDeviceInfoWrapper DeviceInformation { get; }
        string UpdateLocationFile { get; }
        IRomulusEngineWrapper RomDeviceEngineWrapper { get; }
        /// <summary>
        /// The current engine state.
        /// </summary>
        EngineState State { get; }

        /// <summary>
        /// Takes separate application, SPI and radio file names, language files as byte arrays, and
        /// the available and camera firmware versions.
        /// </summary>
        void UpdateFirmware(string appFile, string spiFile, string radioFile, byte[][] languageFiles, VersionInfo availableFirmwareVersion, VersionInfo cameraFirmwareVersion);
    }
}
