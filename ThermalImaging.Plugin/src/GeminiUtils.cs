/*
 * Reads a networked camera's Wi-Fi SSID over HTTP and maps an EnableType to the feature name and
 * secret string used for enable requests. GetCameraSsid builds a URL from the camera's Location
 * and passes it to SendRequest. SendRequest deserializes the JSON reply into the private
 * SsidResponse and returns its ssid, or null on any error. The two string helpers are separate
 * switch lookups that share no state.
 */
namespace ThermalImaging.Plugin
{
    using Catel.Services;


    using ZenmeRex.ModelEntities;
    using ZenmeRex.OpenAccessWrapper.Gemini.Interface;


    using RestSharp;


    using Newtonsoft.Json;


    public static class GeminiUtils
    {
        #region SsidResponse Class
        /// <summary>
        /// Target type that RestSharp deserializes the reply body into; only its ssid property is
        /// read.
        /// </summary>
        private class SsidResponse
        {
            public string ssid { get; set; }
        }
        #endregion SsidResponse Class


        #region GetCameraSsid()
        public static string GetCameraSsid(ISsdpDeviceWrapper camera)
        {
            string url = @"http://" + camera.Location + @"/camera/wifi_ssid";
            return SendRequest(url);
        }
        #endregion GetCameraSsid()


        #region Send Request
        /// <summary>
        /// Returns the deserialized ssid, or null on failure; callers only need to check for null.
        /// </summary>
        private static string SendRequest(string url, Method method = Method.GET)
        {
            try
            {
                var client = new RestClient(url);
                var request = new RestRequest(method);
                request.RequestFormat = DataFormat.Json;
                IRestResponse<SsidResponse> response = client.Execute<SsidResponse>(request);
                // A transport error sets ErrorException, and a body that fails to deserialize
                // leaves Data null; both cases return null.
                if (response.ErrorException != null || response.Data == null)
                {
                    return null;
                }


                return response.Data.ssid;
            }
            catch
            { }


            // Reached only when Execute or setup throws; the exception is swallowed, and the
            // caller gets the same null as for any other failure.
            return null;
        }
        #endregion Send Request




        #region Request string helpers
        /// <summary>
        /// Any EnableType value not listed in the switch falls through and returns string.Empty.
        /// </summary>
        public static string GetFeatureStringForEnableRequest(EnableType featureType)
        {
            string retString = string.Empty;


            switch (featureType)
            {
                case EnableType.WiFi:
                    retString = "Wifi";
                    break;
                case EnableType.BluetoothClassic:
                    retString = "BTC";
                    break;
                case EnableType.BluetoothLowEnergy:
                    retString = "BLE";
                    break;
                case EnableType.CNX:
                    retString = "CNXWireless";
                    break;
            }


            return retString;
        }


        /// <summary>
        /// Covers the same four cases as GetFeatureStringForEnableRequest, so the two strings can
        /// be paired per feature; unlisted values give string.Empty.
        /// </summary>
        public static string GetSecretStringForEnableRequest(EnableType featureType)
        {
            string retString = string.Empty;


            switch (featureType)
            {
                case EnableType.WiFi:
                    retString = "<WIFI_ENABLE_SECRET>";
                    break;
                case EnableType.BluetoothClassic:
                    retString = "<BTC_ENABLE_SECRET>";
                    break;
                case EnableType.BluetoothLowEnergy:
                    retString = "<BLE_ENABLE_SECRET>";
                    break;
                case EnableType.CNX:
                    retString = "<CNX_ENABLE_SECRET>";
                    break;
            }


            return retString;
        }



        #endregion Request string helpers
    }
}
