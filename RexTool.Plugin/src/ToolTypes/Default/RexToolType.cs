/*
 * Adapts a Rex tool to the host's tool-type contract by forwarding scanning, file listing,
 * downloads, deletes, firmware and radio calls to an IRexToolHelper. Events from the helper flow
 * back the other way. A firmware-status change is handled on the UI thread, where it refreshes
 * EnableUpdateFromMenu and raises PropertyChanged. Connect and disconnect events are re-raised
 * through the base class only while the "RexToolConnection" toggle check returns false. Dispose
 * unhooks the handlers and then disposes the helper.
 */
using Catel.IoC;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Default;
using ZenmeRex.OpenAccessWrapper.PocketThermalImager.Interface;
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Tools;
using ZenmeRex.Services.Tools.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using BriviFen.Models;
using BriviFen.Scanner;
using BriviFen.Scanner.Default;
using RexTool.Plugin.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace RexTool.Plugin.ToolTypes.Default
{
    public class RexToolType : BaseToolType, INotifyPropertyChanged
    {
        private const string REX_FEATURE_TOGGLE = "RexToolConnection";

        private readonly IRexToolHelper _rexToolHelper;
        private readonly IFeatureToggleService _featureToggleService;
        private readonly IApplicationMessageService _messageService;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;

        #region Initiialization
        /// <summary>
        /// Builds its own helper from the device scanner singleton, a new image container, the file
        /// utilities and a TimerWrapper(2000), then subscribes to all three helper events.
        /// </summary>
        public RexToolType()
        {
            var deviceScanner = SelmetraDeviceScanner.Instance;
            _rexToolHelper = new RexTool.Plugin.Default.RexToolHelper(this,
                deviceScanner,
                new PocketThermalImageContainer(),
                FileUtilInstance.Instance,
                new TimerWrapper(2000)
             );

            _featureToggleService = ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
            _rexToolHelper.RaiseOnFirmwareStatusChanges += RexToolHelper_RaiseOnFirmwareStatusChanges;
            _rexToolHelper.OnToolsConnect += RexToolHelper_OnToolsConnect;
            _rexToolHelper.OnToolsDisconnect += RexToolHelper_OnToolsDisconnect;
        }

        /// <summary>
        /// Takes the helper, feature toggle and async utilities from the caller, but subscribes
        /// only to the firmware-status event, so connect and disconnect events are not forwarded
        /// for instances built this way.
        /// </summary>
        public RexToolType(IRexToolHelper rexToolHelper, IFeatureToggleService featureToggle, IAsyncUtilsSingleton asyncUtilsSingleton)
        {
            _rexToolHelper = rexToolHelper;
            _featureToggleService = featureToggle;
            _messageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _rexToolHelper.RaiseOnFirmwareStatusChanges += RexToolHelper_RaiseOnFirmwareStatusChanges;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The setter raises no change notification; RexToolHelper_RaiseOnFirmwareStatusChanges
        /// raises PropertyChanged itself after setting this.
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
            }
        }

        public override bool SupportsDelete => true;
        #endregion

        #region Public methods

        public override void StartToolScanAndNotify()
        {
            _rexToolHelper.StartToolScanAndNotify();
        }

        protected override void PauseNotifyToolScan()
        {
            _rexToolHelper.PauseNotifyToolScan();
        }

        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs only inside this branch, so a call with disposing false does
            // nothing at all here.
            if (disposing)
            {
                _rexToolHelper.OnToolsConnect -= RexToolHelper_OnToolsConnect;
                _rexToolHelper.OnToolsDisconnect -= RexToolHelper_OnToolsDisconnect;
                _rexToolHelper.RaiseOnFirmwareStatusChanges -= RexToolHelper_RaiseOnFirmwareStatusChanges;
                _rexToolHelper.Dispose();
                base.Dispose(disposing);
            }
        }

        public override List<string> DownloadFile_Ex(ITool tool, List<string> fileName, string newMeasDetailFolderId,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, System.Threading.CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute, string cusomMessage = null)
        {
            return null;
        }

        public override List<string> DownloadFiles(ITool tool, IEnumerable<IToolFile> toolFiles, string newMeasDetailFolderId,
            Dictionary<AddMeasurementFailureReason, List<string>> addMeasurementFailures, System.Threading.CancellationTokenSource cancellationToken, Action<int, int, string> onDownloadExecute)
        {
          return  _rexToolHelper.DownloadMeasurementData(tool, newMeasDetailFolderId, cancellationToken, toolFiles, onDownloadExecute, addMeasurementFailures);
        }

        public override IEnumerable<IToolFile> GetDirectoryContents(ITool tool, string path = null)
        {
            var returnValue = new Collection<IToolFile>();

            try
            {
                // Each entry supplies FileName, ModifiedDate and UpdatedFileName, and it is also
                // stored as the ToolFile payload so that later download and delete calls can reach
                // it.
                var allFileNames = _rexToolHelper.GetAllFileAsync(tool);

                foreach (var toolFile in allFileNames)
                    returnValue.Add(new ToolFile(toolFile.FileName, toolFile, toolFile.ModifiedDate, toolFile.UpdatedFileName));
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("RexToolType: GetDirectoryContents", ex);
            }

            // Sorting uses the default string comparer on FileName, so the listing order does not
            // depend on the order the helper returned.
            return returnValue.OrderBy(x => x.FileName);
        }

        public override bool IsConnected()
        {
            return _rexToolHelper.IsConnected;
        }

        public override void DeleteFilesAsync(ITool tool, IEnumerable<IToolFile> toolFiles, ParallelOptions parallelOptions, Action<int, int> progressUpdate)
        {
            _rexToolHelper.DeleteFiles(tool, toolFiles, parallelOptions, progressUpdate);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private members

        private readonly List<ITool> _connectedTools = new List<ITool>();

        private void RexToolHelper_RaiseOnFirmwareStatusChanges(object sender, EventArgs e)
        {
            // The update is marshalled to the UI thread because PropertyChanged listeners are
            // bound views.
            _asyncUtilsSingleton.ExecuteAsyncOnUIThread(() =>
            {
                EnableUpdateFromMenu = _rexToolHelper.IsFirmwareUpdateAvailable;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EnableUpdateFromMenu))); ;
            });
        }

        private bool _enableUpdateFromMenu;

        private void RexToolHelper_OnToolsConnect(IList<ITool> tools, IList<ISelmetraDevice> selmetraDevices = null)
        {
            // Connection events reach subscribers only when the toggle check for
            // "RexToolConnection" returns false; otherwise they are dropped.
            if (!_featureToggleService.IsFeatureToBeToggled(REX_FEATURE_TOGGLE))
            {
                RaiseOnToolsConnect(tools, selmetraDevices);
            }
        }

        private void RexToolHelper_OnToolsDisconnect(IEnumerable<string> tools)
        {
            if (!_featureToggleService.IsFeatureToBeToggled(REX_FEATURE_TOGGLE))
            {
                RaiseOnToolsDisconnect(tools);
            }
        }

        public override void CheckForFirmwareUpdates(object device)
        {
            // The device argument is not used; the helper's parameterless UpdateFirmware is called
            // instead.
            _rexToolHelper.UpdateFirmware();
        }

        public override bool ActivateRadio(ITool tool, bool wifiEnable, bool bleEnable,
            bool btcEnable, bool cnxEnable)
        {
            // None of the radio flags are passed on; the result is whatever the helper's
            // parameterless ActivateRadio returns.
            return _rexToolHelper.ActivateRadio();
        }

        public override bool GetWifiActiveRadioStatus()
        {
            return _rexToolHelper.GetWifiActiveRadioStatus();
        }
        #endregion
    }
}
