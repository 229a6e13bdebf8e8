/*
 * Creates one tool plugin at construction, passes the Wi-Fi radio flag straight through to it in
 * both directions, and disposes it in Dispose.
 */
using Selmetra.Thermography.SmartView.PTIToolPlugin;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default
{
    public class PocketThermalImagerToolPluginWrapper : IPocketThermalImagerToolPluginWrapper
    {
        private readonly PTIToolPlugin _pTiToolPlugin;
        public PocketThermalImagerToolPluginWrapper()
        {
            _pTiToolPlugin = new PTIToolPlugin();
        }

        public bool WiFiRadioIsActive
        {
            get => _pTiToolPlugin.WiFiRadioIsActive;
            set => _pTiToolPlugin.WiFiRadioIsActive = value;
        }

        public void Dispose()
        {
            _pTiToolPlugin.Dispose();
        }
    }
}
