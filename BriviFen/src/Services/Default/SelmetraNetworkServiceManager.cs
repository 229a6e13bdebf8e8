using static BriviFen.Locator.AppServiceLocator;
using BriviFen.Logger;
using System;
using BriviFen.Models;
using BriviFen.Models.Response;
using BriviFen.Base;
using Newtonsoft.Json;
using System.Linq;
using System.IO;

namespace BriviFen.Services.Default
{
    internal class SelmetraNetworkServiceManager : INetworkServiceManager, IBaseLocator
    {
        /// <summary>
        /// Key looked up in the configuration's ResourcePaths to get the path appended after the
        /// port.
        /// </summary>
        private const string DEVICE_INFO = "deviceInfo";
        /// <summary>
        /// Relative path joined to the HTTPS base address by GetCameraInfo.
        /// </summary>
        private const string CAMERA_INFO = "camera/caminfo";
        private const string CAMERA_PING = "camera/ping";
        /// <summary>
        /// Separator placed between the port and the resource path; nothing is inserted between the
        /// address and the port.
        /// </summary>
        private const string DELIMITER = "/";
        private const string JSON = "{\"camera_serial_number\":\"Selmetra Device - DS703FC-18050003\",\"error\":{\"code\":200,\"msg\":\"OK\"},\"firmware_version\":\"v14.05.18\",\"id\":\"c6489806-f94f-4956-8bda-59dd0247c2aa\",\"model\":\"DS703FC\",\"protocol\":\"v1.0.2\",\"remaining_memory\":\"0x16574b000\",\"serial\":\"18050003\"}";
        private readonly INetworkManager _networkMgr;
        private readonly ISelmetraDeviceConnectionInfo _connectionInfo;

        /// <summary>
        /// Constructor for hadling network specific services with a Selmetra device
        /// </summary>
        public SelmetraNetworkServiceManager(ISelmetraDeviceConnectionInfo connectionInfo)
        {
            // A null argument is rejected here with InvalidOperationException instead of failing
            // later on first use.
            if (null == connectionInfo)
            { 
                throw new InvalidOperationException();
            }

            // INetworkManager must already be registered with the locator when this object is
            // constructed.
            _networkMgr = ServiceLocator.Get<INetworkManager>();
            _connectionInfo = connectionInfo;
        }

        /// <summary>
        /// Gets a connection status from the server to the detected device
        /// </summary>
        /// <returns>A string contianing the device info</returns>
        public string GetDevicInfo()
        {
            if (_connectionInfo.ConnectionAddress.StartsWith("http://"))
            {
                return _networkMgr.Get(_connectionInfo.ConnectionAddress + _connectionInfo.Configuration.Port + DELIMITER + _connectionInfo.Configuration.ResourcePaths[DEVICE_INFO]);
            }
            else if (_connectionInfo.ConnectionAddress.StartsWith("https://"))
            {
                // Equals is case-sensitive, so only the exact family name "Gemini" tries the
                // camera-info endpoint first.
                if (_connectionInfo.Configuration.Family.Equals("Gemini"))
                {
                    // GetCameraInfo returns null on any failure or unrecognised reply, which sends
                    // control to the generic device-info request below.
                    string deviceInfo = GetCameraInfo();
                    if (!string.IsNullOrEmpty(deviceInfo))
                        return deviceInfo;
                }
                
                return _networkMgr.Get(_connectionInfo.ConnectionAddress + _connectionInfo.Configuration.Port + DELIMITER + _connectionInfo.Configuration.ResourcePaths[DEVICE_INFO]);
            }
            else
            {
                // An address with neither prefix, such as a drive root, is read as a mounted
                // device folder.
                return GetDeviceJsonFromUsb();
            }
        }

        /// <summary>
        /// Returns the camera-info reply only when it mentions one of three known serial-number
        /// keys. An empty reply, any other body or any exception gives null, and exceptions are
        /// logged. The request is sent without a token.
        /// </summary>
        public string GetCameraInfo()
        {
            try
            {
                // Ensure the base address has the protocol
                string baseAddress = _connectionInfo.ConnectionAddress.StartsWith("https://") 
                    ? _connectionInfo.ConnectionAddress 
                    : "https://" + _connectionInfo.ConnectionAddress;
                
                // Ensure proper URL joining
                if (!baseAddress.EndsWith("/")) baseAddress += "/";
                
                // GetForGemini returns the body whatever the HTTP status, so the key check below
                // is what separates a real reply from an error page.
                string cameraInfo = _networkMgr.GetForGemini(
                    $"{baseAddress}{CAMERA_INFO}");
                if(!string.IsNullOrEmpty(cameraInfo))
                { 
                    if(cameraInfo.Contains("aurora_serial_number") || cameraInfo.Contains("gemini_serial_number") || cameraInfo.Contains("orion_serial_number"))
                    {
                        SelmetraLogger.Logger.LogDebug("Successfully retrieved camera info.");
                        return cameraInfo;
                    }
                    
                }
                
            }
            catch (Exception ex)
            {
                SelmetraLogger.Logger.LogException("GetCameraInfo failed", ex);
            }
            return null;
        }

        private string GetDeviceJsonFromUsb()
        {
            // The address is prefixed directly onto the relative path, so it needs to end with a
            // separator, as a drive root like "E:\" does.
            if (System.IO.File.Exists($@"{_connectionInfo.ConnectionAddress}DCIM\100SELMETRA\.version"))
            {
                char[] delimiters = { '\n' };
                // Lines are split on '\n' only, so CRLF endings leave a trailing '\r' on each
                // value. The first four lines are firmware version, serial, id and model, in that
                // order.
                string[] versionContentsArr = System.IO.File.ReadAllText($@"{_connectionInfo.ConnectionAddress}DCIM\100SELMETRA\.version").Split(delimiters);
                RoverResponse deviceJson = new RoverResponse();
                // Fewer than four lines produces an error object with code 450 rather than an
                // exception; extra lines are ignored.
                if (null != versionContentsArr && versionContentsArr.Count() >= 4)
                {
                    try
                    {
                        deviceJson.Id = versionContentsArr[2];
                        deviceJson.Model = versionContentsArr[3];

                        deviceJson.Error = new Error() { Code = 200, Msg = "OK" };
                        deviceJson.FirmwareVersion = versionContentsArr[0];
                        deviceJson.Serial = versionContentsArr[1];
                    }
                    catch (System.IndexOutOfRangeException e)
                    {
                        SelmetraLogger.Logger.LogException("GetDeviceJsonFromUsb", e);
                        throw new ArgumentOutOfRangeException("Index parameter is out of range.", e);
                    }
                }
                else
                {
                    deviceJson.Error = new Error() { Code = 450, Msg = "Invalid version file." };
                    SelmetraLogger.Logger.LogWarning("GetDeviceJsonFromUsb: Invalid version file.");
                }
                // LocalPath is filled in for both valid and invalid version files.
                deviceJson.LocalPath = $@"{_connectionInfo.ConnectionAddress}DCIM\100SELMETRA";

                return RoverResponse.ToJson(deviceJson);
            }
            else
            {
                // A missing version file yields an empty string, not null.
                return "";
            }
        }
    }
}
