/*
 * Declares the internal, path-addressed set of streamable device operations: live view, GUI input,
 * mode, radio and boot settings, reset and reboot, raw peek and poke, camera settings and
 * screenshots. Each call names its target with a resource path string. Most calls also take a
 * protocol and token that default to null, so callers can leave them out. StartStreaming,
 * GetDevType and GetVersion take neither. GetDevType and GetVersion return the
 * CoreLibrary_DeviceType and CameraVersionInfo types that StartStreaming and
 * IBitMapProvider.GetBitmap take.
 */
using BriviFen.Models;
using BriviFen.Models.Default;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace BriviFen.FileSystems
{
    internal interface IStreamableFileCrud : IFileCrud
    {
        void SetOverLay(string path);

        DeviceMode SetMode(string resourcepath, DeviceMode value, string protocol = null, string token = null);

        DeviceMode GetCameraMode(string resourcePath, string protocol = null, string token = null);

        void EnableBootImmediate(string resourcePath, bool enable, string protocol = null, string token = null);

        Task StartStreaming(Action<Bitmap> invokeAction, string resourcepath,
            CancellationToken cancellationToken, CoreLibrary_DeviceType deviceType, CameraVersionInfo version);

        /// <summary>
        /// This overload carries a pointer position and the next one carries a key code. Both share
        /// the name PostGUIEventKey, so overload resolution chooses by the type of the third
        /// argument.
        /// </summary>
        void PostGUIEventKey(string resourcePath, GUIAction action, PointF point, string protocol = null, string token = null);

        void PostGUIEventKey(string resourcePath, GUIAction action, Qt_Keymapping key, string protocol = null, string token = null);

        void PostGUIEvent_ResetGUI(string resourcePath, string protocol = null, string token = null);

        void Reset(string resourcePath, string protocol = null, string token = null);

        void Reboot(string resourcePath, string protocol = null, string token = null);

        void EnableRadio(string resourcePath, CameraRadioType radio, bool enable, string protocol = null, string token = null);

        /// <summary>
        /// The address is a signed int, but the result is an unsigned 32-bit word, the same uint
        /// type that Poke writes.
        /// </summary>
        uint PeekUInt32(string resourcePath, int address, string protocol = null, string token = null);

        void Poke(string resourcePath, int address, uint value, string protocol = null, string token = null);

        string GetCameraSetting(string resourcePath, string settingName, string protocol = null, string token = null);

        /// <summary>
        /// The type string states how the value is to be read; ISelmetraStreamableDevice defaults it
        /// to "string".
        /// </summary>
        string SetCameraSetting(string resourcePath, string settingName, string value, string type,
            string protocol = null, string token = null);

        byte[] GetGUIScreenshotBuffer(string resourcePath, GUIOverlayType overlayType, string protocol = null, string token = null);


        CoreLibrary_DeviceType GetDevType(string resourcepath1, string resourcepath2);

        CameraVersionInfo GetVersion(string resourcepath);

    }
}
