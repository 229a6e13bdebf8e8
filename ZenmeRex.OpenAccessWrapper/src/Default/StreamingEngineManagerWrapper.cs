/*
 * Wraps the process-wide StreamingCameraEngine for USB and Ethernet tools. The base constructor
 * starts the engine when no instance exists and caches that instance, so every wrapper built
 * afterwards shares one engine manager. GetAvailableTools wraps each GEV camera for the caller,
 * who passes one back to OpenCameraConnection. The Rse subclass then reads the connected device
 * and its web UI, while the Phantom subclass adds nothing. StopScanning stops the shared engine
 * itself, not just this wrapper.
 */
using Selmetra.Thermography.IRAccess.Streaming;
using ZenmeRex.Logger;
using System;
using System.Collections.Generic;
using ZenmeRex.OpenAccessWrapper.Interface;
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.OpenAccessWrapper.Default
{
    public class PhantomEngineManagerWrapper : StreamingEngineManagerWrapper, IPhantomEngineManagerWrapper
    {
        public PhantomEngineManagerWrapper() : base()
        {
        }
    }

    public class RseEngineManagerWrapper : StreamingEngineManagerWrapper, IRseEngineManagerWrapper
    {
        public GEVCamera ConnectedDevice
        {
            get { return _engineMananger.ConnectedDevice; }
        }

        public bool ProcessAvailableCameraTimerEvents
        {
            get { return _engineMananger.ProcessAvailableCameraTimerEvents; }
            set { _engineMananger.ProcessAvailableCameraTimerEvents = value; }
        }

        public bool HasWebUI()
        {
            // Needs an open connection, because ConnectedDevice is dereferenced without a check.
            return _engineMananger.HasWebUI(ConnectedDevice.Device);
        }

        public RseEngineManagerWrapper() :base()
        {
        }
    }

    public class StreamingEngineManagerWrapper : EngineManagerWrapper, IStreamingEngineManagerWrapper
    {
        protected EngineManager _engineMananger;
                
        public StreamingEngineManagerWrapper() : base()
        {
            // Start is called only when no instance exists, so constructing several wrappers
            // reuses the running engine instead of starting another.
            if (StreamingCameraEngine.Instance == null)
            {
                StreamingCameraEngine.Start();
            }

            _engineMananger = StreamingCameraEngine.Instance;
        }

        /// <summary>
        /// Reports UNINITIALIZED whenever Engine is null instead of throwing.
        /// </summary>
        public EngineState EngineState { get { return Engine?.EngineState ?? EngineState.UNINITIALIZED; } }

        public bool IsEngineAvailable => Engine != null;

        public Camera_Interface Engine { get => _engineMananger.Engine; }

        public bool CameraScanningActive => _engineMananger.CameraScanningActive;

        /// <summary>
        /// Get a list of all the currently available Tools which are connected to the App through USB/ Ethernet
        /// </summary>
        public IList<IGEVCameraWrapper> GetAvailableTools()
        {
            // A new list of new wrappers is built on each call, so results from earlier calls are
            // not updated in place.
            IList<IGEVCameraWrapper> returnlist = new List<IGEVCameraWrapper>();

            foreach (var tool in _engineMananger.GetCurrentGevCameras())
            {
                IGEVCameraWrapper toolWrapper = new GEVCameraWrapper(tool);
                returnlist.Add(toolWrapper);
            }

            return returnlist;
        }

        public void OpenCameraConnection(IGEVCameraWrapper device)
        {
            _engineMananger.OpenCameraConnection(device.GEVCamera);
        }

        public void CloseCameraConnection()
        {
            if (_engineMananger != null && _engineMananger.Engine != null)
            {
                _engineMananger.CloseCameraConnection();
            }
        }

        public void StopScanning()
        {
            try
            {
                //To Stop Scanning for Tools
                if (StreamingCameraEngine.Instance != null)
                {
                    // Stops the static engine shared by all wrappers. Failures are logged and
                    // swallowed, so callers are not interrupted.
                    StreamingCameraEngine.Stop();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("StreamingEngineManagerWrapper Unload", ex);
            }
        }

        public void StartScanning()
        {
            _engineMananger.StartScanning();
        }

        public bool IsEngineConnected()
        {
            return _engineMananger.IsEngineConnected();
        }
    }

}
