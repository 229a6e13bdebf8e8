using BriviFen.Model.Files;
using BriviFen.Models.Default;
using BriviFen.Models.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace BriviFen.Models
{
    /// <summary>
    /// Minimal identity shared by all devices, and disposable.
    /// </summary>
    public interface ISelmetraDeviceBase : IDisposable
    {
        /// <summary>
        /// Name (User readable name) of the device found at the address specified. 
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Connection type (USB,WIFI,BLE)
        /// </summary>
        ConnectionType ConnectionType { get; }

        /// <summary>
        /// Device Model.
        /// </summary>
        string Model { get; }


    }
    /// <summary>
    /// Repeats IDisposable, which is already inherited through ISelmetraDeviceBase. Every device
    /// operation that takes a protocol or token treats them as optional and defaults them to null.
    /// </summary>
    public interface ISelmetraDevice : ISelmetraDeviceBase , IDisposable
    {
        /// <summary>
        /// Read-only capability flag; callers check it before calling StartStreaming on a
        /// streamable device.
        /// </summary>
        bool CanLiveStream { get; }

        /// <summary>
        /// CanRemoteControl
        /// </summary>
        bool CanRemoteControl { get; }

        /// <summary>
        /// Serial number (VP_SN- VLCM Serial Number) of the device.
        /// If the device is connected from USB and device type is GEMINI - this will return the camera serial number.
        /// For the remaining cases, this returns the Engine Serial number which will be exactly same if the device is connected directly (USB).
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Device ID of the device.
        /// Device ID is unique.
        /// But Device ID is not the serial number. Device ID is a combination of ConnectionType:Serial Number.
        /// This is defined to uniqueue identify device associated with the ES or VLCM 
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// Defines the Selmetra Device Type.
        /// </summary>
        DeviceType Type { get; }

        /// <summary>
        /// Body Firmware Version
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// Download all available media files from the device.
        /// This downloads all the files from the device to the downladFolder passed as the parameter
        /// </summary>
        /// <param name="destFolder">set this if you want all the files to be downloaded in a different folder. Else this will be downloaded to %APPDATA%\SELMETRA_TROUBLESHOOTING\Zenmerex\CameraImages</param>
        /// <param name="cancellationToken">THis is send the cancel the loop for downloads</param>
        /// <param name="progressUpdate">THis fires the integer of percentage of files downloaded in terms of config.concurrentFileRequests</param>
        Task<Tuple<IEnumerable<string>, IEnumerable<string>, int>> DownloadAllAsync(string destFolder,
            ParallelOptions cancellationToken, Action<int, int> progressUpdate, string protocol = null, string token = null);

        /// <summary>
        /// Gets all the downloadable files from the device.
        /// </summary>
        /// <returns></returns>
        Task<Tuple<IEnumerable<ISelmetraFileInfo>, int>> GetAllFileAsync(ParallelOptions cancellationToken, string protocol = null,
            string token = null);

        /// <summary>
        /// Allows to download only the files that is passed as the parameter.
        /// </summary>
        /// <param name="destFolder">set this if you want all the files to be downloaded in a different folder. Else this will be downloaded to %APPDATA%\SELMETRA_TROUBLESHOOTING\Zenmerex\CameraImages</param>
        /// <param name="fileInfo">
        /// OUT - IEnumerable of strings - contains the downloadaed file paths.
        /// OUT - IEnumerable of strings and integer - contains failed files list and integer is the count</param>
        /// <param name="progressUpdate">THis fires the integer of percentage of files downloaded in terms of config.concurrentFileRequests</param>
        /// <param name="cancellationToken">THis is send the cancel the loop for downloads</param>
        Task<Tuple<IEnumerable<string>, IEnumerable<string>, int>> DownloadAsync(string destFolder,
            IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken,
            Action<int, int> progressUpdate, string protocol = null, string token = null);

        /// <summary>
        /// Allows to delete only the files that is passed as the parameter.
        /// </summary>
        /// <param name="fileInfo">
        /// OUT - IEnumerable of strings - contains the deleted files list and the failed files list</param>
        /// <param name="progressUpdate">THis fires the integer of percentage of files deleted in terms of config.concurrentFileRequests</param>
        /// <param name="cancellationToken">THis is send the cancel the loop for deletes</param>

        Task<Tuple<IEnumerable<string>, IEnumerable<string>>> DeleteFilesAsync(
            IEnumerable<ISelmetraFileInfo> fileInfo,
            ParallelOptions cancellationToken, Action<int, int> progressUpdate, string protocol = null,
            string token = null);

        /// <summary>
        /// This is mostly follows Debug.X settings.json file configuration. IF this is enabled in Settings.Json - then this becomes settable.
        /// This allows to enable the UpdateFromMenu for debug and other builds.
        /// </summary>
        bool EnableUpdateFromMenu { get; set; }

        /// <summary>
        /// This function should be called for every 10 mins. This would allow to reduce the frequency calls. 
        /// This function would internally invoke the 'GetAvailableVersions()=> with update=false' - which is suppose to read the versions for all the target.
        /// Target may be Body/CameraMainBoard and others. But this function uses 'GetVersion("VLCM", "bodybd", "BDDI", true, true)'
        /// If the device mode is Remote then this would internall call down to engine - else it uses the camera.
        /// </summary>
        /// <returns></returns>
        Task<bool> CheckForFirmwareUpdates();

        /// <summary>
        /// Device or Engine Serial Number - Based on the device identification logic - this will be set to CameraSerialNumber or EngineSerialNumber.
        /// IF the device is connected directly (USB) - then this logic does not exists - because both CameraSerial and EngineSerialNumber are same - 
        /// IF the device is remote (WIFI) connected - Then this would be the serial number of Engine USED BY THIS CAMERA.
        /// </summary>
        string EngineSerialNumber { get; }

        /// <summary>
        /// This function starts the firmware update upon the successfull call of CheckForFirmwareUpdates
        /// This does not do the Grid locking and other stuff as those functionalities will be handled by the app itself for now.
        /// </summary>
        Task UpdateFirmware(CancellationToken cancelToken, Action<long, long, int> downlodProgressDlgt);

        /// <summary>
        /// WiFi network name that this Topic Device is connected to. 
        /// This is valid only in case of Device Found only in WiFi access-point mode. 
        /// For device only found in USB this call will return String.Empty.
        /// </summary>
        string WifiSsid { get; set; }

        /// <summary>
        /// http or https
        /// </summary>
        string Protocol { get; set; }

        /// <summary>
        /// Valiedate whether the protocol is http or https. 
        /// Also updates the config to reflect the token and pin
        /// </summary>
        /// <param name="pin"></param>
        /// <param name="lockIdentifier"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        Task Authenticate(string pin,string lockIdentifier, Action<AuthenticateResponse> value);

        /// <summary>
        /// Results come through the callback, not the returned Task, as with Authenticate.
        /// </summary>
        Task VerifyLockStatus(string lockIdentifier, Action<LockStatusResponse> value);

        /// <summary>
        /// Read-only. The same type is passed to frame decoding and streaming in
        /// IStreamableFileCrud.
        /// </summary>
        CameraVersionInfo CameraVersion { get; } 
    }

}
