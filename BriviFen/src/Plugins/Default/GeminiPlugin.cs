/*
 * Recognizes a Gemini status reply and turns it into a GeminiDevice. The response is only checked
 * for a key name and is then parsed. The model comes from the serial prefix and picks the matching
 * configured camera model, whose flags set live streaming and remote control. Any exception while
 * building the device is logged and yields null.
 */
using System;
using System.Linq;
using BriviFen.Logger;
using BriviFen.Model.DeviceSpecific;
using BriviFen.Models;
using BriviFen.Models.Response;
using BriviFen.Utils;

namespace BriviFen.Plugins.Default
{
    class GeminiPlugin : SelmetraPluginBase<ISelmetraDevice>
    {
        static readonly string SerialSeparator = "-";

        public GeminiPlugin()
        {
        }

        #region ISelmetraPlugin implementation

        /// <summary>
        /// A plain substring test; the JSON is not parsed until GetObject.
        /// </summary>
        public override bool IsValidResponse(string response) => (!string.IsNullOrEmpty(response) && response.Contains("camera_serial_number"));

        public override ISelmetraDevice GetObject(string response, string address, ConnectionType type, ISelmetraDeviceConfiguration config)
        {
            GeminiDevice result = null;
            try
            {
                GeminiResponse geminiResponse = GeminiResponse.FromJson(response);

                if (geminiResponse != null)
                {
                    var serialNumber = geminiResponse.CameraSerialNumber;
                    var model = GetModel(serialNumber);
                    // Model names are compared case-insensitively against the configured camera
                    // models.
                    var deviceModel = config.Models.FirstOrDefault(item => item.CameraModel.Name.ToLowerInvariant().Equals(model.ToLowerInvariant()));							
                    // The device id is the Gemini id prefix followed by the full serial.
                    result = new GeminiDevice
                    {
                        DeviceId = CommonConstants.DeviceIds.TI_GEMINI_DEVICE + serialNumber,
                        SerialNumber = serialNumber,
                        Model = model,
                        Address = address,
                        ConnectionType = type,
                        Config = config,
                        ResourcePaths = config.ResourcePaths
                    };

                    // The Aurora serial wins over the Gemini serial; if both are empty,
                    // EngineSerialNumber is left unset.
                    if(!string.IsNullOrEmpty(geminiResponse.AuroraSerialNumber))
                    {
                        result.EngineSerialNumber = geminiResponse.AuroraSerialNumber;
                    }
                    else if(!string.IsNullOrEmpty(geminiResponse.GeminiSerialNumber))
                    {
                        result.EngineSerialNumber = geminiResponse.GeminiSerialNumber;
                    }

                    // Without a matching deviceModel the device is returned without feature
                    // flags.
                    if(deviceModel.CameraModel!=null)
                    {
                        // Any count above zero turns the feature on; zero or a negative count
                        // leaves it off.
                        result.CanLiveStream = (deviceModel.CameraModel.LiveViewAvailable > 0) ? true : false;
                        result.CanRemoteControl = (deviceModel.CameraModel.RemoteControlAvailable > 0) ? true : false;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure, such as a null config or a missing serial, is logged and reported
                // as no device.
                SelmetraLogger.Logger.LogException("GeminiPlugin.GetObject", exception);
                result = null;
            }
            return result;
        }

        private string GetModel(string serialNumber)
        {
            // "ab-1234" gives "AB"; a serial without a hyphen gives an empty model, which matches
            // only a configured model whose name is also empty.
            if (serialNumber.Contains(SerialSeparator))
            {
                return serialNumber.Substring(0, serialNumber.IndexOf(SerialSeparator)).ToUpper();
            }
            return string.Empty;
        }

        #endregion
    }
}
