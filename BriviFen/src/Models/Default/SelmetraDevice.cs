/*
 * Base for a connected device that wraps blocking, device-specific listing, download and delete
 * calls in tasks and supplies shared loops that derived devices plug into. Public async methods
 * check their inputs and then run a derived Download, Delete or GetAllFilesFromFileSystem inside
 * Task.Factory.StartNew. Those overrides can call GenericDownload, GenericDelete and
 * AggregateResults with their own IFileCrud and path-building function. Progress is reported per
 * item as (done, total), and cancellation comes from the ParallelOptions token. Repeated transfer
 * errors end a loop with SelmetraDeviceDisConnectedException. Dispose runs CleanUp, which nulls
 * configuration and identity fields and sets the flag the download and listing entry points check.
 */
using BriviFen.CustomException;
using BriviFen.FileSystems;
using static BriviFen.Locator.AppServiceLocator;
using BriviFen.Model.Files;
using BriviFen.Models.Response;
using BriviFen.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BriviFen.Models.Default
{
    public abstract class SelmetraDevice : ISelmetraDevice, ISelmetraDeviceBase, IDisposable
    {
        /// <summary>
        /// Joins device-side path parts in derived devices; host paths built in GetUniqueFileName
        /// use a backslash instead.
        /// </summary>
        protected const string FILE_DELIMITER = "/";
        protected const string UPDATE_LOCATION_FILE = "Ti200FW.net";

        /// <summary>
        /// Set by CleanUp; once true, DownloadAllAsync, GetAllFileAsync and DownloadAsync throw
        /// ObjectDisposedException.
        /// </summary>
        protected bool _disposed = false;

        public string SerialNumber { get; set; }
        public string DeviceId { get; set; }

        public string Name { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public string Model { get; set; }

        public string FirmwareVersion { get; set; }

        internal string Address { get; set; }
        public bool CanLiveStream { get; set; }

        public bool CanRemoteControl { get; set; }

        internal ISelmetraDeviceConfiguration Config { get; set; }

        public string EngineSerialNumber { get; set; }

        public virtual bool EnableUpdateFromMenu { get; set; }

        // Hardware Type
        public DeviceType Type { get; protected set; }

        public string WifiSsid { get; set; }

        // Http or Https
        public string Protocol { get; set; }


        public Dictionary<string, string> ResourcePaths { get; set; }

        public abstract Tuple<IEnumerable<string>, IEnumerable<string>> Delete(IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken,
            Action<int, int> progressUpdate, string protocol = null, string token = null);

        protected abstract Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAllFilesFromFileSystem(ParallelOptions cancellationToken, string protocol = null, string token = null);
        protected abstract Tuple<IEnumerable<string>, int> Download(string destFolder, IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken,
            Action<int, int> progressUpdate, List<string> failedFiles, string protocol = null, string token = null);

        protected abstract bool CheckFirmwareUpdates();

        protected abstract Task UpdateFirmwareForTool(CancellationToken cancelToken, Action<long, long, int> onUpdatingDelegete);

        protected abstract Task AuthenticateCameraPin(string pin, string lockIdentifier, Action<AuthenticateResponse> value);

        protected abstract Task VerifyCameraLockStatus(string lockIdentifier, Action<LockStatusResponse> value);

        public virtual CameraVersionInfo CameraVersion { get; }

        /// <summary>
        /// Lists every file on the device and downloads them all in one background task, returning
        /// (downloaded host paths, failed host paths, Item2 of Download). The disposed and folder
        /// checks run before the task starts, so their exceptions surface through the returned task
        /// before any device access.
        /// </summary>
        public async Task<Tuple<IEnumerable<string>, IEnumerable<string>, int>> DownloadAllAsync(string destFolder, ParallelOptions cancellationToken,
            Action<int, int> progressUpdate, string protocol = null, string token = null)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }

            if (!CreateDirectory(destFolder))
            {
                throw new InvalidDataException("Send valid folder as argument");
            }
            // Created outside the task and handed to Download, which appends each failed host
            // path; the same list becomes the second item of the result.
            List<string> failedFiles = new List<string>();
            return await Task.Factory.StartNew(() =>
            {
                // Only the file list is passed on; Item2 of the listing is not used here.
                var filesFromFileSystem = GetAllFilesFromFileSystem(cancellationToken, protocol, token);
                var succeddFiles = Download(destFolder, filesFromFileSystem.Item1, cancellationToken, progressUpdate, failedFiles, protocol, token);
                return new Tuple<IEnumerable<string>, IEnumerable<string>, int>(succeddFiles.Item1, failedFiles, succeddFiles.Item2);
            });
        }


        /// <summary>
        /// Runs only the derived listing in a background task and returns its result unchanged.
        /// </summary>
        public async Task<Tuple<IEnumerable<ISelmetraFileInfo>, int>> GetAllFileAsync(ParallelOptions cancellationToken, string protocol = null, string token = null)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            return await Task.Factory.StartNew(() =>
            {
                var filesFromFileSystem = GetAllFilesFromFileSystem(cancellationToken, protocol, token);
                return new Tuple<IEnumerable<ISelmetraFileInfo>, int>(filesFromFileSystem.Item1, filesFromFileSystem.Item2);
            });

        }

        /// <summary>
        /// Same flow as DownloadAllAsync but for caller-chosen files, so no listing call is made.
        /// </summary>
        public async Task<Tuple<IEnumerable<string>, IEnumerable<string>, int>> DownloadAsync(string destFolder, IEnumerable<ISelmetraFileInfo> fileInfo,
            ParallelOptions cancellationToken, Action<int, int> progressUpdate, string protocol = null, string token = null)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("The Object is already been disposed");
            }
            if (!CreateDirectory(destFolder))
            {
                throw new InvalidDataException("Send valid folder as argument");
            }
            List<string> failedFiles = new List<string>();
            return await Task.Factory.StartNew(() =>
            {
                var succeddFiles = Download(destFolder, fileInfo, cancellationToken, progressUpdate, failedFiles, protocol, token);
                return new Tuple<IEnumerable<string>, IEnumerable<string>, int>(succeddFiles.Item1, failedFiles, succeddFiles.Item2);
            });
        }


        /// <summary>
        /// This method does not check the disposed flag or create a folder. A null list is rejected
        /// before the task starts, so Delete never receives null from here.
        /// </summary>
        public async Task<Tuple<IEnumerable<string>, IEnumerable<string>>> DeleteFilesAsync(IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken,
            Action<int, int> progressUpdate, string protocol = null, string token = null)
        {
            if (fileInfo == null)
            {
                throw new InvalidDataException();
            }
            return await Task.Factory.StartNew(() =>
            {
                return Delete(fileInfo, cancellationToken, progressUpdate, protocol, token);
            });
        }

        /// <summary>
        /// After this, code that reads Config, Model or Address gets null. Repeated calls only
        /// repeat the same assignments.
        /// </summary>
        internal void CleanUp()
        {
            Config = null;            
            Name = Model = Address = null;
            _disposed = true;
        }

        /// <summary>
        /// Deletes items one at a time through fileCrud, building each device path with
        /// fileNamePredicate, and returns (deleted paths, paths that failed). A failed delete is
        /// recorded rather than thrown, until too many occur.
        /// </summary>
        internal virtual Tuple<IEnumerable<string>, IEnumerable<string>> GenericDelete(IEnumerable<ISelmetraFileInfo> fileInfo, IFileCrud fileCrud, Func<ISelmetraFileInfo, string> fileNamePredicate, ParallelOptions cancellationToken, Action<int, int> progressUpdate, string protocol = null, string token = null)
        {
            if (fileNamePredicate == null || fileCrud == null)
            {
                throw new InvalidOperationException();
            }
            // Both lists stay null when fileInfo is null, so the returned tuple then holds two
            // nulls.
            List<string> deletedFilesList = null;


            List<string> notDeletedFilesList = null;
            if (fileInfo != null)
            {
                deletedFilesList = new List<string>();
                notDeletedFilesList = new List<string>();
                int failedCount = 0;
                int index = 0;
                // The progress total. fileInfo is enumerated here and again by the loop, so it
                // must yield the same items both times.
                int updatedFailedCount = fileInfo.Count();

                try
                {
                    foreach (var item in fileInfo)
                    {
                        // Checked before each item, so files already deleted stay deleted when
                        // cancellation stops the loop.
                        cancellationToken.CancellationToken.ThrowIfCancellationRequested();
                        var path = fileNamePredicate.Invoke(item);

                        try
                        {
                            fileCrud.Delete(path, protocol, token);
                            deletedFilesList.Add(path);
                        }
                        catch (Exception)
                        {
                            notDeletedFilesList.Add(path);
                            // failedCount is tested before it is incremented, so ten failures are
                            // tolerated and the eleventh throws, after its path has already been
                            // added to the not-deleted list.
                            if (failedCount >= 10)
                            {
                                throw new SelmetraDeviceDisConnectedException();
                            }
                            failedCount++;
                        }
                        // Progress counts failed items too, so index reaches the total even when
                        // some deletes fail.
                        index++;
                        if (progressUpdate != null)
                        {
                            progressUpdate(index, updatedFailedCount);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation reaches the caller unchanged, and the partially filled lists
                    // are discarded.
                    throw;
                }

            }

            return new Tuple<IEnumerable<string>, IEnumerable<string>>(deletedFilesList, notDeletedFilesList);
        }

        /// <summary>
        /// Downloads each item to a name that does not clash in destFolder, appends failures to the
        /// caller's failedFiles, and returns (downloaded host paths, 200).
        /// </summary>
        internal virtual Tuple<IEnumerable<string>, int> GenericDownload(string destFolder,
            IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken, Action<int, int> progressUpdate,
            List<string> failedFiles,
            Func<ISelmetraFileInfo, string> fileNamePredicate, IFileCrud fileCrud, string protocol = null, string token = null)
        {
            if (failedFiles == null || fileCrud == null || fileNamePredicate == null)
            {
                throw new InvalidOperationException();
            }
            // Stays null when fileInfo is null; the result is then (null, 200) and failedFiles is
            // untouched.
            List<string> downloadedFileList = null;

            if (fileInfo != null)
            {
                downloadedFileList = new List<string>();
                int failedCount = 0;
                int index = 0;
                int updatedFailedCount = fileInfo.Count();
                try
                {
                    foreach (var item in fileInfo)
                    {
                        cancellationToken.CancellationToken.ThrowIfCancellationRequested();
                        // Only the last segment of the device name is kept and then made unique
                        // against destFolder. For example, file.jpg becomes file(2).jpg when
                        // file.jpg already exists there.
                        var uniqueFile = GetUniqueFileName(destFolder, GetFileName(item.FileName));
                        
                        try
                        {
                            // Set before the transfer, so the item carries the new name even when
                            // its download fails.
                            item.UpdatedFileName = uniqueFile;
                            // The cast yields null for other ISelmetraFileInfo types, and that null
                            // entry is passed to the download call.
                            if (fileCrud.Download(fileNamePredicate.Invoke(item), destFolder, uniqueFile, (item as SelmetraFileInfo).DirectoryEntry, protocol, token))
                                downloadedFileList.Add(Path.Combine(destFolder, uniqueFile));
                            else
                                failedFiles.Add(Path.Combine(destFolder, uniqueFile));
                        }
                        catch (ArgumentNullException)
                        {
                            // Counts as a failed file but does not count toward the disconnect
                            // threshold below. Exceptions other than these two propagate out of
                            // the loop.
                            failedFiles.Add(Path.Combine(destFolder, uniqueFile));
                        }
                        catch (WebException)
                        {
                            failedFiles.Add(Path.Combine(destFolder, uniqueFile));
                            // The threshold scales with the total. With 50 files, 50/10 is 5, so
                            // the seventh WebException throws. With fewer than 10 files the limit
                            // is 0, so the second one throws.
                            if (failedCount > updatedFailedCount / 10)
                            {
                                throw new SelmetraDeviceDisConnectedException();
                            }
                            failedCount++;
                        }
                        index++;
                        if (progressUpdate != null)
                        {
                            progressUpdate(index, updatedFailedCount);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    throw;
                }

            }

            // The second item is the constant 200, whatever the number of failures.
            return new Tuple<IEnumerable<string>, int>(downloadedFileList, 200);

        }

        /// <summary>
        /// Throws OperationCanceledException once the options' token is cancelled; derived devices
        /// call it between directory reads.
        /// </summary>
        protected void CancelIfRequested(ParallelOptions cancellationToken)
        {
            if (cancellationToken.CancellationToken.IsCancellationRequested)
            {
                cancellationToken.CancellationToken.ThrowIfCancellationRequested();
            }
        }
        /// <summary>
        /// Flattens per-directory dictionaries, each keyed by file name with a CameraDirEntry
        /// value, into one file list paired with the constant 200. Null dictionaries are skipped.
        /// </summary>
        protected virtual Tuple<IEnumerable<ISelmetraFileInfo>, int> AggregateResults(List<IDictionary<string, object>> list)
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
                                // When the timestamp cannot be read, the catch stamps the entry
                                // with the current local time instead.
                                var time = ((CameraDirEntry)filesEntries[file]).ModifiedTimestamp;
                                items.Add(new SelmetraFileInfo(file, time) { DirectoryEntry = (CameraDirEntry)filesEntries[file] });
                            }
                            catch
                            {
                                var time = DateTime.Now;
                                items.Add(new SelmetraFileInfo(file, time) { DirectoryEntry = (CameraDirEntry)filesEntries[file] });
                            }
                        }
                }
            }
            catch (Exception)
            {
                // Any failure outside the per-entry fallback is reported as cancellation rather
                // than the original exception. This includes a null list, or a value the fallback
                // cast also rejects.
                throw new OperationCanceledException();
            }
            return new Tuple<IEnumerable<ISelmetraFileInfo>, int>(items, 200);
        }
        /// <summary>
        /// Keeps the text after the last '/', '\' or ':'. For example, "C:\dir/pic.jpg" gives
        /// "pic.jpg". A null path throws inside the try, and the catch returns it unchanged.
        /// </summary>
        protected virtual string GetFileName(string path)
        {
            string fileName = "";
            try
            {
                fileName = path.Split('/', '\\', ':')?.Last();
            }
            catch { fileName = path; }
            return fileName;
        }

        /// <summary>
        /// Returns a bare file name, not a path, by adding "(n)" before the extension until no file
        /// of that name exists in hostFolder. n starts at 2: a.jpg, then a(2).jpg, then a(3).jpg.
        /// </summary>
        protected static string GetUniqueFileName(string hostFolder, string fileName)
        {
            StringBuilder newFile = new StringBuilder(fileName);
            StringBuilder path = new StringBuilder(hostFolder + "\\" + fileName);
            var extensionIndex = fileName.LastIndexOf('.');//file name may contain dots

            // The test is > 0, so a leading dot is not an extension: ".cfg" stays whole and "(2)"
            // is added after it. For "x.tar.gz" only ".gz" is split off.
            var fileMainName = extensionIndex > 0 ? fileName.Substring(0, extensionIndex) : fileName;
            var fileExtension = extensionIndex > 0 ? fileName.Substring(extensionIndex) : string.Empty;


            ulong count = 1;
            while (File.Exists(path.ToString()))
            {
                // The counter stops growing at ulong.MaxValue.
                if (count < ulong.MaxValue)
                {
                    count++;
                }
                newFile.Length = 0;
                path.Length = 0;

                newFile.AppendFormat("{0}({1}){2}", fileMainName, count, fileExtension);
                path.AppendFormat("{0}\\{1}", hostFolder, newFile);
            }
            return newFile.ToString();
        }

        /// <summary>
        /// Runs the derived synchronous check in a task.
        /// </summary>
        public async Task<bool> CheckForFirmwareUpdates()
        {
            return await Task.Factory.StartNew(() =>
            {
                return CheckFirmwareUpdates();
            });

        }

        /// <summary>
        /// Returns the derived task as is, with no extra task or disposed check around it.
        /// </summary>
        public Task UpdateFirmware(CancellationToken cancelToken, Action<long, long, int> onUpdatingDelegete)
        {
            return UpdateFirmwareForTool(cancelToken, onUpdatingDelegete);
        }

        /// <summary>
        /// Resolves IFileOperations from the service locator on every call. A false result makes
        /// the download methods throw InvalidDataException.
        /// </summary>
        private bool CreateDirectory(string destFolder)
        {
            return ServiceLocator.Get<IFileOperations>().CreateDirectory(destFolder);
        }

        /// <summary>
        /// Dispose only runs CleanUp, so calling it more than once has the same effect as calling
        /// it once.
        /// </summary>
        public void Dispose()
        {
            CleanUp();
        }
        /// <summary>
        /// Pass-through to the device-specific PIN check, which reports its result through the
        /// callback.
        /// </summary>
        public Task Authenticate(string pin, string lockIdentifier, Action<AuthenticateResponse> value)
        {
            return AuthenticateCameraPin(pin, lockIdentifier, value);
        }

        /// <summary>
        /// Pass-through to the device-specific lock query, which reports its result through the
        /// callback.
        /// </summary>
        public Task VerifyLockStatus(string lockIdentifier, Action<LockStatusResponse> value)
        {
            return VerifyCameraLockStatus(lockIdentifier, value);
        }
    }
}
