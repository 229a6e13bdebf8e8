using BriviFen.Plugins;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace BriviFen.Models
{
    /// <summary>
    /// Adds live view, GUI input and low-level device commands to ISelmetraDevice. These overloads
    /// have no protocol or token parameters.
    /// </summary>
    public interface ISelmetraStreamableDevice : ISelmetraDevice
    {
        /// <summary>
        /// Each decoded frame is delivered through invokeAction until the token is cancelled.
        /// MirrorMode selects which layers are mirrored.
        /// </summary>
        Task StartStreaming(Action<Bitmap> invokeAction, MirrorMode mode, CancellationToken cancellationToken);
        /// <summary>
        /// Sets/Gets the device mode (Remote or Local).
        /// </summary>
        /// <value>Enum set</value>
        DeviceMode Mode { get; set; }

        /// <summary>
        /// Key events use Qt_Keymapping codes, and mouse events use a PointF position.
        /// </summary>
        void PostGUIEventKey(GUIAction action, Qt_Keymapping key);

        void PostGUIEvent_Mouse(GUIAction action, PointF point);

        void PostGUIEvent_ResetGUI();
        /// <summary>
        /// Resets the Zenmerex device. On Rosetta, this will result in an reset of the device mode into default value configured in the settings menu. On Selmetra engine, both Selmetra Connect and the application that the engine runs into will be handled.
        /// </summary>
        void Reset();

        /// <summary>
        /// Reboots the Zenmerex device.
        /// </summary>
         void Reboot();

        /// <summary>
        /// Enable / Disables an radio option - Wifi or Bluetooth or CNX.
        /// </summary>
        /// <param name="radio"></param>
        /// <param name="enable"></param>
        void EnableRadio(CameraRadioType radio, bool enable);


        /// <summary>
        /// Enable or Disables the Boot Immediately setting
        /// </summary>
        /// <param name="enable"></param>
        void EnableBootImmediate(bool enable);

        /// <summary>
        /// Get the current Camera mode from the camera. Camera mode can be changed in the configuration (settings.json - default Mode).
        /// The mode on camera can change on run time when user selects the mode from the Camera local UI. So, App can call this API to read the current camera mode
        /// </summary>
        /// <returns></returns>
        DeviceMode GetCameraMode();

        /// <summary>
        /// Set the mode LOCAL or REMOTE. If device is Engine => REMOTE ELSE => LOCAL.
        /// This also considers the Mode.debug value and replaces Rosetta with Gemini.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        void SetCameraMode(DeviceMode mode);

        /// <summary>
        /// Read at some device specific URL location at 32 bit value.
        /// The purpose of this call is to ask for a re-assuring check of device performance analysis.
        /// </summary>
        /// <param name="address">32 bit integer.</param>
        /// <returns></returns>
        uint PeekUInt32(int address);

        /// <summary>
        /// Write to the specified address with 32 bit value. The purpose of this call is to execute side-effect commands on a device. This may be used for example to trigger menu on displayed item or modify Camera brightness.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="value"></param>
        void Poke(int address, uint value);

        /// <summary>
        /// Get the value of the specified camera setting.
        /// </summary>
        /// <param name="settingName"></param>
        /// <returns></returns>
        string GetCameraSetting(string settingName);

        /// <summary>
        /// Set a camera setting and get response. Passed as a string, one can set it as a string, integer or floating point.
        /// IF the target setting is an integer and the string passed in can't be converted to an int, a arg exception is thrown.
        /// Same goes for float.
        /// </summary>
        /// <param name="settingName">Name of the camera setting to set</param>
        /// <param name="value">String structure optionaly forming Integer or Floating pint value.</param>
        /// <param name="type">Optional parameter. Default means string.</param>
        /// <returns>New value of the camera setting.</returns>
        string SetCameraSetting(string settingName, string value, string type = "string");

        /// <summary>
        /// Retrieve GUI screen shot at device in raw bitmap format. Supported OSD type are GUI, graphics, all
        /// </summary>
        /// <param name="overlayType"></param>
        /// <returns></returns>
        byte[] GetGUIScreenshotBuffer(GUIOverlayType overlayType);

    }
}
