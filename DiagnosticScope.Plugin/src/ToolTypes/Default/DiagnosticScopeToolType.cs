/*
 * Adapts a helper object to the tool-type base class, where most operations (scan start, download,
 * delete, connection state) go straight to the helper. The helper's connect and disconnect events
 * are re-raised through the base only when the "Rover Release One Enabled" feature check returns
 * false. Both constructors subscribe the same two handlers, and Dispose removes them before
 * disposing the helper and then the base. Directory listing wraps the helper's entries in ToolFile
 * objects, drops video and thumbnail names on WiFi channels, and returns them sorted by file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using DiagnosticScope.Plugin.Default;
using DiagnosticScope.Plugin.Interfaces;
using ZenmeRex.Logger;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils.Interface;
using BriviFen.Models;
using BriviFen.Scanner;
using BriviFen.Scanner.Default;
using System.Threading.Tasks;
using ZenmeRex.ModelEntities;
using System.Threading;

namespace DiagnosticScope.Plugin.ToolTypes.Default
{
    /// <summary>
    /// Public tool type exposed in the tool types enumerable
    /// </summary>
    public class DiagnosticScopeToolType : BaseDiagnosticScopeToolType
    {
        readonly IDiagnosticScopeToolHelper _diagnosticScopeToolHelper;
        readonly IApplicationMessageService _messageService;

        protected override void PauseNotifyToolScan()
        {
            _diagnosticScopeToolHelper.PauseNotifyToolScan();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handlers are removed before the helper is disposed, so any event the helper
                // raises during its own disposal no longer reaches this instance.
                _diagnosticScopeToolHelper.OnToolsConnect -= DiagnosticScopeToolHelper_OnToolsConnect;
                _diagnosticScopeToolHelper.OnToolsDisconnect -= DiagnosticScopeToolHelper_OnToolsDisconnect;
                _diagnosticScopeToolHelper.Dispose();
                base.Dispose(true);
            }
        }

        /// <summary>
        /// When the feature check returns true, the connect event stops here and listeners on the
        /// base never see it.
        /// </summary>
        private void DiagnosticScopeToolHelper_OnToolsConnect(IList<ITool> tools, IList<ISelmetraDevice> selmetraDevices = null)
        {
            if (!_featureToggleService.IsFeatureToBeToggled("Rover Release One Enabled"))
                RaiseOnToolsConnect(tools, selmetraDevices);
        }

        private void DiagnosticScopeToolHelper_OnToolsDisconnect(IEnumerable<string> tools)
        {
            if (!_featureToggleService.IsFeatureToBeToggled("Rover Release One Enabled"))
                RaiseOnToolsDisconnect(tools);
        }

        /// <summary>
        /// The parameterless path builds its own helper from the scanner singleton; the feature
        /// toggle service comes from the base's default constructor through the service locator.
        /// </summary>
        public DiagnosticScopeToolType()
        {
            SelmetraDeviceScanner deviceScanner = SelmetraDeviceScanner.Instance;
            _diagnosticScopeToolHelper = new DiagnosticScopeToolHelper(this, deviceScanner);

            _diagnosticScopeToolHelper.OnToolsConnect += DiagnosticScopeToolHelper_OnToolsConnect;
            _diagnosticScopeToolHelper.OnToolsDisconnect += DiagnosticScopeToolHelper_OnToolsDisconnect;
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
        }

        /// <summary>
        /// The helper and feature toggle are injected here, but the message service is still
        /// resolved from the service locator, as in the other constructor.
        /// </summary>
        public DiagnosticScopeToolType(IDiagnosticScopeToolHelper diagnosticScopeToolHelper, IFeatureToggleService featureToggle, IAsyncUtilsSingleton asyncUtilsSingleton) : base(featureToggle)
        {
            _diagnosticScopeToolHelper = diagnosticScopeToolHelper;

            _diagnosticScopeToolHelper.OnToolsConnect += DiagnosticScopeToolHelper_OnToolsConnect;
            _diagnosticScopeToolHelper.OnToolsDisconnect += DiagnosticScopeToolHelper_OnToolsDisconnect;
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
        }
        public override void StartToolScanAndNotify()
        {
            _diagnosticScopeToolHelper.StartToolScanAndNotify();
        }

        /// <summary>
        /// Downloads the files.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="toolFiles">The selmetra files.</param>
        /// <param name="newMeasDetailFolderId">The document collection id.</param>
        /// <returns></returns>
        public override List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId, Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
        {
            // The helper takes the same arguments in a different order: folder id and cancellation
            // source come before the files, and the failure dictionary comes last.
            return _diagnosticScopeToolHelper.DownloadMeasurementData(tool, newMeasDetailFolderId, cancellationToken, toolFiles, onDownloadExecute, addMeasurementFailures);
        }

        /// <summary>
        /// Returns a directory list of all the files found on the device.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <returns></returns>
        public override IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            var fileList = new System.Collections.ObjectModel.Collection<IToolFile>();

            try
            {
                // The helper returns a mutable list, which is why RemoveAll can filter it in place
                // below.
                var dirs = _diagnosticScopeToolHelper.GetAllFileAsync(tool);

                if (tool.Channel == CommunicationChannel.WiFi_AccessPoint || tool.Channel == CommunicationChannel.WiFi_Infrastructure)
                {
                    // Contains matches anywhere in the name, so "clip.avi.bak" or "a.thumbnail"
                    // are removed as well as plain ".avi" and ".thumb" files.
                    dirs.RemoveAll(x => x.FileName.Contains(".avi") || x.FileName.Contains(".thumb"));
                }
                foreach (var selmetraFileInfo in dirs)
                {
                    fileList.Add(new ToolFile(selmetraFileInfo.FileName, selmetraFileInfo.ModifiedDate, selmetraFileInfo));
                }
            }
            catch (Exception ex)
            {
                // Entries added before the exception stay in fileList, so the caller gets a
                // partial list, or an empty one, instead of an error.
                ZenmeRexLogger.Logger.LogException("DiagnosticScopeToolType: GetDirectoryContents", ex);
            }

            // OrderBy is deferred, so the sort by FileName with the default string comparer runs
            // each time the caller enumerates the result.
            var list = fileList.OrderBy(x => x.FileName);

            return list;
        }

        /// <summary>
        /// Determines whether the tool is connected.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the tool is connected; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsConnected()
        {
            return _diagnosticScopeToolHelper.IsConnected;
        }

        /// <summary>
        /// The call returns only when the helper's DeleteFiles returns; nothing here starts a
        /// separate task.
        /// </summary>
        public override void DeleteFilesAsync(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            _diagnosticScopeToolHelper.DeleteFiles(tool, toolFiles, parallelOptions, progressUpdate);
        }
    }
}
