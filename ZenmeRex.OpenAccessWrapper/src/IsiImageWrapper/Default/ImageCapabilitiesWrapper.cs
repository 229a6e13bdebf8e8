/*
 * Reports whether an image supports audio annotations by reading through to the wrapped
 * ICapabilities.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class ImageCapabilitiesWrapper : ICapabilitiesWrapper
    {
        /// <summary>
        /// Readonly and never cleared. IsiImageWrapper.Dispose drops its reference to this wrapper
        /// without calling Dispose on it.
        /// </summary>
        private readonly ICapabilities _capabilities;

        public bool AreAudioAnnotationsSupported => _capabilities.AreAudioAnnotationsSupported;

        public ImageCapabilitiesWrapper(ICapabilities capabilities)
        {
            this._capabilities = capabilities;
        }

        public void Dispose()
        {
        }
    }
}
