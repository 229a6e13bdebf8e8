/*
 * Discovers RSE cameras by polling the engine manager and turns the first found device into a
 * tool. It raises connect and disconnect events as the camera appears or vanishes and opens the
 * camera's web page for remote display. GetAvailableTools drives discovery and calls CreateTool,
 * which waits briefly for the engine and then calls PrepareToolFromDevice. Polling is skipped
 * while the base streaming dialog is open. LaunchRemoteDisplay pauses the wrapper's timer-event
 * processing around its work and restarts scanning afterwards.
 */
using Selmetra.Thermography.IRAccess.Streaming;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin.Models;
using ZenmeRex.OpenAccessWrapper.Default;
using ZenmeRex.OpenAccessWrapper.Interface;
using ZenmeRex.Services.ProcessExecutor.Default;
using ZenmeRex.Services.ProcessExecutor.Interface;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace ThermalImaging.Plugin.ToolTypes
{
    /// <summary>
    /// This tool type deals with RSE cameras.
    /// </summary>
    public class RseToolType : BaseStreamingToolType
    {
        private IRseEngineManagerWrapper _rseEngineManagerWrapper;

        /// <summary>
        /// Keeps a nested call from starting a second creation while one is running; it is reset in
        /// finally even when creation throws.
        /// </summary>
        private bool _createToolInProgress = false;

        private void CreateTool(IGEVCameraWrapper device)
        {
            if (_createToolInProgress) return;

            _createToolInProgress = true;

            ZenmeRexLogger.Logger.LogDebug("RseToolType: CreateTool enter");
            try
            {
                // Rechecks availability up to twice, 100 ms apart, so the wait is at most about
                // 200 ms before giving up.
                int loopCount = 2;
                bool available = _streamingEngineManagerWrapper.IsEngineAvailable;
                while (loopCount > 0 && !available)
                {
                    Thread.Sleep(100);
                    loopCount--;
                    available = _streamingEngineManagerWrapper.IsEngineAvailable;
                }

                if (_streamingEngineManagerWrapper.IsEngineAvailable)
                {
                    PrepareToolFromDevice(device);
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("RseToolType: Engine is null");
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Issue in CreateTool", ex);
            }
            finally
            {
                _createToolInProgress = false;
            }
        }

        private void PrepareToolFromDevice(IGEVCameraWrapper device)
        {
            ZenmeRexLogger.Logger.LogDebug("RseToolType: PrepareToolFromDevice enter");
            string name = device.UserDefinedName;
            
            Tool tool = null;

            // Only devices with no user-defined name and a serial beginning with RSE in any letter
            // case become tools; any other device is ignored.
            if (string.IsNullOrEmpty(name) && device.CameraSerial != null && device.CameraSerial.ToUpper().StartsWith("RSE"))
            {
                var serial = device.CameraSerial.Split('-');
                // The tool name is the text before the first hyphen; for example, RSE600-1234
                // gives RSE600, and a serial without a hyphen is used whole.
                name = serial[0];
                tool = new Tool(this, name, device.CameraSerial, CommunicationChannel.WiFi_AccessPoint, device, name, device.GEVCamera?.Device?.DiscoveryInfo.DeviceVersion);
                // Recording the tool here stops GetAvailableTools from creating it again on the
                // next poll.
                _connectedTools.Add(tool);
                RaiseOnToolsConnect(new List<ITool>() { tool });
            }
        }

        protected override BaseStreamingImageSourceModel CreateViewModel()
        {
            // The as cast passes null when the engine is not a StreamingCamera_Interface.
            LiveStreamingImageSourceModel model = new LiveStreamingImageSourceModel(_rseEngineManagerWrapper.Engine as StreamingCamera_Interface, GetTemperatureUnit());
            return model;
        }

        #region IToolType Members

        public RseToolType()
        {
            _rseEngineManagerWrapper = new RseEngineManagerWrapper();
            _streamingEngineManagerWrapper = _rseEngineManagerWrapper;
        }

        /// <summary>
        /// Injection path: the base receives the same wrapper, so base and derived members act on
        /// one object.
        /// </summary>
        public RseToolType(IRseEngineManagerWrapper rseEngineManagerWrapper, ITimerWrapper timerWrapper, double interval)
            : base(rseEngineManagerWrapper, timerWrapper, interval)
        {
            _rseEngineManagerWrapper = rseEngineManagerWrapper;
        }

        internal override void GetAvailableTools()
        {
            // Discovery pauses while the streaming dialog holds the camera connection.
            if (IsRemoteDisplayAndAnalysisOpen) return;

            if (_rseEngineManagerWrapper.CameraScanningActive)
            {
                var availableTools = _rseEngineManagerWrapper.GetAvailableTools();

                // With no camera found, a disconnect is raised for the serial of the first
                // connected tool only, and the whole list is then cleared.
                if (availableTools.Count < 1)
                {
                    if (_connectedTools.Count > 0)
                    {
                        RaiseOnToolsDisconnect(new List<string>() { _connectedTools[0].SerialNumber });
                        _connectedTools.Clear();
                    }

                }
                else
                {
                    // Only the first available camera is considered; a tool is created only when
                    // no connected tool already has its serial.
                    var tool = availableTools[0];

                    if (!_connectedTools.Exists(x => x.SerialNumber.Equals(tool.CameraSerial)))
                        CreateTool(tool);
                }
            }
            else
            {
                // When scanning is inactive, any connected tool is reported as disconnected,
                // because discovery cannot confirm it.
                if (_connectedTools.Any())
                {
                    RaiseOnToolsDisconnect(new List<string>() { _connectedTools[0].SerialNumber });
                    _connectedTools.Clear();
                }
            }
        }

        public override void LaunchRemoteDisplay()
        {
            // Returns without action when scanning is stopped.
            if (CameraCommunicationInProgress)
                return;

            if (_rseEngineManagerWrapper != null && _rseEngineManagerWrapper.ConnectedDevice != null)
            {
                // Suspends the wrapper's timer-driven camera processing while the web page is
                // opened; finally restores it.
                _rseEngineManagerWrapper.ProcessAvailableCameraTimerEvents = false;

                try
                {
                    if (_rseEngineManagerWrapper.HasWebUI())
                    {
                        string cameraIP = _rseEngineManagerWrapper.ConnectedDevice.Location;
                        var psi = new ProcessStartInfo();

                        // Opens the camera's index page at its reported location through the
                        // system's default handler for the URL.
                        psi.FileName = "http://" + cameraIP + "/index.html";
                        IProcessExecutor processExecutor = new ProcessExecutor();
                        processExecutor.StartProcess(psi);
                    }
                }
                catch (System.Net.WebException ex)
                {
                    // Only WebException is caught here; a message box appears for one specific
                    // HRESULT, and every such exception is logged.
                    int Code = Marshal.GetHRForException(ex);

                    if (Code == -2146233079)
                    {
                        string msg = "The camera connection has change from wired to WiFi or WiFi to wired.  Please wait one minute and try the operation again.";
                        MessageBox.Show(msg);
                    }

                    ZenmeRexLogger.Logger.LogException("LaunchRemoteDisplay", ex);
                }
                finally
                {
                    // Restarts scanning on every exit path through the property setter.
                    CameraCommunicationInProgress = false;
                    _rseEngineManagerWrapper.ProcessAvailableCameraTimerEvents = true;
                }
            }
        }

        public override void Unload()
        {
            try
            {
                // Closes the connection before scanning stops; any exception from these steps,
                // including the base unload, is logged instead of propagated.
                _rseEngineManagerWrapper.CloseCameraConnection();
                _rseEngineManagerWrapper.StopScanning();

                base.Unload();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RseToolType Unload", ex);
            }
        }

        #endregion
    }
}
