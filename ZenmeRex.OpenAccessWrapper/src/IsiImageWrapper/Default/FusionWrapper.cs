/*
 * Reports whether an image supports fusion by reading through to the wrapped IFusion.
 */
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class FusionWrapper : IFusionWrapper
    {
        private IFusion _fusion = null;
        internal FusionWrapper(IFusion fusion)
        {
            _fusion = fusion;
        }
        /// <summary>
        /// Throws if the wrapper was built with null. Dispose keeps the reference, so this still
        /// works afterwards.
        /// </summary>
        public bool SupportsFusion { get { return _fusion.SupportsFusion; } }

        public void Dispose()
        {
        }
    }
}
