/*
 * Forwards calls to the GeminiCamera of a shared EngineManager, reading the manager's Engine
 * afresh on every access so it follows whatever connection the manager currently holds. Null
 * handling differs by member. Some return null through null-conditional calls, the file call and
 * the four-argument directory call log or return empty results, and the rest require an open
 * connection. Dispose only records a flag.
 */
using BriviFen.Models.Default;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using ZenmeRex.Logger;
using ZenmeRex.OpenAccessWrapper.Gemini.Interface;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Selmetra.Thermography.SmartView.GeminiPlugIn.GeminiCamera;
using static Selmetra.Thermography.SmartView.GeminiPlugIn.GeminiCamera.FilesystemRoot;

namespace ZenmeRex.OpenAccessWrapper.Gemini
{
    public class GeminiEngineWrapper : IGeminiEngineWrapper
    {
        private readonly EngineManager _engineManager;

        public GeminiEngineWrapper(EngineManager engineManager)
        {
            _engineManager = engineManager;
        }

        /// <summary>
        /// Not cached, so a closed or replaced connection is seen on the next access.
        /// </summary>
        public GeminiCamera Engine => _engineManager.Engine;

        public CameraCommunicationMode CameraMode
        {
            get => Engine.CameraMode;
            set => Engine.CameraMode = value;
        }

        public CoreLibrary_DeviceType DeviceType => Engine.DeviceType;

        /// <summary>
        /// Each read asks the camera for its engine info.
        /// </summary>
        public uint EngineFrameRate => Engine.GetEngineInfo().EngineFrameRate;

        /// <summary>
        /// Reads the serial of the device the camera is connected to, so a connection must be open.
        /// </summary>
        public string CameraSerial => Engine.CurrentConnectedDevice.CameraSerial;

        public JsonCameraInfo_Rev3 GetCameraInfo_Rev3()
        {
            return Engine?.GetCameraInfo_Rev3();
        }

        /// <summary>
        /// Two-argument form that always sends autorepeat as false.
        /// </summary>
        public void PostGUIEvent_Key(GUIAction press, Qt_Keymapping qt_Key_Right)
        {
            Engine.PostGUIEvent_Key(press, qt_Key_Right, false);
        }

        public void Reboot()
        {
            Engine.Reboot();
        }

        public Dictionary<string, string> GetRadioEnabled()
        {
            return Engine.GetRadioEnabled();
        }

        public void EnableRadio(EnableRadioForm.EnableType camRadioType)
        {
            Engine?.EnableRadio(camRadioType);
        }

        public void EnableBootImmediate(bool enable)
        {
            Engine.EnableBootImmediate(enable);
        }

        public bool GetFileContents_ToTempFile(string dirpath, int offset, int byteCount, string tempFilename)
        {
            // With no connection, the request is logged with its path and false is returned
            // instead of throwing.
            if (Engine == null)
            {
                ZenmeRexLogger.Logger.LogDebug("Gemini Engine is null: " + dirpath);
                return false;
            }

            return Engine.GetFileContents_ToTempFile(dirpath, offset, byteCount, tempFilename);
        }

        public void DeleteFile(FilesystemRoot root, string dirpath)
        {
            Engine.DeleteFile(root, dirpath);
        }

        public Dictionary<string, object> GetDirectoryContents(FilesystemRoot root, string dirpath, bool recurse, bool flattenResults)
        {
            if (Engine == null)
            {
                // Returns an empty dictionary, not null, when no camera is connected, so callers
                // can enumerate without a check.
                return new Dictionary<string, object>();
            }

            return Engine.GetDirectoryContents(root, dirpath, recurse, flattenResults);
        }

        public CameraVersionInfo GetCameraVersion(ISsdpDeviceWrapper device)
        {
            return Engine?.GetCameraVersion(device.Device);
        }

        public void PostGUIEvent_ResetGUI()
        {
            Engine.PostGUIEvent_ResetGUI();
        }

        public void PostGUIEvent_Key(GUIAction press, Qt_Keymapping qt_Key_L, bool autorepeat)
        {
            Engine.PostGUIEvent_Key(press, qt_Key_L, autorepeat);
        }

        public void PostGUIEvent_Mouse(GUIAction press, MouseEventArgs eventArgs)
        {
            Engine.PostGUIEvent_Mouse(press, eventArgs);
        }

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            // Only the flag is set; the shared manager is stopped by GeminiEngineManagerWrapper,
            // not released here.
            disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable

        private bool disposedValue;

        public Dictionary<string, CameraDirEntry> GetDirectoryContents(FilesystemRoot root, string dirpath)
        {
            // Unlike the four-argument overload, this returns null when no camera is connected.
            return Engine?.GetDirectoryContents(root, dirpath);
        }

        public void ToolAuthenticate(string cameraPin)
        {
            //Assign the pin the user was prompted to enter before authenticating the tool
            Engine.CameraPIN = cameraPin;
            // The PIN is set first so Authenticate uses it. An empty communications token
            // afterwards is only logged, not reported to the caller.
            Engine?.Authenticate();

            if (string.IsNullOrEmpty(Engine?.CameraCommsToken))
            {
                ZenmeRexLogger.Logger.LogDebug("GeminiEngineWrapper > ToolAuthenticate: Token Is Null Or Empty");
            }
        }
    }
}
