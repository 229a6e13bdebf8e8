/*
 * Wraps a connected GeminiCamera and exposes the engine, its communication mode, device type,
 * frame rate and serial. It also forwards remote calls to the camera: GUI key, mouse and reset
 * events, reboot, radio and boot settings, file system listing, reading and deletion, version
 * lookup and PIN authentication.
 */
using BriviFen.Models.Default;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Selmetra.Thermography.SmartView.GeminiPlugIn.EnableRadioForm;

namespace ZenmeRex.OpenAccessWrapper.Gemini.Interface
{
    public interface IGeminiEngineWrapper : IDisposable
    {
        GeminiCamera Engine { get; }
        GeminiCamera.CameraCommunicationMode CameraMode { get; set; }
        GeminiCamera.CoreLibrary_DeviceType DeviceType { get; }
        uint EngineFrameRate { get; }
        string CameraSerial { get; }
       
        JsonCameraInfo_Rev3 GetCameraInfo_Rev3();
        void PostGUIEvent_Key(GeminiCamera.GUIAction press, GeminiCamera.Qt_Keymapping qt_Key_Right);
        void Reboot();
        Dictionary<string, string> GetRadioEnabled();
        void EnableRadio(EnableType camRadioType);
        void EnableBootImmediate(bool enable);
        /// <summary>
        /// The call takes an offset and a byte count, so part of a camera file can be copied into
        /// the named temporary file.
        /// </summary>
        bool GetFileContents_ToTempFile(string dirpath, int offset, int byteCount, string tempFilename);
        void DeleteFile(GeminiCamera.FilesystemRoot root, string dirpath);
        /// <summary>
        /// One of two GetDirectoryContents overloads: this one adds recursion and flattening flags
        /// and returns object values, while the other returns CameraDirEntry values.
        /// </summary>
        Dictionary<string, object> GetDirectoryContents(GeminiCamera.FilesystemRoot root, string dirpath, bool recurse, bool flattenResults);
        CameraVersionInfo GetCameraVersion(ISsdpDeviceWrapper device);
        void PostGUIEvent_ResetGUI();
        void PostGUIEvent_Key(GeminiCamera.GUIAction press, GeminiCamera.Qt_Keymapping qt_Key_L, bool autorepeat);
        /// <summary>
        /// Takes Windows Forms MouseEventArgs, so local mouse events can be passed straight
        /// through.
        /// </summary>
        void PostGUIEvent_Mouse(GeminiCamera.GUIAction press, MouseEventArgs eventArgs);
        Dictionary<string, GeminiCamera.CameraDirEntry> GetDirectoryContents(GeminiCamera.FilesystemRoot root, string dirpath);
        void ToolAuthenticate(string cameraPin);
    }
}
