/*
 * Holds one discovered SSDP device and exposes its serial, channel and location, with serial and
 * location written straight through to it. Dispose drops the reference, after which Device is null
 * and the other properties throw.
 */
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using ZenmeRex.OpenAccessWrapper.Gemini.Interface;

namespace ZenmeRex.OpenAccessWrapper.Gemini
{
    public class SsdpDeviceWrapper : ISsdpDeviceWrapper
    { 
        public SsdpDeviceWrapper(SsdpDevice device)
        {
            _device = device;
        }

        #region IDisposable

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            _device = null;
            disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable

        public SsdpDevice Device { get { return _device; } }

        /// <summary>
        /// Setting writes through to the wrapped device, so every holder of the same SsdpDevice
        /// sees the change.
        /// </summary>
        public string CameraSerial { get { return _device.CameraSerial; } set { _device.CameraSerial = value; } }

        public CameraCommChannel CommChannel { get { return _device.CommChannel; } }

        public string Location { get { return _device.Location; } set { _device.Location = value; } }

        private SsdpDevice _device;
    }
}
