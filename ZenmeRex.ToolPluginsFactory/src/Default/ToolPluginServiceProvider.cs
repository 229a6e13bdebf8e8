/*
 * Builds one USB tool scanner at construction, layered over a media device provider and a timer
 * wrapper, returns that same instance to every caller, and disposes it on Dispose.
 */
using ZenmeRex.ToolPluginsFactory.Interface;
using ZenmeRex.UsbScanner.Default;
using ZenmeRex.UsbScanner.Interface;
using ZenmeRex.Utils;

namespace ZenmeRex.ToolPluginsFactory.Default
{
    public sealed class ToolPluginServiceProvider : IToolPluginServiceProvider
    {
        private IUsbToolScanner _usbToolScanner;

        public ToolPluginServiceProvider()
        {
            _usbToolScanner = new UsbToolScanner(new MediaDeviceProvider(new TimerWrapper(2000)));
        }

        public void Dispose()
        {
            _usbToolScanner.Dispose();
            // After Dispose, GetUsbToolScanner returns null.
            _usbToolScanner = null;
        }

        public IUsbToolScanner GetUsbToolScanner()
        {
            return _usbToolScanner;
        }
    }
}
