/*
 * Models a Romulus device on top of SelmetraDevice, supporting only file listing and download.
 * GetAllFilesFromFileSystem resolves a file CRUD client from the service locator, reads one
 * directory listing and hands it to the base AggregateResults. Download passes that same client to
 * the base GenericDownload. That client is set only during listing, so listing must run before
 * Download. Delete, firmware update, PIN authentication and lock-status checks throw
 * NotSupportedException, and the firmware check always reports no update.
 */
using BriviFen.CustomExceptions;
using BriviFen.FileSystems;
using static BriviFen.Locator.AppServiceLocator;
using BriviFen.Model.Files;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Models.Response;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Resolution;

namespace BriviFen.Model.DeviceSpecific
{
    internal class RomulusDevice : SelmetraDevice 
    {
        /// <summary>
        /// Client for the device's file endpoints. It is assigned in GetAgreegatedFiles and reused
        /// by Download, and it stays null until a listing has run.
        /// </summary>
        private IFileCrud fileCrud;

        public RomulusDevice() : base()
        {
            // Tags the instance so code working with the base type can tell Romulus devices apart.
            Type = DeviceType.ROMULUS;
        }

        protected override        Tuple<IEnumerable<string>, int> Download(string                     destFolder, 
                                                                          IEnumerable<ISelmetraFileInfo> fileInfo,
                                                                          ParallelOptions             cancellationToken, 
                                                                          Action<int, int>            progressUpdate,
                                                                          List<string>                failedFiles,
                                                                          string protocol = null, string token = null)
        {
            // Delegates to the base download loop, passing the file name as the selector for each
            // file's name and the client from the last listing; protocol and token are ignored.
            return GenericDownload(destFolder  , 
                                   fileInfo    , 
                                   cancellationToken, 
                                   progressUpdate   , 
                                   failedFiles,
                                   file => file.FileName, 
                                   fileCrud);
        }

        

        protected override Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAllFilesFromFileSystem(ParallelOptions cancellationToken, string protocol = null, string token = null)
        {
            // Protocol and token are ignored; the listing needs only the cancellation options.
            return GetAgreegatedFiles(cancellationToken);
        }

        private Tuple<IEnumerable<ISelmetraFileInfo>, int> GetAgreegatedFiles(ParallelOptions cancellationToken)
        {
            // Resolves the named "Romulus" registration and overrides its "address" constructor
            // parameter with Address combined with Config.Port. This makes a new client on every
            // listing.
            fileCrud = ServiceLocator.Get<IFileCrud>("Romulus", new ParameterOverride("address", Address + Config.Port));

            // Only Item1 of the returned tuple is used, the raw directory contents keyed by name.
            IDictionary<string, object> rawdata = fileCrud.GetDirectoryContents(Config.ResourcePaths["fileListSD"]).Item1;
            // Checks for cancellation after the listing call and before any aggregation work.
            CancelIfRequested(cancellationToken);
            // The device exposes a single listing, so it is wrapped in a one-element list to fit
            // AggregateResults, which takes several directories.
            List<IDictionary<string, object>> directories = new List<IDictionary<string, object>>() {rawdata};
            return AggregateResults(directories);
        }

        public override Tuple<IEnumerable<string>, IEnumerable<string>> Delete(IEnumerable<ISelmetraFileInfo> fileInfo, ParallelOptions cancellationToken, Action<int, int> progressUpdate, string protocol = null, string token = null)
        {
            // Deleting files on this device is refused outright.
            throw new NotSupportedException();

        }

        protected override bool CheckFirmwareUpdates()
        {
            // Reports no update, so the caller never reaches UpdateFirmwareForTool below.
            return false;
        }

        protected override Task UpdateFirmwareForTool(System.Threading.CancellationToken cancelToken, Action<long, long, int> onUpdatingDelegete)
        {
            throw new NotSupportedException();
        }

        protected override Task AuthenticateCameraPin(string pin, string lockIdentifier, Action<AuthenticateResponse> value)
        {
            throw new NotSupportedException();
        }

        protected override Task VerifyCameraLockStatus(string lockIdentifier, Action<LockStatusResponse> value)
        {
            throw new NotSupportedException();
        }
    }

}
