/*
 * Provides the shared file operations for a device reached at a base address. Most remote calls
 * join a path onto _address and pass the URL to the INetworkManager given at construction, while
 * local disk work goes through an IFileOperations taken from the service locator.
 * DownloadFileFromSDCard is the main download path for one directory entry. It fetches the entry
 * into a temp file, copies it to its final name in the host folder, removes the temp file and then
 * checks the copy's size against the entry. Subclasses supply directory listing and override
 * Download to choose the remote path. DownloadFile is a separate route that takes a complete URL
 * and leaves the result in the temp folder for the caller.
 */
using BriviFen.Base;
using BriviFen.FileSystems;
using BriviFen.Locator;
using BriviFen.Logger;
using BriviFen.Model.Files;
using BriviFen.Model.Response;
using BriviFen.Models.Response;
using BriviFen.Services;
using BriviFen.Utils;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;

namespace BriviFen.FileSystem.Default
{
    internal abstract class FileCrudBase : BriviFen.FileSystems.IFileCrud, IBaseLocator
    {
        /// <summary>
        /// Prefixed by the two GetFileContents helpers when a path lacks it, so "DCIM/a.jpg"
        /// becomes "/DCIM/a.jpg" before it is joined to _address.
        /// </summary>
        protected const string FILE_DELIMITER = "/";
        protected readonly INetworkManager _neworkMgr;
        /// <summary>
        /// Base URL that remote paths are appended to by plain string concatenation, with no
        /// separator added, so callers of Update, Delete, GetResponse&lt;T&gt; and WriteToDevice
        /// supply any leading separator themselves.
        /// </summary>
        protected readonly string _address;
        protected readonly IFileOperations _fileOperations;

        public abstract Tuple<IDictionary<string, object>, int> GetDirectoryContents(string dirpath, string protocol = null, string token = null);

        protected FileCrudBase(string address, INetworkManager networkMgr)
        {
            // A null or empty address is rejected here, but networkMgr is stored as given.
            if (string.IsNullOrEmpty(address)) throw new InvalidOperationException();
            this._address = address;
            this._neworkMgr = networkMgr;
            // Resolved once at construction, so IFileOperations must already be registered with
            // the service locator before any subclass is created.
            this._fileOperations = AppServiceLocator.ServiceLocator.Get<IFileOperations>();
        }

        /// <summary>
        /// The base version does nothing and reports success; RexFileCrud overrides it to compute
        /// the remote path and call DownloadFileFromSDCard.
        /// </summary>
        public virtual bool Download(string dirPath, string hostFolder, string fileName, CameraDirEntry dirEntry, string protocol = null, string token = null)
        {
            return true;
        }

        /// <summary>
        /// Returns the local path of the downloaded file, or "" without any network call when url
        /// is null or empty; every failure is reported by an exception rather than by the return
        /// value.
        /// </summary>
        public string DownloadFile(string url, CancellationToken cancelToken, Action<long, long> downloadProgressDelegate, string fileName = "", string accept = "")
        {
            if (!string.IsNullOrEmpty(url))
            {
                string tempFile = "";
                // With no fileName, a fresh temp path from IFileOperations is used; otherwise the
                // name goes under the system temp folder through CombineWithinFolder, which throws
                // ArgumentException for names that resolve outside it.
                if (string.IsNullOrEmpty(fileName))
                {
                    tempFile = _fileOperations.GetTempFilePath();
                }
                else
                {
                    tempFile = CombineWithinFolder(Path.GetTempPath(), fileName);
                }

                bool result = false;
                try
                {
                    result = _neworkMgr.DownloadLargeFileToTempFile(url, -1, -1, tempFile, cancelToken, downloadProgressDelegate, accept);
                }
                catch (OperationCanceledException oex)
                {
                    SelmetraLogger.Logger.LogException(oex.Message, oex);
                    result = false;
                    // Cancellation is logged and rethrown as is; a WebException is logged and
                    // swallowed, so it ends up as the IOException below.
                    throw;
                }
                catch (WebException wex)
                {
                    SelmetraLogger.Logger.LogException(wex.Message, wex);
                    result = false;
                }

                // A false result, whether returned or caused by a WebException, becomes
                // OperationCanceledException if the token was cancelled meanwhile and a bare
                // IOException otherwise; this method does not delete tempFile in either case.
                if (!result)
                {
                    if (cancelToken.IsCancellationRequested)
                    {
                        throw new OperationCanceledException();
                    }
                    else
                    {
                        throw new IOException();
                    }
                }
                return tempFile;
            }

            return "";
        }

