/*
 * Abstracts a manager for Gemini cameras. It lists available cameras as ISsdpDeviceWrapper, on
 * demand through RefreshAvailableCamerasCollection or the async refresh, and repeatedly through a
 * Windows Forms timer. It opens or closes a connection to one camera, with an optional PIN, and
 * exposes the connected camera as an IGeminiEngineWrapper. It also starts firmware updates and
 * handles calibration certificate checks and downloads.
 */
using BriviFen.Models.Default;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace ZenmeRex.OpenAccessWrapper.Gemini.Interface
{
    public interface IGeminiEngineManagerWrapper : IDisposable
    {
        bool WiFiRadioIsActive { get; set; }
        Timer RefreshAvailableCameraTimer { get; }
        int AvailableCamerasCount { get; }
        EngineState EngineState { get; }
        bool ProcessAvailableCameraTimerEvents { get; set; }
        bool CameraScanningActive { get; set; }
        IGeminiEngineWrapper Engine { get; }
        void CloseCameraConnection();
        string GetDeviceInfo(bool verbose);
        string Hello();
        bool IsCameraIPAddressWiFi();
        void OpenCameraConnection(ISsdpDeviceWrapper device);
        void OpenCameraConnection(ISsdpDeviceWrapper device, string cameraPIN);
        Collection<ISsdpDeviceWrapper> RefreshAvailableCamerasCollection();
        void RefreshAvailableCamerasList_Async();
        /// <summary>
        /// The signature matches EventHandler, so the method can be attached directly to the Tick
        /// event of RefreshAvailableCameraTimer.
        /// </summary>
        void RefreshAvailableCamerasTimerEventProcessor(object sender, EventArgs e);
        void Restart();
        void StartRefreshingAvailableCamerasList();
        void StopRefreshingAvailableCamerasList();

        event EventHandler FirmwareUpdateFormClosed;
        void UpdateFirmWareForm(System.IO.MemoryStream zipFilestream, VersionInfo availableFirmwareVersion, CameraVersionInfo cameraFirmwareVersion);
        bool CheckCalCertificate();
        bool DownloadCalCertFromCameraClick(ISsdpDeviceWrapper device, string fileName);
        /// <summary>
        /// Takes the raw SsdpDevice rather than the ISsdpDeviceWrapper used by
        /// OpenCameraConnection, so callers holding a wrapper pass its Device property.
        /// </summary>
        bool IsPINCodeRequired(SsdpDevice ssdpDevice);
    }
}
