using System;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.ComponentModel.Composition;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// A connected tool. Equality comes through IEquatable, so collections compare tools with
    /// Equals rather than by reference.
    /// </summary>
    public interface ITool : IEquatable<ITool>
    {
        /// <summary>
        /// Tools Connected Device Type ( USB, Bluetooth, WLAN and Emulator)
        /// </summary>
        ConnectedToolType ConnectedToolType { get; }

        /// <summary>
        /// Gets a value indicating whether this object is a cnx tool.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this object is cnx tool; otherwise, <c>false</c>.
        /// </value>
        bool IsCnxTool { get; set; }

        /// <summary>
        /// Returns the Name of the USB Port through which device is connected
        /// </summary>
        string ComPortName { get; set; }

        /// <summary>
        /// Returns the type of connected device.
        /// </summary>
        IToolType ToolType { get; }

        /// <summary>
        /// Wi-Fi Station Guid
        /// </summary>
        string WirelessId { get; set; }

        /// <summary>
        /// Device name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Device model
        /// </summary>
        string Model { get; }

        /// <summary>
        /// Camera firmware version
        /// </summary>
        string FirmwareVersion
        {
            // Unlike Name, Model and SerialNumber, the firmware version has a setter, so it can
            // change after connection, for example after an update.
            get;
            // The setter lets callers update the stored version without reconnecting.
            set;
        }

        /// <summary>
        /// Device serial number
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Device communication protocol
        /// </summary>
        string Protocol { get; }

        /// <summary>
        /// Communication channel
        /// </summary>
        CommunicationChannel Channel { get; }

        /// <summary>
        /// Device reference handler
        /// </summary>
        object Device { get; }

        /// <summary>
        /// True if logged in False otherwise.
        /// </summary>
        bool CanConnect { get; }

        /// <summary>
        /// true if memory is being cleaned.
        /// </summary>
        bool IsMemoryBeingCleaned { get; set; }

        /// <summary>
        /// Asynchronously gets the tool's file list for a given path
        /// </summary>
        /// <param name="path">Path for which to retreive the files</param>
        /// <returns>List of files in the tool for a given path</returns>
        Task<IEnumerable<IToolFile>> GetDirectoryContentsAsync(string path = null);

        /// <summary>
        /// Asynchronously gets the tool's IR directory list
        /// </summary>
        /// <returns>List of directories in the tool</returns>
        Task<IEnumerable<IToolFile>> GetDirectoriesAsync();

        /// <summary>
        /// Deletes a given file from the tool
        /// </summary>
        /// <param name="fileName">File to be deleted</param>
        /// <returns>A Task with the operation being performed</returns>
        Task DeleteFileAsync(string fileName);

        /// <summary>
        /// Checks and Downloads certificate for matrix camera calibration for taking measurements.
        /// </summary>
        Func<ITool, string, bool> DownloadCameraCalibrationCertificate { get; set; }

        /// <summary>
        /// Checks camera calibration status for infrared trax camera.
        /// </summary>
        Func<ITool, bool> CheckIfCalibrationCertificateExists { get; set; }

        /// <summary>
        /// Delete all the given files in the tool
        /// </summary>
        /// <param name="files">Collection of files to be deleted</param>
        /// <param name="progressUpdate">A handler to update the progress of the operation</param>
        /// <param name="cancellationToken">Cancellation token usd to signal to stop the operation</param>
        /// <returns>The task that deletes all the files from the tool current directory</returns>
        Task DeleteFiles(IList<IToolFile> files, Action<int, int> progressUpdate, CancellationTokenSource cancellationToken);

        /// <summary>
        /// Download a file from the tool
        /// </summary>
        /// <param name="fileName">Tool's file to be downloaded</param>
        /// <returns>List of files downloaded</returns>
        Task<List<string>> DownloadFile_Ex(List<string> fileName, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
                                        CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute, string customMessage = null);

        /// <summary>
        /// Downloads a list of files from the tool
        /// </summary>
        /// <param name="toolFiles">List of files to be downloaded from the tool</param>
        /// <param name="cancellationToken">Cancellation token usd to signal to stop the operation</param>
        /// <param name="onDownloadExecute">Callback to provide control back to the view</param>
        /// <returns>List of files downloaded</returns>
        Task<List<string>> DownloadFiles(IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
                                        CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute);

        /// <summary>
        /// Asynchronously deletes a list of files from the tool
        /// </summary>
        /// <param name="toolFiles">Files to be deleted</param>
        /// <param name="parallelOptions">Parallel options to be used during the operations</param>
        /// <param name="progressUpdate">Progress update</param>
        /// <returns>A Task with the operation being performed</returns>
        Task DeleteFilesAsync(IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate);

        /// <summary>
        /// Asynchronous wrappers over the synchronous refresh controls on IToolType.
        /// </summary>
        Task StopRefreshingAvailableCamera();

        /// <summary>
        /// Resumes the refresh that StopRefreshingAvailableCamera paused.
        /// </summary>
        Task StartRefreshingAvailableCamera();
    }
}
