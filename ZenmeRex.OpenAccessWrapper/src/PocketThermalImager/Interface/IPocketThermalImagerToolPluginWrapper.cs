/*
 * Exposes a readable and writable flag for the tool plugin's WiFi radio.
 */
using System;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface
{
    public interface IPocketThermalImagerToolPluginWrapper : IDisposable
    {
        bool WiFiRadioIsActive { get; set; }
    }
}