        /// <summary>
        /// Resolves fileName under baseFolder or throws. The base is made absolute and ends with a
        /// separator, so "/tmp2/x" cannot pass as inside "/tmp". Example: base "/tmp", name
        /// "../etc/x" resolves to "/etc/x", fails the prefix test and throws. An empty name or "."
        /// resolves to the base itself and is rejected by the length test. The prefix test ignores
        /// case.
        /// </summary>
        private static string CombineWithinFolder(string baseFolder, string fileName)
        {
            string basePath = Path.GetFullPath(baseFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || fullPath.Length == basePath.Length)
            {
                throw new ArgumentException("Invalid file name.", nameof(fileName));
            }
            return fullPath;
        }

        /// <summary>
        /// Posts json to _address + prefixPath and returns the response body from Post; an empty
        /// prefix throws InvalidDataException instead of posting to the bare address.
        /// </summary>
        public string Update(string prefixPath, string json)
        {
            if (string.IsNullOrEmpty(prefixPath))
            {
                throw new InvalidDataException();
            }
            string fullPath = _address + prefixPath;
            return _neworkMgr.Post(fullPath, json);
        }

        /// <summary>
        /// Same as the two-argument Update but passes the caller's headers through to Post.
        /// </summary>
        public string Update(string prefixPath, string json, Dictionary<string, string> headers)
        {
            if (string.IsNullOrEmpty(prefixPath))
            {
                throw new InvalidDataException();
            }
            string fullPath = _address + prefixPath;
            return _neworkMgr.Post(fullPath, json, headers);
        }

        /// <summary>
        /// Fetches the file into memory from _address plus the rooted path; DownloadFileFromSDCard
        /// calls it with -1 for both offset and byteCount for entries under its size threshold.
        /// </summary>
        private byte[] GetFileContents(string dirpath, int offset, int byteCount, string protocol = null, string token = null)
        {
            if (!dirpath.StartsWith(FILE_DELIMITER))
            {
                dirpath = FILE_DELIMITER + dirpath;
            }
            string fullPath = _address + dirpath;
            return _neworkMgr.DownloadSmallFile(fullPath, offset, byteCount, protocol, token);
        }

        /// <summary>
        /// Streams the file into tempFilename and returns the network manager's success flag; the
        /// path is rooted the same way as in GetFileContents.
        /// </summary>
        private bool GetFileContents_ToTempFile(string dirpath, int offset, int byteCount, string tempFilename, string protocol = null, string token = null)
        {
            if (!dirpath.StartsWith(FILE_DELIMITER))
            {
                dirpath = FILE_DELIMITER + dirpath;
            }
            string fullPath = _address + dirpath;
            return _neworkMgr.DownloadLargeFileToTempFile(fullPath, offset, byteCount, tempFilename, protocol, token, null);
        }

        /// <summary>
        /// Sends a delete for _address + urlPath and returns the manager's response string; an
        /// empty path throws InvalidDataException.
        /// </summary>
        public virtual string Delete(string urlPath, string protocol = null, string token = null)
        {
            if (string.IsNullOrEmpty(urlPath))
            {
                throw new InvalidDataException();
            }
            string fullPath = _address + urlPath;
            return _neworkMgr.DeleteFile(fullPath, protocol, token);
        }

