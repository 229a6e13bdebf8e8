/*
 * Binds the streaming base to a Phantom engine manager wrapper and builds a Phantom image source
 * model over its engine. This type discovers no tools by polling, and unloading closes the camera
 * connection and stops scanning before the base unload.
 */
using Selmetra.Thermography.IRAccess.Streaming;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.OpenAccessWrapper.Default;
using ZenmeRex.OpenAccessWrapper.Interface;
using ZenmeRex.Services.Tools;

namespace ThermalImaging.Plugin.ToolTypes
{
    public class PhantomToolType : BaseStreamingToolType
    {
        private IPhantomEngineManagerWrapper _phantomEngineManagerWrapper;

        protected override BaseStreamingImageSourceModel CreateViewModel()
        {
            // The as cast passes null when the engine is not a PhantomCamera_Interface.
            PhantomImageSourceModel model = new PhantomImageSourceModel(_phantomEngineManagerWrapper.Engine as PhantomCamera_Interface, GetTemperatureUnit());
            return model;
        }

        /// <summary>
        /// Left empty, so polling never raises tool connect or disconnect events for this type.
        /// </summary>
        internal override void GetAvailableTools()
        {
        }

        #region IToolType Members

        public PhantomToolType()
        {
            _phantomEngineManagerWrapper = new PhantomEngineManagerWrapper();
            // The same instance serves both fields, so base-class scanning and streaming calls act
            // on the Phantom wrapper.
            _streamingEngineManagerWrapper = _phantomEngineManagerWrapper;
        }

        public override void Unload()
        {
            _phantomEngineManagerWrapper.CloseCameraConnection();
            _phantomEngineManagerWrapper.StopScanning();

            base.Unload();
        }

        #endregion
    }
}
