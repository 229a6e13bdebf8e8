using BriviFen.Models.Response;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Delegates;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// Define the tool type
    /// </summary>
    [InheritedExport]
    public interface IToolType
    {
        /// <summary>
        /// Tool's name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Firmware version
        /// </summary>
        string Firmware { get; }
        /// <summary>
        /// Checks if we support the delete operation
        /// </summary>
        bool SupportsDelete { get; }

        /// <summary>
        /// Return true if the there no measurement on camera
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        bool IsMemoryEmpty(ITool tool);

        /// <summary>
        /// Gets the contents of a given directory from a tool
        /// </summary>
        /// <param name="tool">Target tool</param>
        /// <param name="path">Tool's directory that we want to retrieve the contents from</param>
        /// <returns>A collection of IToolFiles that reflect the contents of the given tool directory</returns>
        IEnumerable<IToolFile> GetDirectoryContents(ITool tool,string path = null);

        /// <summary>
        /// Creates the Tool's registration link
        /// </summary>
        /// <param name="tool">Tool to create the Registration link</param>
        /// <param name="feature">Distinguish FLIR or KPA request from TOOL</param>
        /// <param name="baseUrl">Base URL</param>
        /// <param name="language">Language to present in the URL</param>
        /// <returns>The target tool's autentication link</returns>
        string GetRegistrationLink(ITool tool,string baseUrl,string language, EnableType feature = EnableType.KPA);

        /// <summary>
        /// Verifies if tool supports registration or not
        /// </summary>
        /// <param name="tool">Tool</param>
        /// <returns>True if registration supported</returns>
        bool SupportsRegistration(ITool tool);

        /// <summary>
        /// Gets the supported Radio Types
        /// </summary>
        /// <returns>Enumerable of the supported Radio types</returns>
        IEnumerable<EnableType> GetRadioTypes(ITool tool);

        /// <summary>
        /// Verifies an authorization code
        /// </summary>
        /// <param name="tool">Target tool</param>
        /// <param name="codeToTest">code to test</param>
        /// <param name="feature">Distinguish FLIR or KPA request</param>
        /// <returns>True if authorization is valid; false otherwise</returns>
        bool VerifyAuthCode(ITool tool, string codeToTest, EnableType feature = EnableType.KPA);

        /// <summary>
        /// Activates the tool
        /// </summary>
        /// <param name="tool">Tool to be activated</param>
        /// <param name="feature">Distinguish FLIR or KPA enable request</param>
        /// <param name="authCode">Autorization code to activate the tool</param>
        bool ActivateTool(ITool tool, string authCode, EnableType feature = EnableType.KPA);
            

        /// <summary>
        /// Deletes a given file in a tool
        /// </summary>
        /// <param name="tool">Target tool where the file is</param>
        /// <param name="fileName">Name of the file to be deleted</param>
        void DeleteFile(ITool tool, string fileName);

        /// <summary>
        /// Unloads everything 
        /// </summary>
        void Unload();
        /// <summary>
        /// Checks if there is a device connected
        /// </summary>
        /// <returns>True if connected False if otherwise</returns>
        bool IsConnected();

        /// <summary>
        /// Checks if EnableUpdateFromMenu is Enabled or not
        /// </summary>
        /// <returns>True/False</returns>
        bool EnableUpdateFromMenu { get; }

        /// <summary>
        /// Checks if there is a update staging.
        /// </summary>
        /// <returns>True if Update is staging False if otherwise</returns>
        bool CheckingForFirmware { get; set; }

        /// <summary>
        /// The start payload is a pair of integers; their meaning is defined by the implementing
        /// type.
        /// </summary>
        event EventHandler<KeyValuePair<int, int>> OnFirmwareUpdateStart;
        /// <summary>
        /// Completion reports an integer together with a string.
        /// </summary>
        event EventHandler<KeyValuePair<int, string>> OnFirmwareUpdateComplete;
        /// <summary>
        /// Progress is reported as two longs and an int, for example a byte count, a total and a
        /// percentage.
        /// </summary>
        event EventHandler<Tuple<long, long, int>> OnFirmwareUpdateInProgress;

        /// <summary>
        /// Check for firmware updates on the camera
        /// </summary>
        void CheckForFirmwareUpdates(object device);
        /// <summary>
        /// Check for firmware updates on the camera
        /// </summary>
        void CheckForFirmwareUpdates(object device, CancellationToken token);

        /// <summary>
        /// Download a file from the tool
        /// </summary>
        /// <param name="tool">Target tool</param>
        /// <param name="fileName">Tool's file to be downloaded</param>
        /// <returns>List of files downloaded</returns>
        List<string> DownloadFile_Ex(ITool tool, List<string> fileName, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
                                CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute, string cusomMessage = null);

        /// <summary>
        /// Downloads files from the tool
        /// </summary>
        /// <param name="tool">Target tool</param>
        /// <param name="toolFiles">List of files to be downloaded from the tool</param>
        /// <param name="cancellationToken">Cancellation token usd to signal to stop the operation</param>
        /// <param name="onDownloadExecute">Callback to provide control back to the view</param>
        /// <returns>List of files downloaded</returns>
        List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
                        CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute);

        /// <summary>
        /// Delete all the given files in the tool
        /// </summary>
        /// <param name="tool">Tool</param>
        /// <param name="files">Collection of files to be deleted</param>
        /// <param name="progressUpdate">A handler to update the progress of the operation</param>
        /// <param name="cancellationToken">Cancellation token usd to signal to stop the operation</param>
        void DeleteFiles(ITool tool, IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken);

        /// <summary>
        /// Activates the Tool radio values
        /// </summary>
        /// <param name="tool">Tool</param>
        /// <param name="wifiEnable">should activate or deactivate Wifi</param>
        /// <param name="bleEnable">should activate or deactivate BLE</param>
        /// <param name="btcEnable">should activate or deactivate BTC</param>
        /// <param name="cnxEnable">should activate or deactivate CNX</param>
        /// <returns>operation succeded or not [True | False]</returns>
        bool ActivateRadio(ITool tool,bool wifiEnable, bool bleEnable, bool btcEnable, bool cnxEnable);

        /// <summary>
        /// Gets the Wifi Radio status for the given access point 
        /// </summary>
        /// <returns>the wifi activation status for the remote display capability</returns>
        bool GetWifiActiveRadioStatus();

        /// <summary>
        /// Event fired when a tool is connected
        /// </summary>
        event ToolsConnect OnToolsConnect;

        /// <summary>
        /// Event fired when a tool is disconnected
        /// </summary>
        event ToolsDisconnect OnToolsDisconnect;

        /// <summary>
        /// Methord used to trigger sending data notifications
        /// </summary>
        void StartToolScanAndNotify();

        /// <summary>
        /// Methord used to pause sending of data notifications to DC
        /// </summary>
        void PauseNotifyToolScanData();

        /// <summary>
        /// Event fired when firmware update is available
        /// </summary>
        event FirmwareAvailable OnFirmwareAvailable;

        /// <summary>
        /// Pauses the periodic refresh of available cameras; StartRefreshingAvailableCamera resumes
        /// it.
        /// </summary>
        void StopRefreshingAvailableCamera();

        /// <summary>
        /// Resumes the periodic refresh of available cameras.
        /// </summary>
        void StartRefreshingAvailableCamera();
        /// <summary>
        /// Returns only directories, whereas GetDirectoryContents returns a directory's entries; a
        /// null path defaults to the implementation's root.
        /// </summary>
        IEnumerable<IToolFile> GetDirectories(ITool tool, string path = null);
        /// <summary>
        /// Authenticates the tool with the camera PIN; check IsPINCodeRequired before calling.
        /// </summary>
        AuthenticateResponse ToolAuthenticate(ITool tool, string cameraPin);
        /// <summary>
        /// Writable, so the flow can switch PIN entry on or off for each tool.
        /// </summary>
        bool IsPINCodeRequired { get; set; }
    }
}