        /// <summary>
        /// Returns true only when uniqueFileName is given and the file at hostFolder/uniqueFileName
        /// ends up exactly dirEntry.Size bytes long; with an empty uniqueFileName the data is
        /// fetched and then thrown away, and the result is false.
        /// </summary>
        protected virtual bool DownloadFileFromSDCard(string currentEntry, string hostFolder, string uniqueFileName,
            CameraDirEntry dirEntry, string protocol = null, string token = null)
        {
            bool retval = false;
            string tempFile = string.Empty;

            try
            {
                tempFile = _fileOperations.GetTempFilePath();
                if (!string.IsNullOrEmpty(tempFile))
                {
                    bool downloadResult = false;

                    // Entries under 10,000,000 bytes are read into one byte array and counted as
                    // downloaded with no size check here; larger entries are streamed to disk and
                    // size-checked.
                    if (dirEntry.Size < 10000000)
                    {
                        var fileData = GetFileContents(currentEntry, -1, -1, protocol, token);
                        _fileOperations.WriteAllBytes(tempFile, fileData);
                        downloadResult = true;
                    }
                    else
                    {   /// Timeouts should be detected and doone mutiple times to make sure it's not a selmetra
                        // Allows at most three attempts (counter 3, 2, 1). An attempt that reports
                        // success but leaves a temp file whose size differs from dirEntry.Size
                        // counts as a failure. If all three fail, downloadResult stays false and
                        // nothing is copied.
                        for (int retryCounter = 3; downloadResult == false && retryCounter > 0; retryCounter--)
                        {
                            downloadResult = GetFileContents_ToTempFile(currentEntry, -1, (int)dirEntry.Size, tempFile, protocol, token);
                            if (downloadResult)
                            {
                                if (_fileOperations.GetFileSize(tempFile) == dirEntry.Size)
                                {
                                    break;
                                }
                                else
                                {
                                    // retry until the file is the correct size or we give up...
                                    downloadResult = false;
                                }
                            }
                        }
                    }

                    // Copies only after a successful download into a named target; the temp file
                    // is always removed afterward, not moved.
                    if (downloadResult && !string.IsNullOrEmpty(uniqueFileName))
                    {
                        _fileOperations.Copy(tempFile, Path.Combine(hostFolder, uniqueFileName));
                    }

                    /// Do not want to throw exception from the delete.
                    try
                    {
                        // Failures deleting the temp file are ignored, so cleanup cannot turn a
                        // finished copy into an error.
                        _fileOperations.Delete(tempFile);
                    }
                    catch { }
                }
            }
            catch (WebException)
            {
                // WebException and ArgumentNullException are rethrown with no cleanup, while any
                // other exception first removes both the temp file and the destination file, each
                // removal guarded, and then rethrows.
                throw;
            }
            catch (ArgumentNullException)
            {
                throw;
            }
            catch (Exception)
            {
                try { _fileOperations.Delete(tempFile); }
                catch { }

                try { _fileOperations.Delete(Path.Combine(hostFolder, uniqueFileName)); }
                catch { }

                throw;
            }
            finally
            {
                // Runs on success and failure alike. It forces a generation-0 collection and then
                // a full one through GetTotalMemory(true), so the large buffers from the in-memory
                // path are released before returning.
                GC.Collect(0, GCCollectionMode.Forced);
                GC.GetTotalMemory(forceFullCollection: true);
            }

            if (string.IsNullOrEmpty(uniqueFileName))
            {
                return retval;
            }
            // Checks the copied destination file, not the temp file. A size of -1 from GetFileSize
            // means failure, and so does any mismatch. Example: Size 12,000,000 with a
            // 12,000,000-byte copy gives true.
            var downloadedFileSize = _fileOperations.GetFileSize(Path.Combine(hostFolder, uniqueFileName));
            if (-1 != downloadedFileSize && downloadedFileSize == dirEntry.Size)
            {
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// GETs _address + urlPath with no headers. A null or empty body returns default(T), which
        /// is null for reference types, instead of throwing; anything else goes to
        /// JsonConverter.Convert&lt;T&gt;.
        /// </summary>
        public T GetResponse<T>(string urlPath)
        {
            var fullPath = _address + urlPath;
            var result = _neworkMgr.Get(fullPath, null);
            if (!string.IsNullOrEmpty(result))
            {
                return JsonConverter.Convert<T>(result);
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Unlike the generic overload, url is used as a complete URL with nothing prepended, and
        /// the raw body is returned.
        /// </summary>
        public string GetResponse(string url)
        {
            return _neworkMgr.Get(url, null);
        }

        /// <summary>
        /// PUTs the local file to _address + prefixPath + "/" + its file name, as part "file" with
        /// content type "application/xml" and two fixed form fields. Success needs a response that
        /// contains "ok" anywhere, in any letter case. Any exception yields false.
        /// </summary>
        public bool WriteToDevice(string prefixPath, string filePath)
        {
            bool result = false;
            string url = _address + prefixPath;

            try
            {
                var nameValCollection = new NameValueCollection();
                nameValCollection.Add("id", "TTR");
                nameValCollection.Add("btn-submit-photo", "Upload");

                string filename = Path.GetFileName(filePath);

                // Upload file to device with HTTP PUT request
                string response = _neworkMgr.UploadLargeFile(url + "/" + filename,
                       filePath, "file", "application/xml", nameValCollection, @"PUT");
                if (!string.IsNullOrEmpty(response) && response.ToLower().Contains("ok"))
                {
                    result = true;
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        public bool WriteToLocaloDevice(string filePath, string destPath)
        {
            bool result = false;
            try
            {
                // Overwrites destPath if it exists; any failure is returned as false instead of
                // thrown.
                System.IO.File.Copy(filePath, destPath, true);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
    }
}
