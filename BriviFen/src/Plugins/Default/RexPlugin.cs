/*
 * Recognizes a Rex status reply and builds a RexDevice from its parsed fields, the connection
 * details and, over Wi-Fi, an SSID fetched by a second request. Parsing or building failures give
 * null rather than an exception.
 */
using System;
using System.Linq;
using static BriviFen.Locator.AppServiceLocator;
using BriviFen.Models.DeviceSpecifics;
using BriviFen.Models;
using BriviFen.Models.Response;
using BriviFen.Services;
using Newtonsoft.Json;

namespace BriviFen.Plugins.Default
{
    class RexPlugin : SelmetraPluginBase<ISelmetraDevice>
    {
        private const string DELIMITER = "/";
        private const string WIFI_SSID_INFO = "wifi_ssid";

        static readonly string SerialSeparator = "-";
        private readonly INetworkManager _networkManager;

        public RexPlugin()
        {
            // The network manager is taken from the service locator at construction, so it must be
            // registered before any RexPlugin is created, including the one PluginFactory makes
            // when first used.
            _networkManager = ServiceLocator.Get<INetworkManager>();
        }
        #region ISelmetraPlugin implementation

        /// <summary>
        /// Expects the code as the quoted string "200"; a numeric 200 does not match.
        /// </summary>
        public override bool IsValidResponse(string response) => !string.IsNullOrEmpty(response) && response.Contains("\"code\":\"200\"");

        public override ISelmetraDevice GetObject(string response, string address, ConnectionType type, ISelmetraDeviceConfiguration config)
        {
            RexDevice result = null;
            try
            {
                RexResponse rexReponse = RexResponse.FromJson(response);

                if (rexReponse != null)
                {
                    var model = rexReponse.Model;
                    // A null Model throws here, and the catch turns that into a null device.
                    var deviceModel = config.Models.FirstOrDefault(item => item.CameraModel.Name.ToLowerInvariant().Equals(model.ToLowerInvariant()));

                    result = new RexDevice
                    {
                        DeviceId = rexReponse.Id,
                        SerialNumber = rexReponse.CameraSerialNumber,
                        FirmwareVersion = rexReponse.FirmwareVersion,
                        Model = model,
                        Protocol = rexReponse.Protocol,
                        Address = address,
                        ConnectionType = type,
                        Config = config,
                        LocalDrivePath = rexReponse.LocalPath,
                        WifiSsid = GetWifiSsid(type, config)
                    };
                }
            }
            catch (Exception )
            {
                result = null;
            }
            return result;
        }

        private string GetWifiSsid(ConnectionType type, ISelmetraDeviceConfiguration config)
        {
            try
            {
                // The URL is address, port, "/" and the path stored under "wifi_ssid", joined with
                // no other separator.
                if (type == ConnectionType.WIFI)
                    return JsonConvert.DeserializeObject<SsidResponse>(_networkManager.Get(config.IpAddress + config.Port + DELIMITER + config.ResourcePaths[WIFI_SSID_INFO]), Models.Response.Converter.Settings).WifiSsid;
                else
                    return string.Empty;
            }
            catch 
            {
                // Any failure, such as a missing path key, a failed request or unreadable JSON,
                // gives an empty SSID, so the device is still built.
                return string.Empty;
            }
        }

        private class SsidResponse
        {
            [JsonProperty("wifi_ssid")]
            public string WifiSsid { get; set; }
        }
        #endregion
    }
}
