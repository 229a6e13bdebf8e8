/*
 * Adapts one camera family to the application's tool model by pairing two device paths: a
 * streamable-device path found through _geminiToolHelper, and a per-call engine connection driven
 * by _engineManagerWrapper and _engineWrapper. Most operations try the streamable device first and
 * fall back to the engine. On the engine path each call sets _pin with GetPinForConnectedDevice,
 * opens a connection, does its work and closes the connection in a finally block. Discovery runs
 * from GetAvailableTools through TriggerToolConnectOrDisconnect to firmware retrieval and
 * CheckForFirmwareUpdates, which may download, PGP-verify and install a firmware package. Live
 * view, remote keys, file handling and radio activation all share these connection fields.
 */
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.GeminiPlugIn;
using Selmetra.Thermography.SmartView.WebUpdate;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.OpenAccessWrapper.Gemini;
using ZenmeRex.OpenAccessWrapper.Gemini.Interface;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using BriviFen;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Models.Response;
using BriviFen.Scanner.Default;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ThermalImaging.Plugin.Default;
using ThermalImaging.Plugin.Interfaces;
using ThermalImaging.Plugin.ViewModels;
using Catel.IoC;
using Catel.Services;
using PgpCore;
using Selmetra.Thermography.IRAccess.Utilities;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Net.Security;
using System.Xml;
using CameraDirEntry = Selmetra.Thermography.SmartView.GeminiPlugIn.GeminiCamera.CameraDirEntry;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace ThermalImaging.Plugin
{
    public class GeminiToolType : ThermalImagingToolTypeBase<GeminiPlugIn>
    {
        #region Private Members

        /// <summary>
        /// Manager for discovery and per-call connections; its OpenCameraConnection and
        /// CloseCameraConnection bracket the engine calls made below.
        /// </summary>
        private readonly IGeminiEngineManagerWrapper _engineManagerWrapper;
        /// <summary>
        /// Taken once from _engineManagerWrapper.Engine in the constructor. Code below tests this
        /// wrapper's Engine property, not the reference itself, to learn whether a connection is
        /// open.
        /// </summary>
        private readonly IGeminiEngineWrapper _engineWrapper;
        /// <summary>
        /// Used to clear the wait cursor on the UI thread before a SmartView download starts.
        /// </summary>
        private ZenmeRex.Utils.Interface.IAsyncUtilsSingleton _asyncUtilsSingleton;
        /// <summary>
        /// Display string of the camera's SOC version, such as "v2.49.3". CheckForFirmwareUpdates
        /// appends an up-to-date line to it, and ClearToolCollection resets it to null.
        /// </summary>
        private string _firmwareVersion;
        /// <summary>
        /// Last composed live-view frame; GetReDrwanBitmap sets it and Save writes it to disk.
        /// </summary>
        private Bitmap _bitmap;
        private readonly Catel.Services.IUIVisualizerService _uiVisualizerService;

        /// <summary>
        /// Created afresh by each ListenForFrames call and set back to null by StopListeneing,
        /// which acts only while it is non-null.
        /// </summary>
        private ILiveViewListenerWrapper _listenerWrapper;
        /// <summary>
        /// Background thread that runs StartListening; StopListeneing polls its IsAlive before
        /// dropping the listener.
        /// </summary>
        private Thread _listenerThread;
        /// <summary>
        /// Frame counters for the FPS estimate: Fusion counts imageType 0 frames and GUI counts
        /// imageType 1 frames. A value of -1 means the measurement window restarts on the next
        /// frame.
        /// </summary>
        private int _receivedFrameCount_Fusion;
        private int _receivedFrameCount_GUI;
        /// <summary>
        /// Flips between 0 and 1 each time GetReDrwanBitmap composes a frame.
        /// </summary>
        private int _bufferID;
        /// <summary>
        /// Set while the listener is being torn down. While it is true, the frame handler ignores
        /// frames and GetReDrwanBitmap returns null.
        /// </summary>
        private bool _stopping;
        /// <summary>
        /// Flipped by Play and cleared by Pause and Save. Incoming frames are recorded only while
        /// it is true.
        /// </summary>
        private bool _playing;
        /// <summary>
        /// Start of the current FPS window; it is reset when a frame arrives with the counters at
        /// -1.
        /// </summary>
        private DateTime _firstFrameTimestamp;
        /// <summary>
        /// osdImage holds the latest type-0 frame and osdText the latest type-1 overlay. Both must
        /// be non-null before a frame is composed into a buffer.
        /// </summary>
        private Bitmap osdImage, osdText, _buffer0, _buffer1;
        /// <summary>
        /// Version parsed from the server manifest by GetVersionFromServer; it is 0.0.0 when the
        /// manifest cannot be read.
        /// </summary>
        private VersionInfo availableFirmwareVersion = null;
        /// <summary>
        /// Versions read from the camera. SOCVersion drives the update decision, while
        /// EngineNIOSVersion and VideoFPGAVersion feed IsFirmwareInconsistent.
        /// </summary>
        private CameraVersionInfo cameraFirmwareVersion = null;
        /// <summary>
        /// Firmware package held between download and installation. For RED firmware it is replaced
        /// by the verified content, and it is null when the download or the verification fails.
        /// </summary>
        private MemoryStream zipFilestream = null;
        /// <summary>
        /// Set once the firmware update form has closed and camera scanning has restarted.
        /// </summary>
        private bool isupdatedFirmwareDownloaded = false;
        /// <summary>
        /// Backing field for EnableUpdateFromMenu. Assign it through the property so that a change
        /// notification is raised.
        /// </summary>
        private bool _enableUpdateFromMenu;
        private readonly IApplicationMessageService _messageService;
        private readonly IGeminiToolHelper _geminiToolHelper;
        private readonly IFeatureToggleService _featureToggleService;
        private bool _isRedFirmware = false;// is this a "Red" firmware (RED FW) instead of the older TR_TIX_512 or TR_TIX_512+ based avtech firmware.
        private IMembershipService _membershipService;
        /// <summary>
        /// Result of the last IsPINCodeRequired query; GetPinForConnectedDevice refreshes it before
        /// each connection.
        /// </summary>
        private bool _isPINCodeRequired;
        private IApplicationAuthenticationProvider _authProvider;
        /// <summary>
        /// Static, so every instance shares this one lock. SendHttpRequestAndReceiveTextResponse
        /// locks on it so that only one HTTP request runs at a time. The object is a Mutex, but it
        /// serves only as the target of a C# lock statement.
        /// </summary>
        private static Object _communicationsLock = new Mutex();
        /// <summary>
        /// PIN passed to OpenCameraConnection. Because the field is shared,
        /// GetPinForConnectedDevice must run just before each open. When a device needs no PIN, the
        /// value left from an earlier device is passed.
        /// </summary>
        private string _pin;
        /// <summary>
        /// Tool last handled by firmware retrieval or remote streaming. ListenForFrames looks up
        /// its streamable device, and CheckForFirmwareUpdates writes its FirmwareVersion.
        /// </summary>
        private ITool _tool;
        /// <summary>
        /// PGP public key text that GetNormalizedPublicKeyStream returns for firmware major version
        /// 7.
        /// </summary>
        private readonly string publicKeyString_REDFW_7_x_x;

        #endregion


        #region Event Handlers


        /// <summary>
        /// Handles connect events raised by _geminiToolHelper and forwards the incoming tools to
        /// the base class's connect event.
        /// </summary>
        private void GeminiToolHelper_OnToolsConnect(IList<ITool> tools, IList<ISelmetraDevice> selmetraDevices = null)
        {
            if (_connectedTools.Any())
            {
                foreach (ITool tool in tools)
                {
                    // remove existing saved tool
                    if (_connectedTools.Exists(x => x.SerialNumber.Equals(tool.SerialNumber) && x.Device is ISsdpDeviceWrapper))
                        _connectedTools.Remove(tool);
                }
            }

            // An empty list raises no event.
            if (tools.Any()) RaiseOnToolsConnect(tools);

        }

        /// <summary>
        /// Forwards disconnect serial numbers from _geminiToolHelper unchanged to the base event.
        /// </summary>
        private void GeminiHelper_OnToolsDisconnect(IEnumerable<string> tools)
        {
            RaiseOnToolsDisconnect(tools);
        }

        #endregion 

        #region ToolTypeBase events
        /// <summary>
        /// Reports whether the WiFi radio is on. A tool found as a streamable WiFi device is
        /// reported active without any query. Otherwise the engine is opened with the device's PIN,
        /// WiFiRadioIsActive is read and the connection is closed. A null tool, a tool without an
        /// ISsdpDeviceWrapper or a failed read gives false.
        /// </summary>
        protected override bool CurrentWiFiRadioActivationStatus(ITool tool)
        {
            if (tool == null)
                return false;

            // Try WiFi SDK first
            try
            {
                ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);
                if (wifiDevice != null)
                {
                    ZenmeRexLogger.Logger.LogDebug("CurrentWiFiRadioActivationStatus: WiFi SDK path");
                    return true; // for WiFi SDK, we can't query the status directly, so assume active
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CurrentWiFiRadioActivationStatus - WiFi SDK path failed", e);
            }

            //  Fallback to SmartView SDK
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return false;

            GetPinForConnectedDevice(ssdpDevice?.Device); // set _pin value

            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

            try
            {
                return _engineManagerWrapper.WiFiRadioIsActive;
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("CurrentRadioStatus", e);
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }

            return false;
        }

        /// <summary>
        /// Polls the manager for cameras and builds a Tool for each new one. Cameras whose serial
        /// is already in _connectedTools are skipped. Only USB tools go into newTools; WiFi
        /// access-point tools get an SSID but are not added. All found cameras, not only the new
        /// ones, go to TriggerToolConnectOrDisconnect so that tools whose camera has gone can be
        /// dropped. With no cameras, every saved tool is reported disconnected.
        /// </summary>
        internal override void GetAvailableTools()
        {            
            Collection<ISsdpDeviceWrapper> availableCameras = _engineManagerWrapper.RefreshAvailableCamerasCollection();
            if (_engineManagerWrapper.AvailableCamerasCount > 0)
            {
                List<ITool> newTools = new List<ITool>();
                
                foreach (ISsdpDeviceWrapper availableCamera in availableCameras)
                {
                    if (_connectedTools.Exists(x => x.SerialNumber.Equals(availableCamera.CameraSerial)))
                        continue;

                    // The camera serial is passed twice, and the two calibration-certificate
                    // methods of this class are passed in as callbacks.
                    Tool newTool = new Tool(this, 
                                            availableCamera.CameraSerial, 
                                            availableCamera.CameraSerial, 
                                            GetCommunicationChannel(availableCamera.CommChannel), 
                                            availableCamera,
                                            DownloadCameraCalibrationCertificate,
                                            CheckIfCalibrationCertificateExists,
                                            GetModel(availableCamera.CameraSerial));

                    // set WIFI SSID Name for WIFI tools
                    if (newTool.Channel == CommunicationChannel.WiFi_AccessPoint)
                    {
                        newTool.WirelessId = GeminiUtils.GetCameraSsid(availableCamera);
                    }
                    if (newTool.Channel == CommunicationChannel.USB) // Version info does not work over wifi.
                    {
                        newTools.Add(newTool);
                        ZenmeRexLogger.Logger.LogDebug("GeminiToolType > GetAvailableTools > Tool available: " + availableCamera.CameraSerial);
                    }
                }

                // Check versions, update the UI if firmware updates are available
                CheckingForFirmware = false;
                // CheckingForFirmware was cleared just above, so the first CheckForFirmwareUpdates
                // of this pass runs. That call sets the flag again, so later cameras in the same
                // pass return early from their own check.
                TriggerToolConnectOrDisconnect(newTools, availableCameras);
            }
            else
            {
                CheckingForFirmware = false;
                // Reports every saved tool as disconnected and clears the firmware state; nothing
                // happens if no tools are saved.
                ClearToolCollection();
            }
        }

        /// <summary>
        /// Resolves the serial of a camera advertised as "Non-authenticated". It fetches
        /// /camera/caminfo over HTTPS from the device's Location and copies camera_serial_number
        /// into the wrapper. Cameras with any other serial are left alone. If the parsed JSON lacks
        /// a key that is read, a KeyNotFoundException reaches the caller.
        /// </summary>
        private void GetCameraSerial(ISsdpDeviceWrapper ssdpDevice)
        {
            JsonCameraInfo_Rev3 camInfo = null;

            if (ssdpDevice.CameraSerial == "Non-authenticated")
            {
                string url = "https://" + ssdpDevice.Location;
                string camInfoUrl = url + "/camera/caminfo";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(camInfoUrl);
                request.ProtocolVersion = HttpVersion.Version11;
                request.Method = "GET";
                request.ServerCertificateValidationCallback += delegate { return true; };
                // Yields an empty string when the request fails.
                string st = SendHttpRequestAndReceiveTextResponse(request);
                Dictionary<string, string> info = deserializeVersionsToDictionary(st);

                if (info != null)
                {
                    camInfo = new JsonCameraInfo_Rev3();
                    camInfo.camera_serial_number = info["camera_serial_number"];
                    string camera_hardware_config = info["camera_hardware_config"];
                    ssdpDevice.CameraSerial = info["camera_serial_number"];
                }
            }
        }

        /// <summary>
        /// Sends the request while holding _communicationsLock, with Accept set to JSON, and
        /// returns the trimmed response body. Every exception is swallowed, including a failed
        /// connection or the WebException that GetResponse throws on an error status, and the
        /// result is then an empty string. Callers therefore see a failure only as empty text.
        /// </summary>
        private string SendHttpRequestAndReceiveTextResponse(HttpWebRequest req)
        {
            /// check only one request is going for now. other call has to wait.
            string html = string.Empty;
            lock (_communicationsLock)
            {
                {
                    try
                    {
                        req.Accept = "application/json";

                        string resultString = string.Empty;

                        using (WebResponse resp = req.GetResponse())
                        {
                            if (resp == null)
                                throw new ArgumentNullException("The response to the HttpWebRequest was NULL");

                            using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                            {
                                resultString = sr.ReadToEnd().Trim();
                                resp.Close();
                                sr.Close();
                            }
                        }

                        html = resultString;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return html;
        }

        /// <summary>
        /// Parses a flat JSON object into string pairs; a nested object makes Newtonsoft throw.
        /// </summary>
        private static Dictionary<string, string> deserializeVersionsToDictionary(string st)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(st);
        }


        /// <summary>
        /// Opens an engine connection with the device's PIN and asks the camera whether a
        /// calibration certificate is stored. A tool without an ISsdpDeviceWrapper gives false. The
        /// finally closes the connection on every path, including that early return, and exceptions
        /// propagate to the caller.
        /// </summary>
        private bool CheckIfCalibrationCertificateExists(ITool tool)
        {
            try
            {
                ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
                if (ssdpDevice == null)
                    return false;

                GetPinForConnectedDevice(ssdpDevice?.Device); // setting pin based on devicetype
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                return _engineManagerWrapper.CheckCalCertificate();
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }
        }

        /// <summary>
        /// Hands the SSDP device and the target file name to the manager; a tool without an
        /// ISsdpDeviceWrapper gives false. No connection is opened here before the manager call.
        /// </summary>
        public bool DownloadCameraCalibrationCertificate(ITool tool, string fileName)
        {
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return false;

            return _engineManagerWrapper.DownloadCalCertFromCameraClick(ssdpDevice, fileName);
        }

        /// <summary>
        /// This method could be used for checking firmware version with activity indigator
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        public async Task<string> GetFirmwareVersionAsync(ITool tool)
        {
            // Without a helper, as when only the two-argument constructor has run, the result is
            // an empty string.
            if (_geminiToolHelper != null)
            {
                return await _geminiToolHelper.GetToolFirmwareVersionAsync(tool);

            }
            return string.Empty;

        }

        /// <summary>
        /// For each camera that has a matching new tool, reads the SOC firmware string into the
        /// tool, records the tool in _tool, then runs CheckForFirmwareUpdates for that camera. The
        /// exception handler wraps the whole loop, so one failing camera stops processing of the
        /// cameras after it.
        /// </summary>
        private void RetriveCameraFirmwareVersion(List<ITool> newTools, Collection<ISsdpDeviceWrapper> availableCameras)
        {
            try
            {
                ZenmeRexLogger.Logger.LogDebug("RetriveCameraFirmwareVersion Started");
                foreach (ISsdpDeviceWrapper availableCamera in availableCameras)
                {
                    // Check if Device is available

                    if (newTools.Exists(x => x.SerialNumber.Equals(availableCamera.CameraSerial)))
                    {
                        //Update Firmware version info into Tools
                        ITool tool = newTools.FirstOrDefault(y => y.SerialNumber.Equals(availableCamera.CameraSerial));
                        if (tool != null)
                        {
                            // Set before the firmware is read, because CheckForFirmwareUpdates
                            // writes to _tool when it has to fetch the version again.
                            _tool = tool;
                            tool.FirmwareVersion = GetCameraFirmware(availableCamera);
                            ZenmeRexLogger.Logger.LogDebug("RetriveCameraFirmwareVersion Firmware Version : " + tool.FirmwareVersion);
                        }

                        CheckForFirmwareUpdates(availableCamera);
                    }

                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Tool Connection Lost in the middle", ex);
            }
            ZenmeRexLogger.Logger.LogDebug("RetriveCameraFirmwareVersion Completed");
        }

        /// <summary>
        /// clear all saved tools in _connectedTools object
        /// </summary>
        private void ClearToolCollection()
        {
            if (_connectedTools.Any()) // Raise a disconnect event if the Tool is unplugged from PC
            {
                IList<string> disConnectedDeviceSerialNumber = new List<string>();

                _connectedTools.ForEach(x => { disConnectedDeviceSerialNumber.Add(x.SerialNumber); });

                // Serials were collected before the list is cleared, so the disconnect event still
                // carries them.
                _connectedTools.Clear();
                RaiseToolDisconnect(disConnectedDeviceSerialNumber);

                //Reset firmware field as Device is Disconnected
                _firmwareVersion = null;
                cameraFirmwareVersion = null;
                // Clearing this raises a property change, so the menu's update entry is turned
                // off.
                EnableUpdateFromMenu = false;
            }
        }

        /// <summary>
        /// Adds the new tools and sets _pin from the first new tool. It then reads firmware
        /// versions, which may also run the update check and prompt, and raises the connect event.
        /// Next, each saved tool whose serial no longer appears among availableCameras is removed.
        /// The walk runs backwards so that RemoveAt does not shift entries not yet visited. The
        /// removed serials go out as one disconnect event.
        /// </summary>
        private void TriggerToolConnectOrDisconnect(List<ITool> newTools, Collection<ISsdpDeviceWrapper> availableCameras)
        {
            if (newTools.Any())
            {
                _connectedTools.AddRange(newTools);

                if (newTools[0].Device is ISsdpDeviceWrapper)
                {
                    ISsdpDeviceWrapper ssdpDevice = newTools[0].Device as ISsdpDeviceWrapper;
                    GetPinForConnectedDevice(ssdpDevice.Device); // setting pin based on devicetype
                }

                // Get camera firmware versions
                RetriveCameraFirmwareVersion(newTools, availableCameras);

                // Raise event to notify connect
                RaiseOnToolsConnect(newTools);
            }

            // Remove from selection
            IList<string> disConnectedDeviceSerialNumber = new List<string>();

            for (int i = _connectedTools.Count - 1; i >= 0; i--)
            {
                if (!availableCameras.Any(x => x.CameraSerial.Equals(_connectedTools[i].SerialNumber)))
                {
                    disConnectedDeviceSerialNumber.Add(_connectedTools[i].SerialNumber);
                    _connectedTools.RemoveAt(i);
                }
            }

            RaiseToolDisconnect(disConnectedDeviceSerialNumber);
        }

        /// <summary>
        /// Raise a disconnect event if the Tool is unplugged from PC
        /// </summary>
        /// <param name="disConnectedDeviceSerialNumber"></param>
        private void RaiseToolDisconnect(IList<string> disConnectedDeviceSerialNumber)
        {
            // An empty list raises no event.
            if (disConnectedDeviceSerialNumber.Any())
                RaiseOnToolsDisconnect(disConnectedDeviceSerialNumber);
        }       

        /// <summary>
        /// Shows the modal download form for the given URL. The form's stream is returned only when
        /// the dialog ends with OK; any other result gives null. The form is disposed once the
        /// stream reference has been taken.
        /// </summary>
        private MemoryStream GetFirmwareFilesFromServer(string address)
        {
            MemoryStream fileStream = null;
            FirmwareDownloadForm form = new FirmwareDownloadForm(address);
            DialogResult res = form.ShowDialog();

            if (form.DialogResult == DialogResult.OK)
            {
                fileStream = form.DownloadedFileStream;
            }
            form.Dispose();

            return fileStream;
        }

        /// <summary>
        /// Normalizes line endings to LF (\n) for consistent PGP verification.
        /// </summary>
        private static string NormalizeLineEndings(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Only CRLF pairs are rewritten, so "a\r\nb" becomes "a\nb" while a lone "\r" stays.
            // Null and empty input both give an empty string.
            return input.Replace("\r\n", "\n");
        }

        /// <summary>
        /// Returns the normalized public key stream for the given firmware version.
        /// For REDFW_7.x.x, returns the REDFW_7.x.x public key.
        /// For all other versions, returns an empty stream.
        /// </summary>
        public MemoryStream GetNormalizedPublicKeyStream(VersionInfo fwVersion)
        {
            if (fwVersion == null)
                return new MemoryStream();

            string keyString = string.Empty;

            switch (fwVersion.Major)
            {
                case 7:
                    keyString = publicKeyString_REDFW_7_x_x;
                    break;
                default:
                    // No Gemini Public Keys available yet for other versions.
                    keyString = string.Empty;
                    break;
            }

            string normalizedKey = NormalizeLineEndings(keyString);
            // Encoding.ASCII turns any non-ASCII character of the key text into '?'. The stream is
            // returned at position 0, and the caller disposes it.
            var stream = new MemoryStream(Encoding.ASCII.GetBytes(normalizedKey));
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Authenticates a RED firmware update package using OpenPGP (GnuPG).
        /// For REDFW_7_x_x (or any RED firmware), the public key of this app
        /// is used to verify the firmware update ZIP.
        /// </summary>
        /// <param name="fwVersion">
        /// Firmware version info read from the server manifest.
        /// </param>
        /// <param name="encryptedFile">
        /// Firmware update package downloaded from the server.
        /// </param>
        /// <returns>
        /// A decrypted (unpackaged) file stream on success, or null on failure.
        /// </returns>
        private MemoryStream AuthenticateFirmwarePackage(VersionInfo fwVersion, MemoryStream encryptedFile)
        {
            if (encryptedFile == null)
                return null;

            // Only handle updates for RED firmware. For older cameras (Non-RED Firmwares) we still using the old firmware
            if (fwVersion == null || fwVersion.Major < 7)
            {
                ZenmeRexLogger.Logger.LogWarning("AuthenticateFirmwarePackage called for non-RED or unknown firmware version.");
                return null;
            }

            // Always rewind the encrypted stream before verification, so we always
            // verify the same, unmodified package bytes.
            encryptedFile.Position = 0;

            try
            {
				// The key stream is disposed when this block ends. outStream is created
				// separately, so it survives and can be returned.
				using (MemoryStream normalizedKeyStream = GetNormalizedPublicKeyStream(fwVersion))
                {
                    // An empty key stream ends verification here with null. The switch in
                    // GetNormalizedPublicKeyStream gives an empty key for every major version
                    // other than 7.
                    if (normalizedKeyStream.Length == 0)
                    {
                        ZenmeRexLogger.Logger.LogWarning("No public key available for this firmware major version.");
                        return null;
                    }

					var keys = new EncryptionKeys(normalizedKeyStream);
					PGP pgp = new PGP(keys);

                    MemoryStream outStream = new MemoryStream();
                    // Verify's result decides the outcome. A false result disposes outStream and
                    // returns null. Success rewinds outStream to 0 and hands it to the caller, who
                    // then owns it.
                    bool verifyResult = pgp.Verify(encryptedFile, outStream, useDetachedSignatureMode: false);

                    if (!verifyResult)
                    {
                        outStream.Dispose();
                        ZenmeRexLogger.Logger.LogWarning("Firmware package signature verification failed.");
                        return null;
                    }

                    outStream.Position = 0;
                    return outStream;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("AuthenticateFirmwarePackage", ex);
                return null;
            }
        }

        /// <summary>
        /// Reads the update manifest at address as XML: a Product element whose next element is
        /// Version, holding major, middle and minor elements in that order. Major and middle are
        /// narrowed to byte. For example major 3, middle 1 and minor 12 give version 3.1.12. Any
        /// failure gives 0.0.0, such as an unreachable address, a missing element or non-numeric
        /// text.
        /// </summary>
        private static VersionInfo GetVersionFromServer(string address)
        {
            try
            {
                XmlTextReader reader = new XmlTextReader(address);
                // DTD declarations are ignored rather than processed while reading.
                reader.DtdProcessing = DtdProcessing.Ignore;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;
                reader.MoveToContent();
                reader.ReadStartElement("Product");
                reader.ReadStartElement("Version");
                short major = short.Parse(reader.ReadElementString("major"));
                short middle = short.Parse(reader.ReadElementString("middle"));
                short minor = short.Parse(reader.ReadElementString("minor"));
                VersionInfo firmwareVersion = VersionInfo.New((byte)major, (byte)middle, minor);
                reader.Close();
                reader = null;
                return firmwareVersion;
            }
            catch (Exception)
            {
                return VersionInfo.New(0, 0, 0);
            }
        }

        /// <summary>
        /// True when the engine is connected and the camera versions are known, and the camera SOC
        /// version passes a floor check. It must then either compare positive against the server
        /// version through VersionInfo.Compare or be found inconsistent. The floor admits 1.0.x
        /// with x of 8 or more, any 1.y with y above 0, and any major above 1. So 1.0.7 is never
        /// offered an update, while 1.0.8 and 1.2.0 can be. Any exception reads as false.
        /// </summary>
        private bool UpdateAvailable
        {
            get
            {
                try
                {
                    //DONT force update for firmware that is away limit.
                    if (_engineManagerWrapper.EngineState == EngineState.CONNECTED && cameraFirmwareVersion != null)
                    {
                        VersionInfo cameraOverallFirmwareVersion = cameraFirmwareVersion.SOCVersion;
                        bool isValueCheck = false;

                        //made special check when gemini version is less than 1.8.0, since this version does not get updated
                        if (cameraOverallFirmwareVersion.Major == 1 && cameraOverallFirmwareVersion.Mid == 0 && cameraOverallFirmwareVersion.Minor >= 8)
                        {
                            isValueCheck = true;
                        }
                        if (cameraOverallFirmwareVersion.Major == 1 && cameraOverallFirmwareVersion.Mid > 0)
                        {
                            isValueCheck = true;
                        }
                        if (cameraOverallFirmwareVersion.Major > 1)
                        {
                            isValueCheck = true;
                        }

                        if (isValueCheck)
                        {
                            // availableFirmwareVersion is 0.0.0 when the manifest could not be
                            // read.
                            int compare = VersionInfo.Compare(cameraOverallFirmwareVersion, availableFirmwareVersion);

                            if (compare > 0)
                            {
                                return true;
                            }

                            if (IsFirmwareInconsistent(cameraOverallFirmwareVersion))
                            {
                                return true;
                            }
                        }
                    }
                }
                catch
                {

                }
                return false;
            }
        }

        /// <summary>
        /// Puts the camera in remote mode (true) or back in local mode (false); the delete paths
        /// call it around file removal. When a streamable device is found, its mode is set and true
        /// is returned without touching the engine. Otherwise the engine's mode is written and read
        /// back, and only a matching read-back returns true. Exceptions give false.
        /// </summary>
        private bool LockSDCard(bool flag)
        {
            bool retn = false;

            try
            {
                if (SetCameraModeForWifi(flag))
                {
                    // WiFi SDK fast path. 
                    return true; 
                }

                // send command to camera to lock the SD file system.
                GeminiCamera.CameraCommunicationMode mode = flag ? GeminiCamera.CameraCommunicationMode.remote : GeminiCamera.CameraCommunicationMode.local;
                _engineWrapper.CameraMode = mode;

                // confirm success.
                retn = _engineWrapper.CameraMode == mode;
            }
            catch (Exception)
            {

            }

            return retn;
        }

        /// <summary>
        /// Maps the discovery layer's channel to the tool's channel; values not listed default to
        /// USB.
        /// </summary>
        private CommunicationChannel GetCommunicationChannel(CameraCommChannel commChannel)
        {
            switch (commChannel)
            {
                case CameraCommChannel.USB:
                    return CommunicationChannel.USB;
                case CameraCommChannel.WIFI_AP:
                    return CommunicationChannel.WiFi_AccessPoint;
                case CameraCommChannel.WIFI_INFRASTRUCTURE:
                    return CommunicationChannel.WiFi_Infrastructure;
                case CameraCommChannel.CHANNEL_BT:
                    return CommunicationChannel.BuiltInUsb;
                default: // Default to USB
                    return CommunicationChannel.USB;
            }
        }

        /// <summary>
        /// Accepts only recognized image files under a DCIM folder on one of the three roots, with
        /// prefixes compared case-insensitively. "SD/DCIM/100/IR_0001.jpg" passes if FileUtils
        /// recognizes the name. "eMMC/Other/x.jpg", "." and ".." are rejected.
        /// </summary>
        private bool CheckFileName(string fileName)
        {
            if (fileName == "." || fileName == "..")
                return false;

            if (!fileName.StartsWith("eMMC/DCIM", StringComparison.CurrentCultureIgnoreCase) &&
                !fileName.StartsWith("SD/DCIM", StringComparison.CurrentCultureIgnoreCase) &&
                !fileName.StartsWith("USB/DCIM", StringComparison.CurrentCultureIgnoreCase))
                return false;

            if (!FileUtils.IsRecognizedImageFilename(fileName))
                return false;

            return true;
        }

        /// <summary>
        /// Returns the helper's available device that has this tool's serial (compared
        /// case-insensitively) and is reached over WiFi. The result is null when the helper is
        /// absent, the tool is null or its serial is empty. A matching device that is not
        /// streamable also gives null, through the as cast.
        /// </summary>
        private ISelmetraStreamableDevice GetWifiStreamableDevice(ITool tool)
        {
            if (_geminiToolHelper == null || tool == null || string.IsNullOrEmpty(tool.SerialNumber))
                return null;

            return _geminiToolHelper.AvailableDevices?
                .FirstOrDefault(x =>
                    x.SerialNumber.Equals(tool.SerialNumber, StringComparison.InvariantCultureIgnoreCase) &&
                    x.ConnectionType == ConnectionType.WIFI) as ISelmetraStreamableDevice;
        }

        /// <summary>
        /// Same lookup as the WiFi version, but over the helper's USB-connected list and requiring
        /// a USB connection type.
        /// </summary>
        private ISelmetraStreamableDevice GetUSBStreamableDevice(ITool tool)
        {
            if (_geminiToolHelper == null || tool == null || string.IsNullOrEmpty(tool.SerialNumber))
                return null;

            return _geminiToolHelper.UsbConnectedDevices?
                .FirstOrDefault(x =>
                    x.SerialNumber.Equals(tool.SerialNumber, StringComparison.InvariantCultureIgnoreCase) &&
                    x.ConnectionType == ConnectionType.USB) as ISelmetraStreamableDevice;
        }

        /// <summary>
        /// Enables each flagged radio on the streamable WiFi device, in the order WiFi, CNX,
        /// classic Bluetooth, then low-energy Bluetooth. bleEnable sends the cnxbt radio and
        /// cnxEnable sends cnx. The result is false when no WiFi device is found or no flag is set,
        /// and true once any radio call has been made.
        /// </summary>
        private bool EnableRadioForWifi(ITool tool, bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable)
        {
            ISelmetraStreamableDevice device = GetWifiStreamableDevice(tool);
            if (device == null)
                return false;

            bool radioWasTargeted = false;

            if (wifiEnable)
            {
                ZenmeRexLogger.Logger.LogDebug("Enable radio via WiFi SDK: WiFi");
                device.EnableRadio(CameraRadioType.wifi, true);
                radioWasTargeted = true;
            }

            if (cnxEnable)
            {
                ZenmeRexLogger.Logger.LogDebug("Enable radio via WiFi SDK: CNX");
                device.EnableRadio(CameraRadioType.cnx, true);
                radioWasTargeted = true;
            }

            if (btcEnable)
            {
                ZenmeRexLogger.Logger.LogDebug("Enable radio via WiFi SDK: BluetoothClassic");
                device.EnableRadio(CameraRadioType.bluetooth, true);
                radioWasTargeted = true;
            }

            if (bleEnable)
            {
                ZenmeRexLogger.Logger.LogDebug("Enable radio via WiFi SDK: BluetoothLowEnergy");
                device.EnableRadio(CameraRadioType.cnxbt, true);
                radioWasTargeted = true;
            }

            return radioWasTargeted;
        }

        // Access Helper Methods

        private ISelmetraStreamableDevice GetStreamableDeviceForGuiEvents()
        {
            // Currently Connected WiFi/USB (streamable)
            if (_connectedTools != null)
            {
                // Picks the device that remote-control events go to. It checks each saved tool in
                // order, trying its WiFi device and then its USB device. Failing that, it takes
                // the first WiFi streamable device the helper knows, then the helper's first USB
                // streamable device. The choice is not tied to a particular tool, so with several
                // cameras the first match wins. A null result sends callers to the engine path.
                foreach (ITool tool in _connectedTools)
                {
                    ISelmetraStreamableDevice wifi = GetWifiStreamableDevice(tool);
                    if (wifi != null)
                        return wifi;

                    ISelmetraStreamableDevice usb = GetUSBStreamableDevice(tool);
                    if (usb != null)
                        return usb;
                }
            }

            // Gemini WiFi list
            ISelmetraStreamableDevice fallbackWifi =
                _geminiToolHelper?.AvailableDevices?
                    .OfType<ISelmetraStreamableDevice>()
                    .FirstOrDefault(x => x.ConnectionType == ConnectionType.WIFI);

            if (fallbackWifi != null)
                return fallbackWifi;

            // Gemini USB list
            return _geminiToolHelper?.UsbConnectedDevices?
                .OfType<ISelmetraStreamableDevice>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns false only when no streamable device is found, so the caller falls back to the
        /// engine. Both enum arguments are converted to the SDK's enums by numeric cast, so their
        /// values must line up.
        /// </summary>
        private bool PostGuiEventKeyWifi(GeminiCamera.GUIAction action, GeminiCamera.Qt_Keymapping key)
        {
            ISelmetraStreamableDevice device = GetStreamableDeviceForGuiEvents();
            if (device == null)
                return false;

            device.PostGUIEventKey((GUIAction)action, (Qt_Keymapping)key);
            return true;
        }

        /// <summary>
        /// Only the event's X and Y are sent, as a PointF.
        /// </summary>
        private bool PostGuiEventMouseForWifiSdk(GeminiCamera.GUIAction action, MouseEventArgs eventArgs)
        {
            ISelmetraStreamableDevice device = GetStreamableDeviceForGuiEvents();
            if (device == null)
                return false;

            device.PostGUIEvent_Mouse((GUIAction)action, new PointF(eventArgs.X, eventArgs.Y));
            return true;
        }

        /// <summary>
        /// False when no streamable device exists, which leaves the reset to the engine.
        /// </summary>
        private bool PostGuiEventResetForWifi()
        {
            ISelmetraStreamableDevice device = GetStreamableDeviceForGuiEvents();
            if (device == null)
                return false;

            device.PostGUIEvent_ResetGUI();
            return true;
        }

        /// <summary>
        /// Sets the streamable device to REMOTE or LOCAL, writing the mode only when it differs
        /// from the current one. True means the device path handled the change. False means there
        /// was no device or the call failed, and callers then use the engine.
        /// </summary>
        private bool SetCameraModeForWifi(bool isRemoteControl)
        {
            ISelmetraStreamableDevice device = GetStreamableDeviceForGuiEvents();
            if (device == null)
                return false;

            try
            {
                DeviceMode mode = isRemoteControl ? DeviceMode.REMOTE : DeviceMode.LOCAL;

                if (device.GetCameraMode() != mode)
                    device.SetCameraMode(mode);

                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("TrySetCameraModeViaWifiSdk", ex);
                return false;
            }
        }

        /// <summary>
        /// Reboots through the streamable device. The result is false when no device exists or the
        /// call throws, so SetToPower then falls back to the engine.
        /// </summary>
        private bool RebootForWifi()
        {
            ISelmetraStreamableDevice device = GetStreamableDeviceForGuiEvents();
            if (device == null)
                return false;

            try
            {
                device.Reboot();
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("TryRebootViaWifiSdk", ex);
                return false;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Picks the file system root from the path prefix, case-insensitively. "SD/DCIM/..." gives
        /// SD and "USB/..." gives USB. "eMMC/..." or any other prefix gives eMMC.
        /// </summary>
        private GeminiCamera.FilesystemRoot GetFileSystemType(string fileName)
        {
            GeminiCamera.FilesystemRoot fileSystemRoot = GeminiCamera.FilesystemRoot.eMMC;

            if (fileName.StartsWith("eMMC", StringComparison.CurrentCultureIgnoreCase))
            {
                fileSystemRoot = GeminiCamera.FilesystemRoot.eMMC;
            }
            else if (fileName.StartsWith("SD", StringComparison.CurrentCultureIgnoreCase))
            {
                fileSystemRoot = GeminiCamera.FilesystemRoot.SD;
            }
            else if (fileName.StartsWith("USB", StringComparison.CurrentCultureIgnoreCase))
            {
                fileSystemRoot = GeminiCamera.FilesystemRoot.USB;
            }

            return fileSystemRoot;
        }

        /// <summary>
        /// One known firmware set: an SOC version together with its device type and the NIOS and
        /// VLCM versions expected alongside it.
        /// </summary>
        private struct _FWparts
        {
            public VersionInfo SOC;
            public GeminiCamera.CoreLibrary_DeviceType DeviceType;
            public VersionInfo NIOS;
            public VersionInfo VLCM;

            public _FWparts(VersionInfo soc, GeminiCamera.CoreLibrary_DeviceType deviceType, VersionInfo nios, VersionInfo vlcm)
            {
                this.SOC = soc;
                this.DeviceType = deviceType;
                this.NIOS = nios;
                this.VLCM = vlcm;
            }
        }
        /// <summary>
        /// Table scanned by IsFirmwareInconsistent.
        /// </summary>
        private _FWparts[] _knownFirmwareVersions;

        /// <summary>
        /// Scans _knownFirmwareVersions for entries with the same SOC major, mid and minor and the
        /// engine's device type. For any such entry, a missing engine NIOS or video FPGA version
        /// gives true, as does either one differing from the entry. A full match moves on to the
        /// next entry. If no entry matches the SOC version and device type, the result is false. It
        /// reads cameraFirmwareVersion, so that field must be set first.
        /// </summary>
        private bool IsFirmwareInconsistent(VersionInfo cameraOverallFirmwareVersion)
        {
            bool retn = false;
            GeminiCamera.CoreLibrary_DeviceType cameraDeviceType = _engineWrapper.DeviceType;

            VersionInfo engineNIOSVersion = cameraFirmwareVersion.EngineNIOSVersion;
            VersionInfo vlibFPGAVersion = cameraFirmwareVersion.VideoFPGAVersion;
            foreach (_FWparts fwp in _knownFirmwareVersions)
            {
                if (fwp.SOC.Major == cameraOverallFirmwareVersion.Major &&
                        fwp.SOC.Mid == cameraOverallFirmwareVersion.Mid &&
                        fwp.SOC.Minor == cameraOverallFirmwareVersion.Minor)
                {
                    if (fwp.DeviceType == cameraDeviceType)
                    {
                        // At this point, we have through a known device type with a known (at the time 
                        // this code was written) firmware version.  Now we check the NIOS and VLCM 
                        // to see if they are consistent with the cameraOverallFirmwareVersion.
                        // There is no single test that will work for all possible devices, so this 
                        // check will have to be updated as new device types are released.

                        // We found a matching device type - do we have both engine NIOS and VLIB FPGA?
                        // Is this a Gemini 1.0 or Gemini 2.0 camera that doesn't support this info? 
                        if ((engineNIOSVersion == null) || (vlibFPGAVersion == null))
                        {
                            // This case actually means we may *think* we are OK, but we ain't.  
                            // If we have a mis-configured system (eg, we install a SOC from a TI), but don't re-install the engine NIOS or VLIB FPGA (in this case we'll be missing one of them), not only are we inconsistent, but we can't repair it.
                            retn = true; break;
                        }
                        else
                        {
                            // We have both - check FOR consistency! If neither of these conditions 
                            // existed, we would have to give up and just return false, as found.
                            if ((fwp.NIOS.Major == engineNIOSVersion.Major) &&
                                    (fwp.NIOS.Mid == engineNIOSVersion.Mid) &&
                                    (fwp.NIOS.Minor == engineNIOSVersion.Minor))
                            {
                                // we match, what about the VLIB? 
                                if ((fwp.VLCM.Major == vlibFPGAVersion.Major) &&
                                        (fwp.VLCM.Mid == vlibFPGAVersion.Mid) &&
                                        (fwp.VLCM.Minor == vlibFPGAVersion.Minor))
                                {

                                }
                                else
                                {
                                    retn = true; break;
                                }
                            }
                            else
                            {
                                retn = true; break;
                            }
                        }
                    }
                }
            }

            return retn;
        }
        /// <summary>
        /// Appends a new line and the localized up-to-date or not-up-to-date text to the ref
        /// string, so "v2.49.3" gains a second line.
        /// </summary>
        private void UpdateVersionInfo(bool updateAvailable, ref string firmwareVersion)
        {
            string strUpdateAvail = LanguageLookup.GetString("YOUR_FIRMWARE_IS_NOT_UP_TO_DATE");

            firmwareVersion += (updateAvailable) ? Environment.NewLine + LanguageLookup.GetString("YOUR_FIRMWARE_IS_NOT_UP_TO_DATE") : Environment.NewLine + LanguageLookup.GetString("YOUR_FIRMWARE_IS_UP_TO_DATE");
        }
        /// <summary>
        /// Joins major, mid and minor with dots after a "v", so 2, 49 and 3 give "v2.49.3". Null
        /// gives an empty string, which CheckForFirmwareUpdates treats as a version not yet
        /// retrieved.
        /// </summary>
        private string GetVersionString(VersionInfo versionInfo)
        {
            if (versionInfo != null)
            {
                return "v" + versionInfo.Major.ToString() + "." + versionInfo.Mid.ToString() + "." + versionInfo.Minor.ToString();
            }

            return "";
        }

        /// <summary>
        /// Pauses camera scanning, hands the package and both versions to the manager's update
        /// form, then subscribes to the form's closed event, whose handler restarts scanning.
        /// </summary>
        private void UpdateFirmware()
        {
            CameraScanningActive = false;
            _engineManagerWrapper.UpdateFirmWareForm(zipFilestream, availableFirmwareVersion, cameraFirmwareVersion);
            _engineManagerWrapper.FirmwareUpdateFormClosed += FirmwareUpdateFormClosed;
        }

        /// <summary>
        /// Restores scanning after the update form closes: scanning is switched on, the refresh
        /// loop is started, timer events are processed again and one refresh runs at once.
        /// </summary>
        private void FirmwareUpdateFormClosed(object sender, EventArgs e)
        {
            try
            {
                CameraScanningActive = true;
                _engineManagerWrapper.StartRefreshingAvailableCamerasList();
                _engineManagerWrapper.ProcessAvailableCameraTimerEvents = true;

                _engineManagerWrapper.RefreshAvailableCamerasCollection();
                isupdatedFirmwareDownloaded = true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("FirmwareUpdateFormClosed", ex);
            }
        }

        /// <summary>
        /// Asks the user on the UI dispatcher whether to fetch the new firmware. On yes, it
        /// downloads the package from the first configured location, verifies RED packages, and
        /// starts the update if the engine is still connected. The dispatched lambda is async, and
        /// Invoke returns at its first await. The calling thread therefore spins until endThread is
        /// set. Declining, a failed download or a failed verification each ends without an update.
        /// </summary>
        private void ShowAndConfirmFirmwareDownload(string firmwareBinaryFilename, string[] geminiUpdateLocations)
        {
            bool endThread = false;

            // The version line reads like "v 2.50.1", built from availableFirmwareVersion and
            // followed by two localized notes.
            string msgDetails = LanguageLookup.GetString("FIRMWARE_AVAILABLE") + Environment.NewLine +
                                "v " + availableFirmwareVersion.Major.ToString() + "." + availableFirmwareVersion.Mid.ToString() + "." + availableFirmwareVersion.Minor.ToString() + Environment.NewLine +
                                "-" + LanguageLookup.GetString("BLUETOOTH_PROTOCOL_UPDATE") + Environment.NewLine +
                                "-" + LanguageLookup.GetString("BLUETOOTH_FIRMWARE_UPDATE_SETTINGS");

            string msgTitle = LanguageLookup.GetString("SELMETRA_FIRMWARE");

            MessageResult result = MessageResult.Cancel;

            System.Windows.Application.Current.Dispatcher.Invoke(async () =>
            {
                try
                {
                    result = await _messageService.Show(msgDetails, msgTitle, MessageButton.YesNo, MessageImage.None);

                    if (result == MessageResult.Yes)
                    {
                        zipFilestream = GetFirmwareFilesFromServer(Path.Combine(geminiUpdateLocations[0], firmwareBinaryFilename)); //file url
                        if (zipFilestream == null)
                        {
                            endThread = true;
                            return;
                        }

                        // RED firmware requires the downloaded package to be authenticated with
                        // OpenPGP (GnuPG) and a product-bound public key before the update is attempted.
                        if (_isRedFirmware)
                        {
                            MemoryStream authenticatedFirmware = AuthenticateFirmwarePackage(availableFirmwareVersion, zipFilestream);
                            if (authenticatedFirmware != null)
                            {
                                // Set after verification and cleared only once the update form has
                                // been launched, so the verified package stays offered in the menu
                                // when the engine is not connected.
                                EnableUpdateFromMenu = true;
                                endThread = true;
                                zipFilestream = authenticatedFirmware; // re assign decrypted stream to update FW
                                ZenmeRexLogger.Logger.LogDebug("Firmware Package authentication successful.");
                            }
                            else
                            {
                                // A failed verification discards the download; the finally still
                                // releases the waiting thread.
                                zipFilestream = null;
                                return;
                            }
                        }

                        if (_engineManagerWrapper.EngineState == EngineState.CONNECTED)
                        {
                            UpdateFirmware();
                            EnableUpdateFromMenu = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After an exception the update stays offered from the menu.
                    EnableUpdateFromMenu = true;
                    ZenmeRexLogger.Logger.LogException("ShowAndConfirmFirmwareDownload", ex);
                }
                finally
                {
                    endThread = true;
                }
            });

            //hold the thread here
            while (!endThread) ;

        }

        /// <summary>
        /// Reads the camera's versions, stores them in cameraFirmwareVersion and _firmwareVersion,
        /// and returns the SOC version string. It opens a connection only when the engine has none.
        /// The finally always closes the connection and hides the wait indicator. Any exception is
        /// logged and gives null.
        /// </summary>
        private string GetCameraFirmware(object device)
        {
            try
            {
                _messageService.ShowPleaseWaitHelper("");

                var camera = device as ISsdpDeviceWrapper;
                if (_engineWrapper.Engine == null)
                {
                    GetPinForConnectedDevice(camera?.Device);// setting pin based on devicetype
                    _engineManagerWrapper.OpenCameraConnection(camera, _pin);
                }
                cameraFirmwareVersion = _engineWrapper.GetCameraVersion(camera);

                _firmwareVersion = GetVersionString(cameraFirmwareVersion?.SOCVersion);
                ZenmeRexLogger.Logger.LogDebug("GetCameraFirmware Firmware Version : " + _firmwareVersion);

                return _firmwareVersion;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ShowAndConfirmFirmwareDownload", ex);
                return null;
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
                _messageService.HidePleaseWaitHelper();
            }
        }

        /// <summary>
        /// Opens a connection and, if no engine appears, waits 500 ms, reloads the PIN and tries
        /// once more. A second failure is not reported to the caller.
        /// </summary>
        private void OpenCameraConnection(ISsdpDeviceWrapper ssdpDevice)
        {
            GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype

            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

            if (_engineManagerWrapper.Engine == null)
            {
                ZenmeRexLogger.Logger.LogWarning("Gemini Engine is null. Reopening Camera Connection");
                Thread.Sleep(500);
                GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
            }
        }

        /// <summary>
        /// Looks up saved authentications for this serial and the signed-in user. If any exist, the
        /// PIN of the first entry matching both user and serial is used. If none exist, _pin
        /// becomes empty. When entries exist but none matches, _pin keeps its previous value. The
        /// method returns _pin.
        /// </summary>
        private string GetToolAuthenticationData(string serialNumber)
        {
            // Get the list of tools those are authenticated by current loggedin user
            IList<IToolAuthentication> authHistory = _membershipService.GetToolAuthenticationData(serialNumber, _authProvider.CurrentUser.UserId);
            // Check if the current tool is authenticated by user or not
            if (authHistory.Any()) //Yes Authenticated
            {
                IToolAuthentication savedToolAuthentication = authHistory.FirstOrDefault(item => item.UserAccountId.Equals(_authProvider.CurrentUser.UserId) && item.SerialNumber.Equals(serialNumber));

                //now pass previously saved PIN
                if (savedToolAuthentication != null)
                    _pin = savedToolAuthentication.PIN.ToString();
            }
            else
            {
                //not authenticated before Device, So Pass PIN empty
                _pin = "";
            }
            return _pin;
        }

        /// <summary>
        /// Authenticates with the PIN the user entered. It opens a connection with that PIN when
        /// none is open and calls ToolAuthenticate on the engine. It reopens the connection if the
        /// engine has gone, then builds a response from the engine's communications token. The
        /// response carries status 200 and an expiry four hours from now in Unix seconds. A missing
        /// token or a tool without an ISsdpDeviceWrapper gives null. No connection is closed here.
        /// </summary>
        public override AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin)
        {
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            // if ssdpDevice is null return null
            //if engine is null open camera connection
            //if engine is not null try to authenticate tool
            if (ssdpDevice == null)
                return null;

            if (_engineWrapper.Engine == null)
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, cameraPin);

            if (_engineWrapper.Engine != null)
                _engineWrapper.ToolAuthenticate(cameraPin);

            AuthenticateResponse toolAuthenticateResponse = null;

            if (_engineWrapper.Engine == null)
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, cameraPin);

            if (_engineWrapper.Engine != null && !string.IsNullOrEmpty(_engineWrapper.Engine.CameraCommsToken))
                toolAuthenticateResponse = new AuthenticateResponse()
                {
                    Token = _engineWrapper.Engine.CameraCommsToken,
                    StatusCode = 200,
                    ExpiresAt = DateTimeOffset.UtcNow.AddHours(4).ToUnixTimeSeconds()
                };

            return toolAuthenticateResponse;
        }

        /// <summary>
        /// Asks the manager whether the device needs a user PIN and, if it does, loads the saved
        /// PIN into _pin. When no PIN is needed, _pin is left unchanged.
        /// </summary>
        public void GetPinForConnectedDevice(SsdpDevice ssdpDevice)
        {
            IsPINCodeRequired = _engineManagerWrapper.IsPINCodeRequired(ssdpDevice);
            // get pin from UI if PIN type is user provided PIN.
            // If device type is Gemini then PINCode will be auto generated.
            if (IsPINCodeRequired)
                _pin = GetToolAuthenticationData(ssdpDevice.CameraSerial);
        }

        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Production constructor. It first runs the two-argument constructor with a new manager.
        /// It then builds the helper around the shared device scanner, a second manager instance
        /// and a TimerWrapper created with 2000. Finally it resolves services and subscribes to the
        /// helper's connect and disconnect events.
        /// </summary>
        public GeminiToolType()
            : this(new GeminiEngineManagerWrapper(FileUtilInstance.Instance), AsyncUtilsSingleton.Instance)
        {
            // not called by test, not sure if still used.
            BriviFen.Scanner.Default.SelmetraDeviceScanner selmetraDeviceScanner = SelmetraDeviceScanner.Instance;

            _geminiToolHelper = new GeminiToolHelper(this, selmetraDeviceScanner, new GeminiEngineManagerWrapper(FileUtilInstance.Instance), FileUtilInstance.Instance, new ZenmeRex.Utils.TimerWrapper(2000));
            _featureToggleService = ServiceLocator.ResolveType<IFeatureToggleService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;

            // Subscribe to events
            _geminiToolHelper.OnToolsConnect += GeminiToolHelper_OnToolsConnect;
            _geminiToolHelper.OnToolsDisconnect += GeminiHelper_OnToolsDisconnect;
        }

        /// <summary>
        /// Resolves the UI, message, membership and authentication services from the service
        /// locator. It names the tool type from the plug-in's name and version, loads URLs, keeps
        /// the manager and its engine, and stops the manager's periodic camera refresh.
        /// _geminiToolHelper and _featureToggleService are assigned only in the parameterless
        /// constructor, so they stay null when this one is used alone.
        /// </summary>
        public GeminiToolType(IGeminiEngineManagerWrapper geminiEngineManagerWrapper, ZenmeRex.Utils.Interface.IAsyncUtilsSingleton asyncUtilsSingleton)
            : base(new GeminiPlugIn(), 2000)
        {
            // we are making GeminiToolType testable.
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();

            // Membership/Auth
            _membershipService = ServiceLocator.ResolveType<IMembershipService>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();

            Name = string.Concat(((IImageLoaderPlugIn)LegacyToolPlugin).Name, " ", ((IImageLoaderPlugIn)LegacyToolPlugin).Version);
            WebUtils.ReadURLs(); //throws FileNotFoundException -graceful

            _engineManagerWrapper = geminiEngineManagerWrapper;
            _engineWrapper = _engineManagerWrapper.Engine;
            _engineManagerWrapper.StopRefreshingAvailableCamerasList();
        }

        public override string Name { get; protected set; }

        public override string Firmware
        {
            get { return this._firmwareVersion; }
        }

        /// <summary>
        /// True when the current streamable device says so. Otherwise the engine's camera info
        /// decides: upper-cased serials starting with TI400, TI450, TIX560 or TI32+ can be remote
        /// controlled. Any other serial, or missing camera info, gives false.
        /// </summary>
        public override bool CanRemoteControl
        {
            get
            {
                ISelmetraStreamableDevice wifiDevice = GetStreamableDeviceForCurrentTool();
                if (wifiDevice != null)
                {
                    return wifiDevice.CanRemoteControl;
                }
                else
                {
                    JsonCameraInfo_Rev3 camInfo = _engineWrapper.GetCameraInfo_Rev3();
                    if (camInfo != null)
                    {
                        string cno = camInfo.camera_serial_number.ToUpper();
                        if ((cno.StartsWith("TI400") ||
                                    cno.StartsWith("TI450") ||
                                    cno.StartsWith("TIX560")) ||
                                    cno.StartsWith("TI32+"))//TI32+ 03/03/2018
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Opens the remote display dialog for a tool. A WiFi streamable tool is classified by its
        /// serial or model prefix. The SmartView path opens an engine connection and uses the
        /// serial the camera itself reports. TIX500, TIX520 and TIX560 get the Orion view model;
        /// the rest get the Gemini one, with the memory option turned on for TIS prefixes. Any
        /// failure surfaces as NullReferenceException, including a tool without an
        /// ISsdpDeviceWrapper. The finally closes the connection on every path.
        /// </summary>
        public override void LaunchRemoteStreaming(ITool tool)
        {
            if (tool == null) return;

            // Old overlay layers are dropped so that frames from a previous session are not
            // composed.
            osdImage = null;
            osdText = null;

            try
            {
                ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);
                if (wifiDevice != null)
                {
                    _tool = tool;
                    string serialNumber = tool.SerialNumber ?? string.Empty;
                    string model = tool.Model ?? string.Empty;
                    bool isOrion =
                        serialNumber.ToUpper().StartsWith("TIX500") ||
                        serialNumber.ToUpper().StartsWith("TIX520") ||
                        serialNumber.ToUpper().StartsWith("TIX560") ||
                        model.ToUpper().StartsWith("TIX500") ||
                        model.ToUpper().StartsWith("TIX520") ||
                        model.ToUpper().StartsWith("TIX560");

                    if (isOrion)
                    {
                        RemoteDisplayOrionViewModel orionViewModel = new RemoteDisplayOrionViewModel(this, tool?.Model);
                        _uiVisualizerService.ShowDialog(orionViewModel);
                    }
                    else
                    {
                        var rdvm = new RemoteDisplayGeminiViewModel(this, tool?.Model);

                        if (serialNumber.ToUpper().StartsWith("TIS") || model.ToUpper().StartsWith("TIS")) rdvm.IsDisplayMemoryOption = true;
                        _uiVisualizerService.ShowDialog(rdvm);
                    }

                    return;
                }

                ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
                if (ssdpDevice != null)
                {
                    GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
                    _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                    if (_engineWrapper != null)
                    {
                        JsonCameraInfo_Rev3 camInfo = _engineWrapper.GetCameraInfo_Rev3();
                        if (camInfo != null)
                        {
                            if ((camInfo.camera_serial_number.ToUpper().StartsWith("TIX500") ||
                                 camInfo.camera_serial_number.ToUpper().StartsWith("TIX520")) ||
                                 camInfo.camera_serial_number.ToUpper().StartsWith("TIX560"))
                            {
                                RemoteDisplayOrionViewModel orionViewModel = new RemoteDisplayOrionViewModel(this, tool?.Model);
                                _uiVisualizerService.ShowDialog(orionViewModel);
                            }
                            else
                            {
                                var rdvm = new RemoteDisplayGeminiViewModel(this, tool?.Model);
                                if (camInfo.camera_serial_number.ToUpper().StartsWith("TIS")) rdvm.IsDisplayMemoryOption = true;
                                _uiVisualizerService.ShowDialog(rdvm);
                            }
                        }
                    }
                    else throw new NullReferenceException();
                }
                else
                {
                    throw new NullReferenceException();
                }
            }
            catch
            {
                throw new NullReferenceException();
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }
        }

        /// <summary>
        /// Starts live view: it clears _stopping and creates an HTTP listener. For a WiFi tool, it
        /// also opens an engine connection to ClassGetIPCS.GeminiCameraAddress with a device built
        /// from the tool's serial. The frame handler is attached before the thread starts. The
        /// method then blocks until the thread reports alive, polling every 50 ms. Errors are only
        /// logged.
        /// </summary>
        public override void ListenForFrames()
        {
            try
            {
                _stopping = false;

                _listenerWrapper = new LiveViewListenerHTTPWrapper();
                ISelmetraStreamableDevice device = GetWifiStreamableDevice(_tool);
                if (device != null)
                {
                    SsdpDevice ssdpDevice = new SsdpDevice
                    {
                        Location = ClassGetIPCS.GeminiCameraAddress,
                        CameraSerial = device.SerialNumber
                    };
                    ISsdpDeviceWrapper wrapper = new SsdpDeviceWrapper(ssdpDevice);
                    GetPinForConnectedDevice(ssdpDevice);
                    _engineManagerWrapper.OpenCameraConnection(wrapper, _pin);
                }

				_listenerThread = new Thread(() => _listenerWrapper.StartListening(_engineWrapper));
                _listenerThread.Name = "GeminiPlugIn.UsbVideoDialog.ListenerThread";

                _listenerWrapper.ImageReceived += Listener_ImageReceived;

                _listenerThread.Start();

                while (!_listenerThread.IsAlive)
                {
                    Thread.Sleep(50);
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ListenForFrames", e);
            }
        }

        /// <summary>
        /// Stops live view when a listener exists. It sets _stopping, detaches the frame handler
        /// and asks the listener to stop. It then waits up to ten 300 ms polls, 3 seconds in all,
        /// for the thread to exit. Afterwards it drops the listener and layers and tries to put the
        /// camera back in local mode, ignoring any failure.
        /// </summary>
        public override void StopListeneing()
        {
            if (_listenerWrapper != null)
            {
                _stopping = true;
                _listenerWrapper.ImageReceived -= Listener_ImageReceived;
                _listenerWrapper.StopThread();
                int i = 10;
                while (this._listenerThread.IsAlive && (i > 0))
                {
                    Thread.Sleep(300);
                    i -= 1;
                }
                _listenerWrapper = null;
                osdImage = null;
                osdText = null;
                try
                {
                    _engineWrapper.CameraMode = GeminiCamera.CameraCommunicationMode.local;
                }
                catch { /* hide all exceptions. */ }
            }
        }

        /// <summary>
        /// Frame callback from the listener thread. Frames are recorded only while playing and not
        /// stopping. imageType 0 replaces the fused image, 1 replaces the on-screen overlay, and 2
        /// or 3 are ignored. A counter below zero starts a new FPS window at this frame.
        /// </summary>
        public void Listener_ImageReceived(Object sender, int frameIndex, int imageType, Bitmap image)
        {
            if (_stopping)
            {
            }
            else if (_playing)
            {
                if (_receivedFrameCount_Fusion < 0)
                {
                    this._firstFrameTimestamp = DateTime.Now;
                    _receivedFrameCount_Fusion = _receivedFrameCount_GUI = 0;
                }
                switch (imageType)
                {
                    case 0:
                        osdImage = image;
                        _receivedFrameCount_Fusion++;
                        break;
                    case 1:
                        osdText = image;
                        this._receivedFrameCount_GUI++;
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                }
                if (_stopping)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Composes the latest fused image and overlay into a buffer and returns it. It returns
        /// null when there is no engine or no camera, while stopping, or when either layer is
        /// missing. The overlay is drawn only when ShouldShowGraphics is set.
        /// </summary>
        public override Bitmap GetReDrwanBitmap()
        {
            if (this._engineWrapper?.Engine == null || _engineManagerWrapper.AvailableCamerasCount == 0)
                return null;

            if (_stopping)
            {
                return null;
            }
            else
            {
                if (osdImage != null && osdText != null)
                {
                    Bitmap buffer = null;
                    switch (_bufferID)
                    {
                        case 0:
                            buffer = _buffer0;
                            _bufferID = 1;
                            break;
                        case 1:
                            buffer = _buffer0;
                            _bufferID = 0;
                            break;
                    }

                    using (Graphics gfx = Graphics.FromImage(buffer))
                    {
                        gfx.DrawImage(osdImage, new Rectangle(0, 0, buffer.Width, buffer.Height));
                        if (ShouldShowGraphics)
                        {
                            gfx.DrawImage(osdText, new Rectangle(0, 0, buffer.Width, buffer.Height));
                        }
                    }

                    if (_stopping)
                    {
                        return null;
                    }
                    else
                    {
                        // Kept so that Save can write the last composed frame.
                        this._bitmap = buffer;

                        DateTime now = DateTime.Now;
                        TimeSpan interval = now - this._firstFrameTimestamp;
                        // FPS counts both frame types over the seconds elapsed: 60 fused plus 60
                        // overlay frames over 4 s give "30.0". After more than 5 s the counters go
                        // to -1, and the next frame restarts the window.
                        double fps = (_receivedFrameCount_Fusion + _receivedFrameCount_GUI) / (interval.TotalMilliseconds / 1000.0);
                        this.FPS = fps.ToString("0.0");
                        if (interval.TotalSeconds > 5)
                        {
                            _receivedFrameCount_Fusion = _receivedFrameCount_GUI = -1;
                        }
                        return buffer;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns false as soon as a recognized image is found, checking SD, then USB, then eMMC.
        /// It returns true when none is found, when the tool has no ISsdpDeviceWrapper, or when no
        /// engine connects. A communication error shows a localized message on the UI thread and
        /// also returns true. The connection is closed in every case.
        /// </summary>
        public override bool IsMemoryEmpty(ITool tool)
        {
            try
            {
                ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
                if (ssdpDevice == null)
                    return true;

                GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype

                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

                if (_engineWrapper?.Engine == null)
                {
                    return true;
                }

                Dictionary<string, object> sdDir = _engineWrapper.GetDirectoryContents(GeminiCamera.FilesystemRoot.SD, "/", true, true);
                foreach (string file in sdDir.Keys)
                    if (CheckFileName(file))
                        return false;

                Dictionary<string, object> usbDir = _engineWrapper.GetDirectoryContents(GeminiCamera.FilesystemRoot.USB, "/", true, true);
                foreach (string file in usbDir.Keys)
                    if (CheckFileName(file))
                        return false;

                Dictionary<string, object> dcimDir = _engineWrapper.GetDirectoryContents(GeminiCamera.FilesystemRoot.eMMC, "/", true, true);
                foreach (string file in dcimDir.Keys)
                    if (CheckFileName(file))
                        return false;

                return true;
            }
            catch
            {
                AsyncUtils.ExecuteOnUIThread(() => _messageService.ShowError(
                    LanguageLookup.GetString("MESSAGE_THERE_IS_A_PROBLEM_COMMUNICATING_WITH_THE_CAMERA") + Environment.NewLine +
                    LanguageLookup.GetString("MESSAGE_PLEASE_RESTART_CAMERA"), LanguageLookup.GetString("STR_ERROR")));
                return true;
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }
        }

        /// <summary>
        /// Fills baseUrl as a format string: {0} is the language, {1} the serial, {2} the model,
        /// {3} the value of EngineFrameRate and {4} the feature string. The result is null for a
        /// tool without an ISsdpDeviceWrapper or on error. The connection is closed afterwards.
        /// </summary>
        public override string GetRegistrationLink(ITool tool, string baseUrl, string language, EnableType feature)
        {
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return null;

            GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

            try
            {
                // which Selmetra Product
                uint toolClass = this._engineWrapper.EngineFrameRate; // old version
                string featureString = GeminiUtils.GetFeatureStringForEnableRequest(feature);
                return string.Format(baseUrl, language, tool.SerialNumber, tool.Model, toolClass, featureString);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetRegistrationLink", ex);
                return null;
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }
        }

        /// <summary>
        /// Decides registration support from the upper-cased serial, matched against regular
        /// expressions in which the dot after the first letter stands for any character. The first
        /// group and the S-series group always qualify. The X-series group qualifies only with SOC
        /// firmware above 2.48: 3.0 and 2.49 qualify, 2.48 does not. Any other serial is
        /// unsupported.
        /// </summary>
        public override bool SupportsRegistration(ITool tool)
        {
            bool connectionOpenedInternally = false;
            string cameraSerialNumber = tool.SerialNumber.ToUpper();
            if (StringUtilities.StringMatchesRegularExpression(cameraSerialNumber, new[] { "T.200\\-.*", "T.300\\-.*", "T.400\\-.*", "T.450\\-.*", "T.480\\-.*", "T.32\\+\\-.*" }))
            {
                return true;
            }
            else if (StringUtilities.StringMatchesRegularExpression(cameraSerialNumber, new[] { "T.X500\\-.*", "T.X520\\-.*", "T.X560\\-.*", "T.X580\\-.*" }))
            {
                ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;

                // A connection is opened, and later closed, only when none is already open; an
                // open one is reused and left open.
                if (_engineWrapper?.Engine == null)
                {
                    connectionOpenedInternally = true;
                    if (ssdpDevice == null)
                        return false;

                    GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype

                    _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                }

                try
                {
                    if (_engineWrapper?.Engine != null)
                    {
                        VersionInfo version = _engineWrapper.GetCameraVersion(ssdpDevice).SOCVersion;
                        if (version.Major > 2)
                        {
                            return true;
                        }
                        else if (version.Major == 2 && version.Mid >= 49)
                        {
                            return true;
                        }
                    }
                }
                finally
                {
                    if (connectionOpenedInternally)
                        _engineManagerWrapper.CloseCameraConnection();
                }
            }
            else if (StringUtilities.StringMatchesRegularExpression(cameraSerialNumber, new[] {"T.S10\\-.*",
                                                                                                    "T.S20\\-.*",
                                                                                                    "T.S40\\-.*",
                                                                                                    "T.S45\\-.*",
                                                                                                    "T.S50\\-.*",
                                                                                                    "T.S55\\-.*",
                                                                                                    "T.S60\\-.*",
                                                                                                    "T.S65\\-.*",
                                                                                                    "T.S75\\-.*"}))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the radios that are reported but not on. From the engine's map, each of wifi,
        /// bluetooth and cnxbt whose value is not "ON" (any case) adds WiFi, BluetoothClassic or
        /// CNX. For {"wifi":"ON","bluetooth":"off"} the result is just BluetoothClassic. Missing
        /// keys add nothing. On error, whatever was gathered so far is returned.
        /// </summary>
        public override IEnumerable<EnableType> GetRadioTypes(ITool tool)
        {
            List<EnableType> retn = new List<EnableType>();


            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return retn;

            GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

            try
            {
                Dictionary<string, string> radioEnabled = _engineWrapper.GetRadioEnabled();
                if (radioEnabled != null)
                {
                    // The map fixes which radios can be reported and their order: WiFi,
                    // BluetoothClassic, then CNX.
                    Dictionary<EnableType, string> map = new Dictionary<EnableType, string> { { EnableType.WiFi, "wifi" }, { EnableType.BluetoothClassic, "bluetooth" }, { EnableType.CNX, "cnxbt" } };
                    foreach (KeyValuePair<EnableType, string> pair in map)
                    {
                        if (radioEnabled.ContainsKey(pair.Value) && radioEnabled[pair.Value].ToUpper() != "ON")
                        {
                            retn.Add(pair.Key);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetRadioTypeMethod", ex);
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }

            return retn;
        }

        /// <summary>
        /// Checks an activation code. The trimmed code must have an even number of hex digits, and
        /// each pair becomes one byte, so "0AFF" gives {0x0A, 0xFF}. The camera serial plus the
        /// feature's GetSecretStringForEnableRequest string, taken as ASCII bytes, is then tested
        /// against the code by TestRawDataCheckSum_SHA256 with 5 as its last argument. An odd
        /// length, bad hex or any error gives false.
        /// </summary>
        public override bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature)
        {
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return false;

            GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);


            string codeCleaned = codeToTest;

            codeToTest = codeToTest.Trim();

            if ((codeToTest.Length & 1) == 1)//make sure even number 
            {
                return false;
            }

            bool retn = false;

            try
            {
                //convert to byte array.
                byte[] code = new byte[codeToTest.Length / 2];

                for (int i = 0; i < codeToTest.Length; i += 2)
                {
                    code[i / 2] = byte.Parse(codeToTest.Substring(i, 2),
                            NumberStyles.HexNumber);
                }

                string serNum = this._engineWrapper.CameraSerial;

                serNum += GeminiUtils.GetSecretStringForEnableRequest(feature);
                ASCIIEncoding aenc = new ASCIIEncoding();
                byte[] clientString = aenc.GetBytes(serNum);
                if (GeminiPlugIn.FirmwareInformation.TestRawDataCheckSum_SHA256(clientString, code, 5))
                    retn = true;
            }
            catch (Exception)
            {
                retn = false;
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }

            return retn;
        }

        /// <summary>
        /// Enables one radio and reboots the camera. The feature is first translated to the
        /// engine's radio type, so an unrecognized feature throws and returns false before anything
        /// is sent. A WiFi streamable device gets EnableRadio, then boot-immediate off, then
        /// reboot. If that device is absent or throws, the engine performs the same three steps.
        /// True means the calls returned without an exception.
        /// </summary>
        public override bool ActivateTool(ITool tool, string authCode, EnableType feature)
        {
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return false;

            GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
            try
            {
                EnableRadioForm.EnableType type;
                switch (feature)
                {
                    case EnableType.CNX:
                        type = EnableRadioForm.EnableType.BluetoothLowEnergy;
                        break;
                    case EnableType.WiFi:
                        type = EnableRadioForm.EnableType.WiFi;
                        break;
                    case EnableType.BluetoothClassic:
                        type = EnableRadioForm.EnableType.BluetoothClassic;
                        break;
                    case EnableType.BluetoothLowEnergy:
                        type = EnableRadioForm.EnableType.CNX;
                        break;
                    default:
                        throw new Exception("Radio type not recognised");
                }

                bool wifiActivationPerformed = false;
                try
                {
                    ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);
                    if (wifiDevice != null)
                    {
                        switch (feature)
                        {
                            case EnableType.CNX:
                                wifiDevice.EnableRadio(CameraRadioType.cnxbt, true);
                                break;
                            case EnableType.WiFi:
                                wifiDevice.EnableRadio(CameraRadioType.wifi, true);
                                break;
                            case EnableType.BluetoothClassic:
                                wifiDevice.EnableRadio(CameraRadioType.bluetooth, true);
                                break;
                            case EnableType.BluetoothLowEnergy:
                                wifiDevice.EnableRadio(CameraRadioType.cnx, true);
                                break;
                        }
                        // Boot-immediate is turned off before the reboot on both paths.
                        wifiDevice.EnableBootImmediate(false);
                        wifiDevice.Reboot();
                        wifiActivationPerformed = true;
                    }
                }
                catch (Exception wifiEx)
                {
                    ZenmeRexLogger.Logger.LogException("ActivateTool - WiFi SDK path failed, using SmartView fallback", wifiEx);
                }

                if (!wifiActivationPerformed)
                {
                    _engineWrapper.EnableRadio(type);
                    _engineWrapper.EnableBootImmediate(false);
                    _engineWrapper.Reboot();
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }
        }

        /// <summary>
        /// Stops the manager's periodic camera refresh and its timer-event processing.
        /// </summary>
        protected override void StopRefreshingAvailableCameraList()
        {
            _engineManagerWrapper.StopRefreshingAvailableCamerasList();
            _engineManagerWrapper.ProcessAvailableCameraTimerEvents = false;
            ZenmeRexLogger.Logger.LogWarning("Stop refreshing Gemini Camera");
        }

        /// <summary>
        /// Turns timer-event processing on before starting the refresh, the reverse of the stop
        /// order.
        /// </summary>
        protected override void StartRefreshingAvailableCameraList()
        {
            _engineManagerWrapper.ProcessAvailableCameraTimerEvents = true;
            _engineManagerWrapper.StartRefreshingAvailableCamerasList();
            ZenmeRexLogger.Logger.LogWarning("Start refreshing Gemini Camera");
        }

        /// <summary>
        /// Delegates to the helper, which downloads the given tool files into the measurement
        /// folder and fills the failure map.
        /// </summary>
        public override List<string> DownloadFiles(
                        ITool tool,
                        IEnumerable<IToolFile> toolFiles,
                        string newMeasDetailFolderId,
                        Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
                        CancellationTokenSource cancellationToken,
                        Action<int, int, string> onDownloadExecute)
        {
            return _geminiToolHelper.DownloadMeasurementData(tool, newMeasDetailFolderId, cancellationToken, toolFiles, onDownloadExecute, addMeasurementFailures);
        }

        /// <summary>
        /// Downloads files by name. For a WiFi device, names are matched case-insensitively against
        /// the device listing. Unmatched names are recorded as download failures and the rest go to
        /// the helper, and any exception falls through to the SmartView path. That path fetches
        /// each file only while IsConnected holds and renames duplicates. It reports progress as
        /// downloaded over requested count and records failures. Cancellation throws out of the
        /// loop. addMeasurementFailures must already hold a DownloadFailed list. A tool without an
        /// ISsdpDeviceWrapper gives null.
        /// </summary>
        public override List<string> DownloadFile_Ex(
             ITool tool,
             List<string> fileName,
             string newMeasDetailFolderId,
             Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
             CancellationTokenSource cancellationToken,
             Action<int, int, string> onDownloadExecute,
             string customMessage = null)
        {
            List<string> downloadedFiles = new List<string>();
            ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);

            if (wifiDevice != null)
            {
                try
                {
                    List<ISelmetraFileInfo> deviceFiles = _geminiToolHelper.GetAllFileAsync(tool);
                    List<IToolFile> toolFiles = new List<IToolFile>();

                    foreach (string item in fileName)
                    {
                        ISelmetraFileInfo toolFile = deviceFiles.FirstOrDefault(x => x.FileName.Equals(item, StringComparison.InvariantCultureIgnoreCase));
                        if (toolFile != null)
                        {
                            toolFiles.Add(new ToolFile(toolFile.FileName, toolFile.ModifiedDate, toolFile));
                        }
                        else
                        {
                            addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(item);
                            ZenmeRexLogger.Logger.LogDebug("Gemini SDK Download Failed (file not found): " + item);
                        }
                    }

                    if (toolFiles.Any())
                    {
                        return _geminiToolHelper.DownloadMeasurementData(tool, newMeasDetailFolderId, cancellationToken, toolFiles, onDownloadExecute, addMeasurementFailures);
                    }
                    return downloadedFiles;
                }
                catch (Exception wifiEx)
                {
                    ZenmeRexLogger.Logger.LogException("DownloadFile_Ex SDK path failed, using SmartView fallback", wifiEx);
                }
            }

            //  Continue with SmartView SDK download as per the existing logic 
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return null;

            OpenCameraConnection(ssdpDevice);

            try
            {
                int totalCount = fileName.Count, downloadedCount = 0;

                // remove Loading cursor if TIC is downloading files before showing window.
                _asyncUtilsSingleton.ExecuteOnUIThread(() => System.Windows.Input.Mouse.OverrideCursor = null);

                foreach (string file in fileName)
                {
                    // IsConnected runs a discovery refresh on every call, so each file costs one
                    // refresh. Once the camera is lost, the remaining files are skipped without
                    // being recorded as failures.
                    if (IsConnected())
                    {
                        cancellationToken.Token.ThrowIfCancellationRequested();
                        if (!cancellationToken.Token.IsCancellationRequested)
                        {
                            string fileNameLocal = FileUtils.GetTempFileName(file, newMeasDetailFolderId);
                            bool downloadComplete = false;
                            try
                            {
                                // An existing local file is not overwritten;
                                // ChangeNameForDuplicateFile, called with 2 as its last argument,
                                // supplies a new name.
                                if (File.Exists(fileNameLocal))
                                    fileNameLocal = FileUtils.ChangeNameForDuplicateFile(newMeasDetailFolderId, fileNameLocal, 2);

                                downloadComplete = _engineWrapper.GetFileContents_ToTempFile(file, -1, -1, fileNameLocal);
                                if (downloadComplete)
                                {
                                    downloadedFiles.Add(fileNameLocal);
                                    downloadedCount++;
                                    if (!cancellationToken.Token.IsCancellationRequested)
                                    {
                                        // If custom Message (Download Request) is provided then show that message else show "Download File i/2 ".
                                        if (!string.IsNullOrEmpty(customMessage))
                                            onDownloadExecute(downloadedCount, totalCount, customMessage);
                                        else
                                            onDownloadExecute(downloadedCount, totalCount, LanguageLookup.GetString("DOWNLOAD_PROGRESS"));
                                    }
                                }
                                else
                                {
                                    addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file);
                                    ZenmeRexLogger.Logger.LogDebug("Gemini Download Failed: " + file);
                                }
                            }
                            catch (Exception ex)
                            {
                                addMeasurementFailures[AddMeasurementFailureReason.DownloadFailed].Add(file);
                                ZenmeRexLogger.Logger.LogException("Gemini Download Failed: " + file, ex);
                            }
                        }
                    }
                }
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }

            return downloadedFiles;
        }

        /// <summary>
        /// Deletes one file. A WiFi device deletes through the helper after finding the name in its
        /// listing; a name that is not found is ignored. Otherwise the engine path switches the
        /// camera to remote, deletes the file, and returns to local. The root comes from the prefix
        /// and the path from the first slash, so "SD/DCIM/IR_1.jpg" gives root SD and
        /// "/DCIM/IR_1.jpg". Exceptions are swallowed. The finally returns the camera to local mode
        /// and closes the connection.
        /// </summary>
        public override void DeleteFile(ITool tool, string fileName)
        {
			try
			{ 
				ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);
				if (wifiDevice != null)
				{
					List<ISelmetraFileInfo> deviceFiles = _geminiToolHelper.GetAllFileAsync(tool);
					ISelmetraFileInfo toolFile = deviceFiles.FirstOrDefault(x => x.FileName.Equals(fileName, StringComparison.InvariantCultureIgnoreCase));
					if (toolFile == null)
						return;

					_geminiToolHelper.DeleteFiles(tool,
						new List<IToolFile> { new ToolFile(toolFile.FileName, toolFile.ModifiedDate, toolFile) },
						new ParallelOptions { CancellationToken = CancellationToken.None, MaxDegreeOfParallelism = Environment.ProcessorCount },
						(count, total) => { });
					return;
				}

				ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
				if (ssdpDevice == null)
					return;

				GetPinForConnectedDevice(ssdpDevice?.Device);
				_engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
				LockSDCard(true);

				GeminiCamera.FilesystemRoot fileSystemRoot = GetFileSystemType(fileName);
				_engineWrapper.DeleteFile(fileSystemRoot, fileName.Substring(fileName.IndexOf('/')));
				LockSDCard(false);
			}
			catch (Exception) 
			{

			}
			finally
			{
				LockSDCard(false);
				_engineManagerWrapper.CloseCameraConnection();
			}
        }

        /// <summary>
        /// Deletes several files. The WiFi path hands them to the helper, with the caller's token
        /// and a parallel limit equal to the processor count. The engine path opens a connection,
        /// reports 0 of total, enters remote mode and deletes the files one by one, reporting after
        /// each. Cancellation returns early. Losing the camera throws NotSupportedException, which
        /// is rethrown. The finally returns the camera to local mode and closes the connection.
        /// </summary>
        protected override void OnDeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken)
        {
            try
            {
                ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);
                if (wifiDevice != null)
                {
                    if (files == null || !files.Any())
                        return;

                    ParallelOptions parallelOptions = new ParallelOptions
                    {
                        CancellationToken = cancellationToken?.Token ?? CancellationToken.None,
                        MaxDegreeOfParallelism = Environment.ProcessorCount
                    };

                    _geminiToolHelper.DeleteFiles(tool, files, parallelOptions, progressUpdate);
                    return;
                }

                ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
                if (ssdpDevice == null)
                    return;

                if (cancellationToken?.IsCancellationRequested == true)
                {
                    return;
                }

                GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

                int total = files.Count;
                int count = 0;

                progressUpdate?.Invoke(count, total);

                LockSDCard(true);

                foreach (IToolFile toolFile in files)
                {
                    if (cancellationToken?.IsCancellationRequested == true)
                    {
                        return;
                    }

                    // throw a gentle exception if tool gets disconnected while deleting.
                    if (!IsConnected())
                    {
                        throw new NotSupportedException();
                    }

                    string fileName = toolFile.FileName;
                    GeminiCamera.FilesystemRoot fileSystemRoot = GetFileSystemType(fileName);
                    _engineWrapper.DeleteFile(fileSystemRoot, fileName.Substring(fileName.IndexOf('/')));

                    count++;
                    progressUpdate?.Invoke(count, total);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                LockSDCard(false);
                _engineManagerWrapper.CloseCameraConnection();
            }
        }

        /// <summary>
        /// Lists image files. The WiFi path wraps every device file in a ToolFile, sorted by name.
        /// The engine path reads the SD, USB and eMMC listings, keeps the names that pass
        /// CheckFileName and records each entry's modified time. A tool without an
        /// ISsdpDeviceWrapper gives null. Errors while building the list are logged, and the
        /// partial list is returned sorted by name.
        /// </summary>
        public override IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);
            if (wifiDevice != null)
            {
                List<ISelmetraFileInfo> deviceFiles = _geminiToolHelper.GetAllFileAsync(tool);
                return deviceFiles
                    .Select(x => new ToolFile(x.FileName, x.ModifiedDate, x))
                    .OrderBy(x => x.FileName)
                    .ToList();
            }

            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return null;

            GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype

            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

            Collection<IToolFile> files = new Collection<IToolFile>();

            // The three listings are fetched before the try, so a failure here reaches the caller.
            Dictionary<string, object> sdDir = _engineWrapper.GetDirectoryContents(GeminiCamera.FilesystemRoot.SD, "/", true, true);
            Dictionary<string, object> usbDir = _engineWrapper.GetDirectoryContents(GeminiCamera.FilesystemRoot.USB, "/", true, true);
            Dictionary<string, object> dcimDir = _engineWrapper.GetDirectoryContents(GeminiCamera.FilesystemRoot.eMMC, "/", true, true);

            try
            {
                foreach (string file in sdDir.Keys)
                    if (CheckFileName(file))
                    {
                        DateTime date = ((CameraDirEntry)sdDir[file]).ModifiedTimestamp;
                        files.Add(new ToolFile(file, date));
                    }

                foreach (string file in usbDir.Keys)
                    if (CheckFileName(file))
                    {
                        DateTime date = ((CameraDirEntry)usbDir[file]).ModifiedTimestamp;
                        files.Add(new ToolFile(file, date));
                    }

                foreach (string file in dcimDir.Keys)
                    if (CheckFileName(file))
                    {
                        DateTime date = ((CameraDirEntry)dcimDir[file]).ModifiedTimestamp;
                        files.Add(new ToolFile(file, date));
                    }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("GetDirectoryContent", ex);
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }

            return files.OrderBy(x => x.FileName);
        }

        /// <summary>
        /// Disposes the manager before the base unload runs.
        /// </summary>
        public override void Unload()
        {
            _engineManagerWrapper.Dispose();
            base.Unload();
        }

        /// <summary>
        /// True when a discovery pass finds any camera or the helper reports a connection. Every
        /// call runs a discovery refresh.
        /// </summary>
        public override bool IsConnected()
        {
            //use file util instance to detect if the camera is connected.
            _engineManagerWrapper.RefreshAvailableCamerasCollection();
            if (_engineManagerWrapper.AvailableCamerasCount > 0)
                return true;

            if (_geminiToolHelper.IsConnected)
                return true;

            return false;
        }

        public override bool CheckingForFirmware { get; set; }

        public override void DeleteFilesAsync(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            _geminiToolHelper.DeleteFiles(tool, toolFiles, parallelOptions, progressUpdate);
        }

        /// <summary>
        /// Each assignment raises a change notification, even when the value is unchanged.
        /// </summary>
        public override bool EnableUpdateFromMenu
        {
            get
            {
                return _enableUpdateFromMenu;
            }
            set
            {
                _enableUpdateFromMenu = value;
                RaisePropertyChanged(nameof(EnableUpdateFromMenu));
            }
        }

        public override bool IsPINCodeRequired
        {
            get
            {
                return _isPINCodeRequired;
            }
            set
            {
                _isPINCodeRequired = value;
            }
        }

        /// <summary>
        /// Checks one camera against the server manifest and may prompt for an update. It returns
        /// at once while CheckingForFirmware is set; it sets that flag itself once the engine
        /// connects and does not clear it. It reads camera info and versions, and flags RED
        /// firmware for SOC major 7 and up. The manifest and package names come from the first
        /// letter of the engine serial, and the base URL from the first line of Ti200FW.net. When
        /// an update applies and the engine is connected, it enables the menu entry and prompts.
        /// </summary>
        public override void CheckForFirmwareUpdates(object device)
        {
            ZenmeRexLogger.Logger.LogDebug($"CheckForFirmwareUpdates Started CheckingForFirmware : {CheckingForFirmware}");
            if (CheckingForFirmware)
                return;

            ISsdpDeviceWrapper ssdpDevice = device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return;


            try
            {
                //Open Connection
                GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

                // One more connection attempt is made; if it also fails, the check ends without a
                // message.
                if (_engineWrapper?.Engine == null)
                {
                    GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
                    _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                    if (_engineWrapper?.Engine == null)
                        return;
                }

                CheckingForFirmware = true;

                string fwLocalFilename = string.Empty;
                string updateFileNameOnServer = string.Empty;

                JsonCameraInfo_Rev3 camInfo = _engineWrapper.GetCameraInfo_Rev3();
                if (camInfo == null)
                {
                    ZenmeRexLogger.Logger.LogDebug("CheckForFirmwareUpdates camInfo is null");
                    return;
                }

                cameraFirmwareVersion = _engineWrapper.GetCameraVersion(ssdpDevice);

                // Red Firmware or not
                _isRedFirmware = cameraFirmwareVersion?.SOCVersion != null && cameraFirmwareVersion.SOCVersion.Major >= 7;
                ZenmeRexLogger.Logger.LogDebug($"CheckForFirmwareUpdates > isRedFirmware : {_isRedFirmware}");

                string serNoStr = camInfo.engine_serial_number;
                string typeStr = serNoStr.Substring(0, 1);
                // The first letter selects the manifest and package pair: O selects the TiX500
                // names, T, B, A and F the TiS10 names, and any other letter the Ti200 names. RED
                // cameras use the -EURED manifests and .zip.gpg packages; the others use .xml
                // manifests and .zip packages.
                switch (serNoStr.ToUpper()[0])
                {
                    case 'O':
                        fwLocalFilename = _isRedFirmware ? "TiX500FW-EURED.xml" : "TiX500FW.xml";
                        updateFileNameOnServer = _isRedFirmware ? "TiX500Firmware-EURED.zip.gpg" : "TiX500Firmware.zip";
                        break;
                    case 'T':
                    case 'B':
                    case 'A':
                    case 'F':
                        fwLocalFilename = _isRedFirmware ? "TiS10FW-EURED.xml" : "TiS10FW.xml";
                        updateFileNameOnServer = _isRedFirmware ? "TiS10Firmware-EURED.zip.gpg" : "TiS10Firmware.zip";
                        break;
                    case 'E':
                    case 'D':
                    case 'G':
                    case 'C':
                    default:
                        fwLocalFilename = _isRedFirmware ? "Ti200FW-EURED.xml" : "Ti200FW.xml";
                        updateFileNameOnServer = _isRedFirmware ? "Ti200Firmware-EURED.zip.gpg" : "Ti200Firmware.zip";
                        break;
                }

                // A relative path, resolved against the process's current directory.
                if (!File.Exists("Ti200FW.net"))
                {
                    return;
                }

                // now get the url from the cache file in the app directory, which is updated once all plugins loaded at runtime
                string[] geminiUpdateLocations = File.ReadAllLines("Ti200FW.net");

                // A missing file, an empty file or an empty first line ends the check quietly.
                // Only the first line is used as the base location.
                if (geminiUpdateLocations == null || geminiUpdateLocations.Length == 0 || string.IsNullOrEmpty(geminiUpdateLocations[0]))
                {
                    return;
                }

                string firmwareAddress = geminiUpdateLocations[0];

                string address = Path.Combine(firmwareAddress, fwLocalFilename);

                availableFirmwareVersion = GetVersionFromServer(address);

                GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

                // An empty _firmwareVersion means the version was not read at connect time. It is
                // fetched again and written to _tool, so _tool must already be set.
                if (string.IsNullOrEmpty(_firmwareVersion))
                {
                    cameraFirmwareVersion = _engineWrapper.GetCameraVersion(ssdpDevice);
                    _firmwareVersion = GetVersionString(cameraFirmwareVersion?.SOCVersion);

                    //For Case:Device is already connected and Firmware Version is not retrived due to some reasons,so retrive it here

                    _tool.FirmwareVersion = _firmwareVersion;

                }
                ZenmeRexLogger.Logger.LogDebug("CheckForFirmwareUpdates _firmwareVersion : " + _firmwareVersion);

                // UpdateAvailable is evaluated here and again just below; each read recomputes the
                // answer from the engine state.
                UpdateVersionInfo(UpdateAvailable, ref _firmwareVersion);

                if (!UpdateAvailable)
                {
                    EnableUpdateFromMenu = false;
                    return;
                }

                if (_engineManagerWrapper.EngineState != EngineState.CONNECTED)
                {
                    return;
                }

                EnableUpdateFromMenu = true;

                ShowAndConfirmFirmwareDownload(updateFileNameOnServer, geminiUpdateLocations);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Check For Firmware Update", ex);
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }

            ZenmeRexLogger.Logger.LogDebug($"CheckForFirmwareUpdates Completed. EnableUpdateFromMenu : {EnableUpdateFromMenu}");
        }

        /// <summary>
        /// Forwards to the manager. UpdateFirmware sets it false while the update form is open, and
        /// the closed handler sets it true again.
        /// </summary>
        public bool CameraScanningActive
        {
            get
            {
                return _engineManagerWrapper.CameraScanningActive;
            }
            set
            {
                _engineManagerWrapper.CameraScanningActive = value;
            }
        }

        /// <summary>
        /// Toggles playback and returns the new state.
        /// </summary>
        public override bool Play()
        {
            _playing = !_playing;
            return _playing;
        }

        public override bool Pause()
        {
            _playing = false;
            return _playing;
        }

        /// <summary>
        /// Stops playback, then saves the last composed frame. A .bmp extension in any case gives
        /// BMP, and any other extension gives JPEG. False when no frame has been composed yet.
        /// </summary>
        public override bool Save(string fileName)
        {
            _playing = false;
            if (_bitmap != null)
            {
                ImageFormat format = System.Drawing.Imaging.ImageFormat.Jpeg;
                if (Path.GetExtension(fileName.ToLower()).CompareTo(".bmp") == 0)
                {
                    format = System.Drawing.Imaging.ImageFormat.Bmp;
                }

                _bitmap.Save(fileName, format);
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Resets the camera GUI, then presses F2. Each step tries the streamable device first and
        /// falls back to the engine on its own.
        /// </summary>
        public override void SetToHome()
        {
            if (!PostGuiEventResetForWifi())
                _engineWrapper.PostGUIEvent_ResetGUI();

            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F2))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F2);
            }
        }

        /// <summary>
        /// The key methods from here on follow one pattern: post the key press to the streamable
        /// device, and post it through the engine only when no device exists.
        /// </summary>
        public override void SetToF1()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F1))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F1);
            }
        }

        public override void SetToF2()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F2))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F2);
            }
        }

        public override void SetToF3()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F3))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F3);
            }
        }

        public override void SetToRightArrow()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_Right))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_Right);
            }
        }

        public override void SetToLeftArrow()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_Left))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_Left);
            }
        }

        public override void SetToTopArrow()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_Up))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_Up);
            }
        }

        public override void SetToDownArrow()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_Down))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_Down);
            }
        }

        /// <summary>
        /// This will trigger camera and auto focus when this function is invoked.
        /// </summary>
        public override void SetTrigger()
        {
            // Trigger the camera.
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_T))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_T);
            }

            // Notify camera to do auto focus.
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F1))
            {
                // Sent after the trigger key; each of the two keys falls back to the engine
                // separately.
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F1);
            }
        }

        public override void SetLaserPress()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_L))
            {
                // Only the engine path passes the extra false argument for the laser key; press
                // and release do the same.
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_L,
                    false);
            }
        }

        public override void SetLaserRelease()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.release,
                GeminiCamera.Qt_Keymapping.Qt_Key_L))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.release,
                    GeminiCamera.Qt_Keymapping.Qt_Key_L,
                    false);
            }
        }

        /// <summary>
        /// The streamable device receives only coordinates, while the engine path receives the full
        /// MouseEventArgs; move and release work the same way.
        /// </summary>
        public override void SendMouseDownEvents(MouseEventArgs eventArgs)
        {
            if (!PostGuiEventMouseForWifiSdk(
                GeminiCamera.GUIAction.press,
                eventArgs))
            {
                _engineWrapper.PostGUIEvent_Mouse(
                    GeminiCamera.GUIAction.press,
                    eventArgs);
            }
        }


        public override void SendMouseMoveEvents(MouseEventArgs eventArgs)
        {
            if (!PostGuiEventMouseForWifiSdk(
                GeminiCamera.GUIAction.move,
                eventArgs))
            {
                _engineWrapper.PostGUIEvent_Mouse(
                    GeminiCamera.GUIAction.move,
                    eventArgs);
            }
        }

        public override void SendMouseUpEvents(MouseEventArgs eventArgs)
        {
            if (!PostGuiEventMouseForWifiSdk(
                GeminiCamera.GUIAction.release,
                eventArgs))
            {
                _engineWrapper.PostGUIEvent_Mouse(
                    GeminiCamera.GUIAction.release,
                    eventArgs);
            }
        }

        public override void SetToTorch()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_O))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_O);
            }
        }

        public override void SetToZenmeRex()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F9))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F9);
            }
        }

        public override void SetToMemory()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F12))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F12);
            }
        }

        public override void SetToZoom()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_X))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_X);
            }
        }

        public override void SetToIrFusion()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F8))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F8);
            }
        }

        public override void SetToAutoManual()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F11))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F11);
            }
        }

        public override void SetToReScale()
        {
            if (!PostGuiEventKeyWifi(
                GeminiCamera.GUIAction.press,
                GeminiCamera.Qt_Keymapping.Qt_Key_F10))
            {
                _engineWrapper.PostGUIEvent_Key(
                    GeminiCamera.GUIAction.press,
                    GeminiCamera.Qt_Keymapping.Qt_Key_F10);
            }
        }

        /// <summary>
        /// Uses the streamable device when one is found. Otherwise it writes the engine's mode only
        /// if an engine connection is open, and does nothing when none is.
        /// </summary>
        public override void SetToRemoteControl(bool isRemoteControl)
        {
            if (SetCameraModeForWifi(isRemoteControl))
                return;

            if (_engineWrapper?.Engine == null)
                return;

            _engineWrapper.CameraMode = isRemoteControl
                ? GeminiCamera.CameraCommunicationMode.remote
                : GeminiCamera.CameraCommunicationMode.local;
        }

        /// <summary>
        /// Reboots through the streamable device, otherwise through the engine.
        /// </summary>
        public override void SetToPower()
        {
            if (RebootForWifi())
                return;

            _engineWrapper.Reboot();
        }

        /// <summary>
        /// Starts the base scan first, then the helper's scan.
        /// </summary>
        public override void StartToolScanAndNotify()
        {
            base.StartToolScanAndNotify();
            _geminiToolHelper.StartToolScanAndNotify();
        }
        public override void PauseNotifyToolScanData()
        {
            base.PauseNotifyToolScanData();
            _geminiToolHelper.PauseNotifyToolScan();
        }


        /// <summary>
        /// Enables radios for activation. On a WiFi streamable device, the tool's serial is first
        /// checked with CheckIfRadioEnablingAllowed. If allowed, WiFi is always enabled and the
        /// other three radios follow their flags. If the WiFi path is unavailable or throws, the
        /// engine path reads the camera info. If allowed, it enables WiFi, CNX, classic Bluetooth
        /// and low-energy Bluetooth in turn, reopening the connection before each call if the
        /// engine has gone. On the engine path, true is set once the check passes, even if a later
        /// call throws.
        /// </summary>
        public override bool ActivateRadio(ITool tool, bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable)
        {
            if (tool == null)
                return false;

            //  Using the WiFi SDK if possible 
            try
            {
                ISelmetraStreamableDevice wifiDevice = GetWifiStreamableDevice(tool);
                if (wifiDevice != null)
                {
                    ZenmeRexLogger.Logger.LogDebug("Gemini tool type: WiFi SDK radio activation");

                    // Check whether the camera allows enabling radios.
                    var wifiCamInfo = new JsonCameraInfo_Rev3
                    {
                        camera_serial_number = tool?.SerialNumber ?? string.Empty
                    };

                    if (!CheckIfRadioEnablingAllowed(wifiCamInfo))
                    {
                        ZenmeRexLogger.Logger.LogWarning("ActivateRadio - Radio certification unavailable for WiFi camera: " + wifiCamInfo.camera_serial_number);
                        return false;
                    }

                    return EnableRadioForWifi(tool, true, bleEnable, btcEnable, cnxEnable);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ActivateRadio - WiFi SDK path failed", ex);
            }

            //  Fallback to SmartView SDK 
            ISsdpDeviceWrapper ssdpDevice = tool.Device as ISsdpDeviceWrapper;
            if (ssdpDevice == null)
                return false;

            GetPinForConnectedDevice(ssdpDevice?.Device);// setting pin based on devicetype
            _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
            bool retn = false;

            JsonCameraInfo_Rev3 camInfo = null;
            if (_engineWrapper.Engine == null)
                _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);

            camInfo = _engineWrapper.Engine?.GetCameraInfo_Rev3();
            ZenmeRexLogger.Logger.LogDebug("Gemini tool type: Simplified radio activation");
            try
            {
                if (CheckIfRadioEnablingAllowed(camInfo))
                {
                    retn = true;

                    if (_engineWrapper.Engine == null)
                        _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                    ZenmeRexLogger.Logger.LogDebug("Enable radio: WiFi");
                    _engineWrapper.EnableRadio(EnableRadioForm.EnableType.WiFi);

                    if (_engineWrapper.Engine == null)
                        _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                    ZenmeRexLogger.Logger.LogDebug("Enable radio: CNX");
                    _engineWrapper.EnableRadio(EnableRadioForm.EnableType.CNX);

                    if (_engineWrapper.Engine == null)
                        _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                    ZenmeRexLogger.Logger.LogDebug("Enable radio: BluetoothClassic");
                    _engineWrapper.EnableRadio(EnableRadioForm.EnableType.BluetoothClassic);

                    if (_engineWrapper.Engine == null)
                        _engineManagerWrapper.OpenCameraConnection(ssdpDevice, _pin);
                    ZenmeRexLogger.Logger.LogDebug("Enable radio: BluetoothLowEnergy");
                    _engineWrapper.EnableRadio(EnableRadioForm.EnableType.BluetoothLowEnergy);
                }
            }
            catch (Exception e)
            {
                {
                    ZenmeRexLogger.Logger.LogException("ActivateRadio", e);
                }
            }
            finally
            {
                _engineManagerWrapper.CloseCameraConnection();
            }

            return retn;
        }

        /// <summary>
        /// Allows radio activation only if the certificate table has a "C" for this camera model in
        /// the PC's region. The model is the serial before the first dash, upper-cased, so
        /// "TI400-12345" gives "TI400". The region's three-letter code becomes "EU" when it is on
        /// the European list, and the ISO list then turns it into a country name. Each data row's
        /// first column is a regular expression matched against the model. From the fifth column
        /// on, the header gives the country. False when camInfo or the table is missing.
        /// </summary>
        public bool CheckIfRadioEnablingAllowed(JsonCameraInfo_Rev3 camInfo)
        {
            ZenmeRexLogger.Logger.LogDebug("CheckIfRadioEnablingAllowed begin");
            bool retn = false;

            if (camInfo == null)
            {
                return false;
            }

            string csn = camInfo.camera_serial_number.ToUpperInvariant();
            string[] cameraArrayWithoutDash = csn.Split('-');
            string camModel = cameraArrayWithoutDash[0];
            ZenmeRexLogger.Logger.LogDebug("Camera model: " + camModel);

            // RegionInfo.CurrentRegion follows the Windows region setting of the PC, not the
            // camera.
            string region = RegionInfo.CurrentRegion.ThreeLetterISORegionName;
            foreach (string iso3166Region in _iso3166List_Europe_raw)
            {
                if (iso3166Region.CompareTo(region) == 0)
                {
                    region = "EU";
                    break;
                }
            }
            ZenmeRexLogger.Logger.LogDebug("Region: " + region);

            if ((radioCertsRawData != null) && (radioCertsRawData.Length > 0))
            {
                //get headers only, 
                string header = radioCertsRawData[0];

                string[] headerArray = header.Split(',');

                //need this to get countries to an array that includes name & 3 letter Alpha-3 code seperated by ','.
                Dictionary<string, string> iso3166Regions = new Dictionary<string, string>();

                // ISO list lines have the form "name, code", and the dictionary maps each trimmed
                // code to its name, so "United States, USA" maps "USA" to "United States". A
                // region with no entry throws KeyNotFoundException.
                foreach (string iso3166Region in _iso3166List_raw)
                {
                    string[] r = iso3166Region.Split(',');
                    iso3166Regions[r[1].Trim()] = r[0].Trim();
                }

                string country = iso3166Regions[region];

                ZenmeRexLogger.Logger.LogDebug("Country: " + country);


                for (int i = 1; i < radioCertsRawData.Length; i++)
                {
                    string row = radioCertsRawData[i];
                    string[] rowArray = row.Split(',');
                    //regex for cameamodel column
                    Regex r = new Regex(rowArray[0]);
                    Match m = r.Match(camModel);

                    if (m.Success) //camera model matched
                    {
                        //now iterate through 5th colum till end for country
                        for (int j = 4; j < rowArray.Length; j++)
                        {
                            // The country must equal the header cell exactly, case included.
                            if (headerArray[j].CompareTo(country) == 0)
                            {
                                if (rowArray[j].CompareTo("C") == 0)
                                {
                                    retn = true;
                                    ZenmeRexLogger.Logger.LogDebug("Certificate found for Camera model and Country combination");
                                    break;
                                }
                            }
                        }
                    }

                    if (retn) //if row by camera model and country combination found 
                    {
                        break;//break the outerloop
                    }
                }

                if (!retn)
                    ZenmeRexLogger.Logger.LogDebug("Certificate not found for Camera model and Country combination");

            }

            ZenmeRexLogger.Logger.LogDebug("CheckIfRadioEnablingAllowed end");
            return retn;
        }

        /// <summary>
        /// Certificate table lines: a header row, then one row per model pattern. When it is null
        /// or empty, CheckIfRadioEnablingAllowed returns false.
        /// </summary>
        private string[] radioCertsRawData = null;
        /// <summary>
        /// Country lines in "name, code" form, where code is a three-letter code.
        /// </summary>
        private string[] _iso3166List_raw = null;
        /// <summary>
        /// Three-letter region codes that CheckIfRadioEnablingAllowed maps to "EU".
        /// </summary>
        private string[] _iso3166List_Europe_raw = null;

        /// <summary>
        /// Exposes the same device choice used for remote GUI events; CanRemoteControl relies on
        /// it.
        /// </summary>
        public BriviFen.Models.ISelmetraStreamableDevice GetStreamableDeviceForCurrentTool()
		{
			return GetStreamableDeviceForGuiEvents();
		}

		#endregion Public Methods
	}
}
