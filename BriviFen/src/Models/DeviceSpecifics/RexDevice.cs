/*
 * REX device that reaches its files through an IFileCrud resolved from the service locator under
 * "Rex". Listing reads each comma-separated directory from the formatted "fileListMMC" resource
 * template and merges them with its AggregateResults override; downloads and deletes go through
 * the base class's generic loops. PIN authentication and lock status post a JSON id to their
 * resource paths and hand the parsed response to a callback. A non-empty LocalDrivePath makes
 * listing and downloading unsupported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

using BriviFen.FileSystems;
using static BriviFen.Locator.AppServiceLocator;
using BriviFen.Models.Default;
using BriviFen.Models.Response;
using BriviFen.Model.Files;
using Newtonsoft.Json;

namespace BriviFen.Models.DeviceSpecifics
{
    public class RexDevice : SelmetraDevice
    {
        /// <summary>
        /// Resolved on first use by InitilaizeFileCrud and reused afterwards.
        /// </summary>
        private IFileCrud _fileCrud;
        const int OPTIMAL_BATTER_LEVEL = 10;
        public RexDevice()
        {
            Type = DeviceType.REX;
        }

        /// <summary>
        /// When non-empty, Download and GetAllFilesFromFileSystem throw NotSupportedException
        /// instead of using _fileCrud.
        /// </summary>
        internal string LocalDrivePath { get; set; }

        protected override Tuple<IEnumerable<string>, int> Download(string destFolder, IEnumerable<ISelmetraFileInfo> fileInfo,
            ParallelOptions cancellationToken, Action<int, int> progressUpdate, List<string> failedFiles,
            string protocol = null, string token = null)
        {
            if (!string.IsNullOrEmpty(LocalDrivePath))
            {
                throw new NotSupportedException();
            }
            InitilaizeFileCrud();

            // The template is formatted with the Protocol property, not the protocol argument,
            // which is only passed through to the transfer.
            var prefixPath = string.Format(Config.ResourcePaths["fileListMMC"], Protocol);

            // Each device path is the prefix plus "/" plus the file's name as listed.
            return GenericDownload(destFolder, fileInfo, cancellationToken, progressUpdate, failedFiles, file => prefixPath + FILE_DELIMITER + file.FileName, _fileCrud, protocol, token);
        }

        protected override Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAllFilesFromFileSystem(ParallelOptions cancellationToken, string protocol = null, string token = null)
        {
            if (!string.IsNullOrEmpty(LocalDrivePath))
            {
                throw new NotSupportedException();
            }
            InitilaizeFileCrud();
            return GetAgreegatedFiles(cancellationToken, protocol, token);
        }

        protected override bool CheckFirmwareUpdates()
        {
            return false;
        }

        protected override Task UpdateFirmwareForTool(CancellationToken cancelToken, Action<long, long, int> onUpdatingDelegete)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The address is Address and Config.Port joined with no separator added, so any separator
        /// must already be part of one of them. Config must be set on the first call.
        /// </summary>
        private void InitilaizeFileCrud()
        {
            if (_fileCrud == null)
                _fileCrud = ServiceLocator.Get<IFileCrud>("Rex", new Unity.Resolution.ParameterOverride("address", Address + Config.Port));
        }
        private Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAgreegatedFiles(ParallelOptions cancellationToken, string protocol = null, string token = null)
        {
            // The formatted template may name several directories separated by commas; for example
            // "a,b" gives two reads.
            string[] allResourcePaths = string.Format(Config.ResourcePaths["fileListMMC"], Protocol).Split(',');

            List<IDictionary<string, object>> filesList = new List<IDictionary<string, object>>();

            Tuple<IDictionary<string, object>, int> fileContentFromFileSystem;
            // Model must be set, or this throws. For PTi120 only the first listed directory is
            // read.
            if (Model.Equals("PTi120", StringComparison.InvariantCultureIgnoreCase))
            {
                fileContentFromFileSystem = _fileCrud.GetDirectoryContents(allResourcePaths[0], protocol, token);
                filesList.Add(fileContentFromFileSystem.Item1);
                // Cancellation is checked after each read, so a read in progress always finishes
                // first.
                CancelIfRequested(cancellationToken);
            }
            else
            {
                foreach (string resourcePath in allResourcePaths)
                {
                    fileContentFromFileSystem = _fileCrud.GetDirectoryContents(resourcePath, protocol, token);
                    filesList.Add(fileContentFromFileSystem.Item1);
                    CancelIfRequested(cancellationToken);
                }
            }

            var retrivedFiles = AggregateResults(filesList);
            return new Tuple<IEnumerable<ISelmetraFileInfo>, int>(retrivedFiles.Item1, retrivedFiles.Item2);
        }

        /// <summary>
        /// Deletes the files matching the file name.
        /// </summary>
        /// <param name="fileInfo">Files to be deleted.</param>
        /// <param name="cancellationToken">cancel deletion</param>
        /// <param name="progressUpdate">progress of total files completed</param>
        /// <param name="protocol">if changes needs to be updated</param>
        /// <param name="token">unique Id for current session</param>
        /// <returns>success files and fail files</returns>
        public override Tuple<IEnumerable<string>, IEnumerable<string>> Delete(IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken,
            Action<int, int> progressUpdate, string protocol = null, string token = null)
        {
            InitilaizeFileCrud();
            // The path comes from each file's DirectoryEntry.ImageLocation, so items need a
            // directory entry, such as those produced by the listing.
            return GenericDelete(fileInfo, _fileCrud, file => file.DirectoryEntry.ImageLocation + FILE_DELIMITER + file.FileName, cancellationToken, progressUpdate,
                protocol, token);
        }

        /// <summary>
        /// Same flattening and fallbacks as the base version, except the key is also passed as the
        /// third constructor argument.
        /// </summary>
        protected override Tuple<IEnumerable<ISelmetraFileInfo>, int> AggregateResults(List<IDictionary<string, object>> list)
        {
            Collection<ISelmetraFileInfo> items = new Collection<ISelmetraFileInfo>();
            try
            {
                foreach (var filesEntries in list)
                {
                    if (filesEntries != null)
                        foreach (var file in filesEntries.Keys)
                        {
                            try
                            {
                                items.Add(new SelmetraFileInfo(file, ((CameraDirEntry)filesEntries[file]).ModifiedTimestamp, file) { DirectoryEntry = (CameraDirEntry)filesEntries[file] });
                            }
                            catch
                            {
                                items.Add(new SelmetraFileInfo(file, DateTime.Now, file) { DirectoryEntry = (CameraDirEntry)filesEntries[file] });
                            }
                        }
                }
            }
            catch (Exception)
            {
                throw new OperationCanceledException();
            }
            return new Tuple<IEnumerable<ISelmetraFileInfo>, int>(items, 200);
        }

        /// <summary>
        /// Sends the PIN in an "Authenticate" header and the lock id as a JSON "id" body via
        /// Update. The callback runs on the task only when the call and parsing succeed; otherwise
        /// the returned task faults.
        /// </summary>
        protected override Task AuthenticateCameraPin(string pin, string lockIdentifier, Action<AuthenticateResponse> value)
        {
            InitilaizeFileCrud();
            return Task.Factory.StartNew(() =>
            {
                var path = string.Format(Config.ResourcePaths["authenticate"], Protocol);
                var headers = new Dictionary<string, string>
                    {
                        {"Authenticate", pin}
                    };
                var payLoad = JsonConvert.SerializeObject(new { id = lockIdentifier });
                var result = AuthenticateResponse.FromJson(_fileCrud.Update(path, payLoad, headers));
                value?.Invoke(result);
            });
        }

        /// <summary>
        /// Same request shape as authentication, but with no headers and posted to the "lockstatus"
        /// path.
        /// </summary>
        protected override Task VerifyCameraLockStatus(string lockIdentifier, Action<LockStatusResponse> value)
        {
            InitilaizeFileCrud();
            return Task.Factory.StartNew(() =>
            {
                var getLockStatus = string.Format(Config.ResourcePaths["lockstatus"], Protocol);
                var payLoad = JsonConvert.SerializeObject(new { id = lockIdentifier });
                var result = LockStatusResponse.FromJson(_fileCrud.Update(getLockStatus, payLoad));
                value?.Invoke(result);
            });
        }
    }
}
