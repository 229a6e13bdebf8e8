/*
 * Describes one connected tool: its identity, communication channel, an opaque device object and
 * optional certificate callbacks. File listing, download, deletion and camera refresh are all
 * delegated to the tool's IToolType, which receives this instance as its first argument. The async
 * wrappers run those synchronous calls on the thread pool through Task.Run. Two tools are equal
 * when their serial number and channel match. FirmwareVersion raises a Catel property-changed
 * notification on each assignment.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel.Data;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.Services.Tools.Default
{
    public class Tool : ModelBase, ITool
    {
        private string _firmwareVersion;
        private ConnectedToolType _connectedToolType;

        /// <summary>
        /// The five constructors set different subsets of properties, and anything a constructor
        /// skips keeps its default. For example, ConnectedToolType is assigned only in this
        /// overload, and Device stays null here.
        /// </summary>
        public Tool(
            IToolType toolType,
            string name,
            string serialNumber,
            CommunicationChannel channel,
            string model,
            ConnectedToolType connectedToolType,
            string firmwareVersion = null)
        {
            ToolType = toolType;
            Name = name;
            SerialNumber = serialNumber;
            Model = model;
            Channel = channel;
            _connectedToolType = connectedToolType;
            FirmwareVersion = firmwareVersion;
        }

        public Tool(
            IToolType toolType,
            string name,
            string serialNumber,
            CommunicationChannel channel,
            object device,
            string model = null,
            string firmwareVersion = null)
        {
            ToolType = toolType;
            Name = name;
            SerialNumber = serialNumber;
            Model = model;
            Channel = channel;
            Device = device;
            FirmwareVersion = firmwareVersion;
        }

        public Tool(
            IToolType toolType,
            string name,
            string serialNumber,
            CommunicationChannel channel,
            object device,
            Func<ITool, string, bool> DownloadCameraCalibrationCertificate,
            Func<ITool, bool> CheckIfCalibrationCertificateExists,
            string model = null,
            string firmwareVersion = null)
        {
            ToolType = toolType;
            Name = name;
            SerialNumber = serialNumber;
            Model = model;
            Channel = channel;
            Device = device;
            FirmwareVersion = firmwareVersion;
            this.DownloadCameraCalibrationCertificate = DownloadCameraCalibrationCertificate;
            this.CheckIfCalibrationCertificateExists = CheckIfCalibrationCertificateExists;
        }

        /// <summary>
        /// The parameter order here is name, model, serialNumber, unlike the other overloads, which
        /// take serialNumber before model.
        /// </summary>
        public Tool(
            IToolType toolType,
            string name,
            string model,
            string serialNumber,
            CommunicationChannel channel,
            string comPortName,
            bool isCnxTool)
        {
            ToolType = toolType;
            Name = name;
            SerialNumber = serialNumber;
            Model = model;
            Channel = channel;
            // This overload sets no device object and uses an empty firmware string rather than
            // null.
            Device = null;
            FirmwareVersion = "";
            ComPortName = comPortName;
            IsCnxTool = isCnxTool;
        }

        /// <summary>
        /// Here device comes before channel, the reverse of the other overloads; Protocol defaults
        /// to an empty string.
        /// </summary>
        public Tool(IToolType toolType, string name, string serialNumber, object device, CommunicationChannel channel, string wirelessId, string model, string firmwareVersion, string protocol = "")
        {
            ToolType = toolType;
            Name = name;
            SerialNumber = serialNumber;
            Model = model;
            Channel = channel;
            Device = device;
            FirmwareVersion = firmwareVersion;
            WirelessId = wirelessId;
            Protocol = protocol;
        }

        public ConnectedToolType ConnectedToolType => _connectedToolType;

        public bool IsCnxTool { get; set; }

        public string ComPortName { get; set; }

        public IToolType ToolType { get; private set; }

        public string WirelessId { get; set; }

        public string Name { get; private set; }

        public string SerialNumber { get; private set; }

        public string Model { get; private set; }

        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
            set
            {
                // The notification is raised on every set, including unchanged values and the
                // assignments made by the constructors.
                _firmwareVersion = value;
                RaisePropertyChanged(nameof(FirmwareVersion));
            }
        }

        public CommunicationChannel Channel { get; private set; }

        public object Device { get; private set; }

        public bool IsMemoryBeingCleaned { get; set; }

        public bool CanConnect
        {
            get
            {
                // Only the WiFi access-point and USB channels allow a connection; every other
                // channel yields false.
                return Channel == CommunicationChannel.WiFi_AccessPoint || Channel == CommunicationChannel.USB;
            }
        }

        /// <summary>
        /// Set by the certificate-callback constructor or later by callers; otherwise null, as is
        /// CheckIfCalibrationCertificateExists.
        /// </summary>
        public Func<ITool, string, bool> DownloadCameraCalibrationCertificate { get; set; }

        public Func<ITool, bool> CheckIfCalibrationCertificateExists { get; set; }
        public string Protocol { get; private set; }

        public async Task<IEnumerable<IToolFile>> GetDirectoryContentsAsync(string path = null)
        {
            // Task.Run unwraps the inner task, so the synchronous GetDirectoryContents call runs
            // on a pool thread and its result is returned.
            return await Task.Run(() => Task.FromResult(ToolType.GetDirectoryContents(this, path)));
        }

        public async Task DeleteFileAsync(string fileName)
        {
            await Task.Run(() => ToolType.DeleteFile(this, fileName));
        }

        public bool Equals(ITool other)
        {
            // Requires non-null other and SerialNumber. The same serial number on two channels
            // counts as two different tools.
            return SerialNumber.Equals(other.SerialNumber) && Channel.Equals(other.Channel);
        }

        public Task<List<string>> DownloadFile_Ex(List<string> fileName, string newMeasDetailFolderId,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
            System.Threading.CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute,
            string customMessage = null)
        {
            // The task is returned without being awaited, so exceptions from the tool type surface
            // when the caller awaits it.
            return Task.Run(() => ToolType.DownloadFile_Ex(this, fileName, newMeasDetailFolderId, addMeasurementFailures, cancellationToken, onDownloadExecute, customMessage));
        }

        public Task StopRefreshingAvailableCamera()
        {
            return Task.Run(() => ToolType.StopRefreshingAvailableCamera());
        }

        public Task StartRefreshingAvailableCamera()
        {
            return Task.Run(() => ToolType.StartRefreshingAvailableCamera());
        }

        public Task<List<string>> DownloadFiles(IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures,
            System.Threading.CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
        {
            return Task.Run(() => ToolType.DownloadFiles(this, toolFiles, newMeasDetailFolderId, addMeasurementFailures, cancellationToken, onDownloadExecute));
        }

        public async Task DeleteFilesAsync(IEnumerable<IToolFile> toolFiles, System.Threading.Tasks.ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            // Only tool types deriving from BaseToolType support bulk parallel deletion; for any
            // other type the task completes without deleting anything.
            if (ToolType is BaseToolType tool)
            {
                await Task.Run(() => tool.DeleteFilesAsync(this, toolFiles, parallelOptions, progressUpdate));
            }
        }

        public async Task DeleteFiles(IList<IToolFile> files, Action<int, int> progressUpdate, System.Threading.CancellationTokenSource cancellationToken)
        {
            await Task.Run(() => ToolType.DeleteFiles(this, files, progressUpdate, cancellationToken));
        }

        public async Task<IEnumerable<IToolFile>> GetDirectoriesAsync()
        {
            // Same thread-pool pattern as GetDirectoryContentsAsync, with a null path.
            return await Task.Run(() => Task.FromResult(ToolType.GetDirectories(this, null)));
        }
    }
}
