/*
 * Provides the shared base for streaming thermal camera tool types. It maps the user's temperature
 * unit setting to the camera SDK's unit value and starts or stops camera scanning through an
 * engine manager wrapper. It also runs a modal remote-streaming dialog. Derived types assign
 * _streamingEngineManagerWrapper and override CreateViewModel to supply the image source model the
 * dialog displays. LaunchRemoteStreaming raises IsRemoteDisplayAndAnalysisOpen for its whole run,
 * and derived discovery code reads that flag to skip polling. CameraCommunicationInProgress
 * reports true when scanning is stopped, and setting it toggles scanning.
 */
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.OpenAccessWrapper.Interface;
using ZenmeRex.Services.ProcessExecutor;
using ZenmeRex.Services.Settings;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils.Interface;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using ThermalImaging.Plugin.ViewModels;

namespace ThermalImaging.Plugin.ToolTypes
{
    public abstract class BaseStreamingToolType : ThermalImagingToolTypeBase<Selmetra.Thermography.SmartView.StreamingPlugIn.StreamingPlugIn>
    {
        protected readonly object _lockingObject = new object();

        protected readonly IUIVisualizerService _uiVisualizerService;

        protected readonly ISettingsManager _settingsManager;

        /// <summary>
        /// The parameterless constructor leaves this null, so a derived type assigns it;
        /// IsConnected and LaunchRemoteStreaming use it without a null check.
        /// </summary>
        protected IStreamingEngineManagerWrapper _streamingEngineManagerWrapper;

        protected ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models.BaseStreamingImageSourceModel streamingModel = null;

        protected RemoteDisplayPhantomViewModel remoteDisplayPhantomViewModel;

        /// <summary>
        /// True for the whole of LaunchRemoteStreaming, including when it fails, and cleared in its
        /// finally block.
        /// </summary>
        protected bool IsRemoteDisplayAndAnalysisOpen = false;
        private bool _enableUpdateFromMenu = false;
        private bool _checkingForFirmware = false;

        /// <summary>
        /// Kelvin is the fallback when no settings manager is resolved or the setting is neither
        /// Celsius nor Fahrenheit; for example, Fahrenheit yields DEGREES_F_XBT.
        /// </summary>
        protected Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT GetTemperatureUnit()
        {
            var specifiedUnit = _settingsManager?.SpecifiedTemparatureUnit;
            var unit = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.KELVIN_XBT;
            if (specifiedUnit == TemparatureUnit.Celsius) unit = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.DEGREES_C_XBT;
            else if (specifiedUnit == TemparatureUnit.Fahrenheit) unit = Selmetra.Thermography.IRAccess.ProtocolBuffers.TEMP_UNIT.DEGREES_F_XBT;

            return unit;
        }

        /// <summary>
        /// Resolves the dialog and settings services from the Catel service locator and leaves the
        /// engine manager wrapper for the derived class to set.
        /// </summary>
        public BaseStreamingToolType() : base(new Selmetra.Thermography.SmartView.StreamingPlugIn.StreamingPlugIn(), 3000)
        {
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _settingsManager = ServiceLocator.ResolveType<ISettingsManager>();
        }

        /// <summary>
        /// This constructor resolves no services, so the dialog service and settings manager stay
        /// null and GetTemperatureUnit returns Kelvin.
        /// </summary>
        public BaseStreamingToolType(IStreamingEngineManagerWrapper streamingEngineManagerWrapper, ITimerWrapper timerWrapper, double interval)
            : base(timerWrapper, 3000)
        {
            _streamingEngineManagerWrapper = streamingEngineManagerWrapper;
        }

        /// <summary> Creates a view model from the engine manager. </summary>
        /// <returns></returns>
        protected virtual BaseStreamingImageSourceModel CreateViewModel()
        {
            return null;
        }

        #region IToolType Members

        public override bool CanRemoteControl
        {
            get
            {
                return false;
            }
        }

        public override bool CheckingForFirmware
        {
            get
            {
                return _checkingForFirmware;
            }
            set
            {
                _checkingForFirmware = value;
            }
        }

        public override bool EnableUpdateFromMenu
        {
            get
            {
                return _enableUpdateFromMenu;

            }
            set
            {
                _enableUpdateFromMenu = value;
            }
        }

        public override string Firmware
        {
            get
            {
                return string.Empty;
            }
        }

        public override bool SupportsDelete
        {
            get
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// This is true if we are performing an operation on the streaming camera
        /// 
        /// This will pause scanning.  You only want to pause scanning when missing calls 
        /// into the camera interface are not affecting measuring.  This should not be set
        /// when processing a measurement.
        /// </summary>
        protected bool CameraCommunicationInProgress
        {
            // Reads as the inverse of the wrapper's scanning flag, and false when no wrapper is
            // set.
            get
            {
                if (_streamingEngineManagerWrapper != null)
                {
                    return !_streamingEngineManagerWrapper.CameraScanningActive;
                }
                return false;
            }
            // True stops scanning and false restarts it; without a wrapper the assignment has no
            // effect.
            set
            {
                if (_streamingEngineManagerWrapper != null)
                {
                    if (value)
                    {
                        _streamingEngineManagerWrapper.StopScanning();
                    }
                    else
                    {
                        _streamingEngineManagerWrapper.StartScanning();
                    }
                }
            }
        }

        public override void LaunchRemoteStreaming(ITool tool)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("Pausing scan for cameras");
                IsRemoteDisplayAndAnalysisOpen = true;

                // When the engine is unavailable no dialog appears, but the finally block still
                // closes the connection and clears the open flag.
                if (_streamingEngineManagerWrapper.IsEngineAvailable)
                {
                    ZenmeRexLogger.Logger.LogDebug("LaunchRemoteStreaming start");
                    ZenmeRexLogger.Logger.LogDebug("Before engineMananger OpenCameraConnection");

                    _streamingEngineManagerWrapper.OpenCameraConnection(tool.Device as IGEVCameraWrapper);

                    ZenmeRexLogger.Logger.LogDebug("After engineMananger OpenCameraConnection");

                    // emplyed tools tend to stall when first starting streaming.  This addresses the issue.
                    Thread.Sleep(3000);

                    // The cast below yields null for any model that is not a
                    // LiveStreamingImageSourceModel.
                    var cameraEngine = CreateViewModel();
                    var viewModel = new RemoteDisplayPhantomViewModel(cameraEngine as LiveStreamingImageSourceModel, tool.ToolType as ZenmeRex.Services.Tools.IRemoteToolType);
                    var result = _uiVisualizerService.ShowDialog(viewModel);

                    viewModel.Dispose();
                    ZenmeRexLogger.Logger.LogDebug("LaunchRemoteStreaming exit");
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LaunchRemoteStreaming", ex);
            }
            finally
            {
                ZenmeRexLogger.Logger.LogDebug("Resuming scan for cameras");
                // Runs on every exit path, so the connection is released and polling can resume
                // even after an exception.
                _streamingEngineManagerWrapper.CloseCameraConnection();
                IsRemoteDisplayAndAnalysisOpen = false;
            }
        }

        public override bool IsConnected()
        {
            if (_streamingEngineManagerWrapper.EngineState == Selmetra.Thermography.IRAccess.Streaming.EngineState.Connected)
                return true;

            return false;
        }
    }
}
