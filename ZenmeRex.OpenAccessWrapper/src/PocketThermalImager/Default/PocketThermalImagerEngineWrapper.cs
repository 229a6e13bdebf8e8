/*
 * Wraps the engine held by a shared engine manager and turns its exceptions into logged defaults.
 * A failure yields an empty string for the firmware version and serial number, an empty list for
 * the file hierarchy and false for a delete. One media device wrapper over the same manager is
 * created at construction and disposed in Dispose.
 */
using Selmetra.Thermography.SmartView.PTIToolPlugin;
using ZenmeRex.Logger;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface;
using System;
using System.Collections.Generic;

namespace ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default
{
    public class PocketThermalImagerEngineWrapper : IPocketThermalImagerEngineWrapper
    {
        private readonly IMediaDeviceWrapper _mediaDeviceWrapper;
        private readonly EngineManager _engineManager;
        public PocketThermalImagerEngineWrapper(EngineManager engineManager)
        {
            _engineManager = engineManager;
            _mediaDeviceWrapper = new MediaDeviceWrapper(_engineManager);
        }

        /// <summary>
        /// Read from the manager on every access instead of cached, so each call uses whichever
        /// engine the manager holds at that moment.
        /// </summary>
        public PTIToolEngine PTIToolEngine => _engineManager.Engine;
        public string DeviceFWVersion
        {
            get
            {
                try
                {
                    return PTIToolEngine.DeviceFWVersion;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in DeviceFWVersion", ex);
                }

                // An empty string can therefore mean a failed read or an engine that reported an
                // empty value; callers cannot tell the two apart.
                return string.Empty;
            }
        }
        public string DeviceSerialNumber
        {
            get
            {
                try
                {
                    return PTIToolEngine.DeviceSerialNumber;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in DeviceSerialNumber", ex);
                }

                return string.Empty;
            }
        }
        public IMediaDeviceWrapper PTITool_MediaDevice => _mediaDeviceWrapper;


        public List<string> RemoteCommand_GetFileHierarchy()
        {
            try
            {
                return PTIToolEngine.RemoteCommand_GetFileHierarchy();
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in RemoteCommand_GetFileHierarchy", ex);
            }

            // Each failure returns a new empty list, never null.
            return new List<string>();
        }

        public bool RemoteCommand_DELETE_FILE(string filename)
        {
            try
            {
                return PTIToolEngine.RemoteCommand_DELETE_FILE(filename);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in RemoteCommand_GetFileHierarchy", ex);
            }

            // False covers both an engine that reports the delete as failed and any exception
            // thrown on the way.
            return false;
        }

        public void Dispose()
        {
            _mediaDeviceWrapper.Dispose();
        }
    }
}
