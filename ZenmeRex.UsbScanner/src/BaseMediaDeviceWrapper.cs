/*
 * Wraps one MTP device for upload, download, deletion and listing, and reconnects it before each
 * attempt if it has dropped. Every operation except deletion tries up to three times, logging each
 * exception and pausing before the next try. Identity values such as serial number, model and
 * firmware version are read through from the IMediaDeviceInfo given at construction, so they hold
 * values only after that object has loaded them. Listing, the upload destination and the removal
 * of companion files are virtual hooks for subclasses. The base versions list nothing, return an
 * empty path and delete only the named file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenmeRex.Logger;
using MediaDevices;

using ZenmeRex.Utils.Interface;
using ZenmeRex.UsbScanner.Interface;
using ZenmeRex.Services.Tools;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;

namespace ZenmeRex.UsbScanner.Default
{
    public class BaseMediaDeviceWrapper : IBaseMediaDeviceWrapper
    {
        /// <summary>
        /// Supplies the identity values and owns the device. The wrapper itself never disconnects
        /// the device; Dispose hands that to this object.
        /// </summary>
        private readonly IMediaDeviceInfo _mediaDeviceInfo;
        /// <summary>
        /// Taken from the info object once at construction; subclasses call it directly for every
        /// file operation.
        /// </summary>
        protected readonly MediaDevice _mediaDevice;
        protected readonly IFileUtilInstance _fileUtilInstance;
        protected readonly IThreadSleeper _threadSleeper;
        /// <summary>
        /// Pause handed to the sleeper after a failed attempt in UploadFile, DownloadFile and the
        /// two listing methods; DeleteFiles retries without it.
        /// </summary>
        private readonly int SLEEP_TIME = 200;

        public BaseMediaDeviceWrapper(IMediaDeviceInfo mediaDeviceInfo)
        {
            _mediaDeviceInfo = mediaDeviceInfo;
            _mediaDevice = _mediaDeviceInfo.MediaDevice;
            
            // Shared file helper, used by subclasses to read and change file extensions.
            _fileUtilInstance = FileUtilInstance.Instance;
            _threadSleeper = new ThreadSleeper();
        }
        
        public MediaDevice MediaDevice
        {
            get { return _mediaDevice; }
        }

        public string DeviceId
        {
            get
            {
                return _mediaDeviceInfo.DeviceId;
            }
        }

        public bool IsConnected
        {
            get
            {
                return _mediaDevice.IsConnected;
            }
        }

        public string Name
        {
            get
            {
                return _mediaDevice.FriendlyName;
            }
        }

        public string SerialNumber
        {
            get
            {
                return _mediaDeviceInfo.SerialNumber;
            }
        }

        public string Model
        {
            get
            {
                return _mediaDeviceInfo.Model;
            }
        }

        public CommunicationChannel Channel
        {
            get
            {
                // Fixed value, returned whatever the device is.
                return CommunicationChannel.MTP;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return _mediaDeviceInfo.FirmwareVersion;
            }
        }

        /// <summary>
        /// Each of up to three attempts reconnects if needed, asks the subclass for the destination
        /// path and uploads. An exception from any of these steps, including the path lookup, is
        /// logged and followed by a pause. After the third failure the method returns false instead
        /// of throwing.
        /// </summary>
        public bool UploadFile(string sourcePath, string firmwareFileName)
        {
            for (int count = 0; count < 3; count++)
            {
                try
                {
                    CheckAndConnectDevice();
                    string destinationPath = PrepareDestnationPath(firmwareFileName);
                    _mediaDevice.UploadFile(sourcePath, destinationPath);
                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("UploadFile : ", ex);
                    _threadSleeper.Sleep(SLEEP_TIME);
                    continue;
                }

            }
            return false;
        }

        /// <summary>
        /// Connects only when the device reports that it is not connected. A null device is passed
        /// over here, so the caller's next call on it throws into its own retry loop.
        /// </summary>
        private void CheckAndConnectDevice()
        {
            if (_mediaDevice != null && _mediaDevice.IsConnected == false)
            {
                _mediaDevice.Connect(MediaDeviceAccess.Default, MediaDeviceShare.Default);
            }
        }

        /// <summary>
        /// Reports progress as (deleted, total), once before starting and again after each
        /// deletion. Each file gets up to three attempts, and a failed attempt is logged and
        /// retried without a pause. Files missing from the device are never counted, so the last
        /// report can stay below the total. The method returns true in every case.
        /// </summary>
        public bool DeleteFiles(IEnumerable<IToolFile> toolFiles, Action<int, int> progressUpdate)
        {
            string fileName;
            // Count() enumerates toolFiles once, and the foreach below enumerates it again.
            int totalFiles = toolFiles.Count();
            int deletedFileCount = 0;
            if (progressUpdate != null)
            {
                progressUpdate(deletedFileCount, totalFiles);
            }

            foreach (IToolFile toolFile in toolFiles)
            {
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        CheckAndConnectDevice();
                        fileName = toolFile.FileName;
                        if (_mediaDevice.FileExists(fileName) == false)
                        {
                            // Skips to the next attempt for the same file, not to the next file,
                            // so a missing file is looked up three times before it is passed over.
                            continue;
                        }
                        DeleteMainFileAndSupportedFiles(fileName);

                        if (progressUpdate != null)
                        {
                            progressUpdate(++deletedFileCount, totalFiles);
                        }
                        // Leaves the retry loop once the file and whatever companions the subclass
                        // removes are gone.
                        break;
                    }
                    catch (Exception exception)
                    {
                        ZenmeRexLogger.Logger.LogException("Exception in DeleteFiles", exception);
                        continue;
                    }
                }
            }
            return true;
        }

        public bool DownloadFile(string path, Stream stream)
        {
            // Only this operation checks for a null device up front and returns false at once,
            // without retrying.
            if (_mediaDevice == null)
            {
                ZenmeRexLogger.Logger.LogDebug("Media Device is null" + path);
                return false;
            }

            // The stream is not reset between attempts, so a retry writes after anything a failed
            // attempt already put into it.
            for (int count = 0; count < 3; count++)
            {
                try
                {
                    CheckAndConnectDevice();
                    _mediaDevice.DownloadFile(path, stream);
                    return true;
                }
                catch (Exception exception)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in DownloadFile: ", exception);
                    _threadSleeper.Sleep(SLEEP_TIME);
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// The base version removes only the named file; subclasses also remove folders, previews
        /// or thumbnails that belong with it.
        /// </summary>
        protected virtual void DeleteMainFileAndSupportedFiles(string fileName)
        {
            _mediaDevice.DeleteFile(fileName);
        }

        /// <summary>
        /// Retries only while the list is still empty. An attempt that succeeds but finds nothing
        /// is repeated at once, without a pause, up to three times in all. The same list goes to
        /// every attempt, and the subclasses skip entries already in it.
        /// </summary>
        public IEnumerable<IToolFile> GetDirectoryContents(string filters, string path = null)
        {
            List<IToolFile> availableFiles = new List<IToolFile>();
            for (int count = 0; count < 3; count++)
            {
                try
                {
                    CheckAndConnectDevice();
                    RetrieveContents(availableFiles, filters, path);
                    if (availableFiles.Any() == true)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in GetDirectoryContents: ", ex);
                    _threadSleeper.Sleep(SLEEP_TIME);
                    continue;
                }
            }
            return availableFiles;
        }

        /// <summary>
        /// The base adds nothing, so on this class GetDirectoryContents makes three attempts and
        /// returns an empty list.
        /// </summary>
        protected virtual void RetrieveContents(List<IToolFile> availableFiles, string filters, string path = null)
        {

        }

        /// <summary>
        /// Uses the same retry rule as GetDirectoryContents. filters and path are accepted but
        /// never passed to RetrieveDirectories.
        /// </summary>
        public IEnumerable<IToolFile> GetDirectories(string filters, string path = null)
        {
            List<IToolFile> availableDirectories = new List<IToolFile>();
            for (int count = 0; count < 3; count++)
            {
                try
                {
                    CheckAndConnectDevice();
                    RetrieveDirectories(availableDirectories);
                    if (availableDirectories.Any() == true)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("Exception in GetDirectories: ", ex);
                    _threadSleeper.Sleep(SLEEP_TIME);
                    continue;
                }
            }
            return availableDirectories;
        }

        protected virtual void RetrieveDirectories(List<IToolFile> availableDirectories)
        {

        }

        /// <summary>
        /// UploadFile passes this empty base path to the device unchanged.
        /// </summary>
        protected virtual string PrepareDestnationPath(string firmwareFileName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Disposes the info object and not the device directly; MediaDeviceInfo.Dispose
        /// disconnects and disposes the device.
        /// </summary>
        public void Dispose()
        {
            _mediaDeviceInfo.Dispose();
        }
    }
}
