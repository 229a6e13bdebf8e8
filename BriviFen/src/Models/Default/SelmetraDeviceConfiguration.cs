/*
 * Configuration entry mapped from JSON, with FromJson reading an array of them using the shared
 * Converter.Settings. Clone is shallow: the copy shares the Models array and the ResourcePaths
 * dictionary with the original. UsbIpAddress keeps its empty-string default when the JSON omits
 * it.
 */
using System;
using System.Collections.Generic;
using BriviFen.Base;
using Newtonsoft.Json;

namespace BriviFen.Models.Default
{
    public class SelmetraDeviceConfiguration : ISelmetraDeviceConfiguration, ICloneable, IBaseLocator
    {
        [JsonProperty("ipAddress")]
        public string IpAddress { get; set; }

        [JsonProperty("port")]
        public string Port { get; set; }

        [JsonProperty("usbipAddressPrefix")]
        public string UsbIpAddress { get; set; } = "";

        [JsonProperty("family")]
        public string Family { get; set; }

        [JsonProperty("models")]
        public ModelElement[] Models { get; set; }

        [JsonProperty("resourcePaths")]
        public Dictionary<string, string> ResourcePaths { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public static SelmetraDeviceConfiguration[] FromJson(string json) => JsonConvert.DeserializeObject<SelmetraDeviceConfiguration[]>(json, Converter.Settings);
    }
}
