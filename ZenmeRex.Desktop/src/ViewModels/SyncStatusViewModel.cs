/*
 * Tracks cloud sync status for the signed-in user and exposes it as a localized message, a status
 * value and the last run time. The constructor resolves its services, starts a one-minute timer
 * and loads the status once. Each tick checks internet access, then either reads the sync state
 * from the data layer or reports being offline. HandleSyncStatus alone turns a state into
 * SyncStatus and Status text and tells bindings to re-read SyncLastRunTime.
 */
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.Desktop.Helpers;
using ZenmeRex.Logger;
using ZenmeRex.Services.SyncService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.UserControls.Helpers;

namespace ZenmeRex.Desktop.ViewModels
{
    public class SyncStatusViewModel : ZenmeRexViewModelBase
    {
        private const int ZERO = 0;
        private const int ONE = 1;
        private const double SYNC_INTERVAL = 60000;

        private System.Timers.Timer _syncStatusCheckTimer;
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IDataAccessLayer _dataAccessLayer;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private int _currentConflictDetail = 0;
        private readonly IMeasurementSyncService _measurementSyncService;
        /// <summary>
        /// Collects conflict details across calls; HandleSyncStatus adds only entries whose
        /// DetailId and EnitityType pair is not already in the list when the call starts.
        /// </summary>
        private readonly List<ConflictDetail> _conflictDetails = new List<ConflictDetail>();
        protected override void OnDispose(bool disposing)
        {
            if (_syncStatusCheckTimer == null)
                return;

            // The handler is detached before the timer is stopped and released. The field is then
            // cleared, so a later call finds null and returns at the top.
            _syncStatusCheckTimer.Elapsed -= _syncStatusCheckTimer_Elapsed;
            _syncStatusCheckTimer.Enabled = false;
            _syncStatusCheckTimer.Dispose();
            _syncStatusCheckTimer = null;

            base.OnDispose(disposing);
        }

        private bool _isServiceCheckInProgress = false;
        /// <summary>
        /// Runs on each timer tick. While _isServiceCheckInProgress is set, a new tick returns at
        /// once instead of overlapping the running check. The flag is cleared on both the normal
        /// and the exception path, so checks resume on the next tick.
        /// </summary>
        private async void _syncStatusCheckTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (_isServiceCheckInProgress)
                    return;

                _isServiceCheckInProgress = true;

                if (await CheckInternetConnectionAvailable())
                {
                    LoadSyncStatus();
                }
                else
                {
                    HandleSyncStatus(SyncStatusEnum.UnableToConnect, ZERO, null);
                }
                _isServiceCheckInProgress = false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in _syncStatusCheckTimer_Elapsed", ex);

                _isServiceCheckInProgress = false;
            }
        }
        private void LoadSyncStatus()
        {
            // With no current user, a null id is passed to the data layer. In-progress takes
            // priority. Otherwise any recorded last run counts as completed and asks the
            // measurement list to reload. With neither, Status and SyncStatus keep their previous
            // values.
            if (GetSyncInProgressStatus(_authProvider?.CurrentUser?.UserId))
            {
                HandleSyncStatus(SyncStatusEnum.SyncInProgress, ZERO, null);
            }
            else if (GetSyncLastRunTime() != DateTime.MinValue)
            {
                HandleSyncStatus(SyncStatusEnum.SyncCompleted, ZERO, null);
                SyncMeasurementsLoad.SyncStatusInstance.RaiseSyncLoadMeasurementsEvent();
            }
           
        }

        public bool GetSyncInProgressStatus(string userID)
        {
            int syncInProgress;
            _dataAccessLayer.GetSyncProgressStatus( userID, out syncInProgress);
            // Only a stored value of 1 means a sync is running; any other value, including 0,
            // gives false.
            if (syncInProgress == 1)
                return true;
            else
            {
                return false;
            }

        }

        public async Task<bool> CheckInternetConnectionAvailable()
        {
            bool isInternetAvailable = false;
            //trying 3 times before coming to conclusion that internet is unavailabile
            for (int i = 0; i < 3; i++)
            {
                isInternetAvailable = await _measurementSyncService.CheckInternetConnectionAvailable();
                if (isInternetAvailable)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(5000);
                }
                
            }

            return isInternetAvailable;
        }
        private void HandleSyncStatus(SyncStatusEnum syncStatus, int numberOfItems, List<ConflictDetail> conflictDetails)
        {

            // A status with no case here changes neither SyncStatus nor Status, but the last-run
            // notification below is still raised.
            switch (syncStatus)
            {
                case SyncStatusEnum.SyncInProgress:
                    SyncStatus = SyncStatusEnum.SyncInProgress;
                    Status = LanguageLookup.GetString("SYNC_IS_IN_PROGRESS");
                    break;
                case SyncStatusEnum.SyncCompleted:
                    SyncStatus = SyncStatusEnum.SyncCompleted;
                    Status = LanguageLookup.GetString("ALL_DATA_SYNCED");
                    break;
                case SyncStatusEnum.UnableToConnect:
                    SyncStatus = SyncStatusEnum.UnableToConnect;
                    Status = LanguageLookup.GetString("OFFLINE_MESSAGE");
                    break;
                case SyncStatusEnum.SyncConflicts:
                    SyncStatus = SyncStatusEnum.SyncConflicts;
                    // Two or more items get the plural text formatted with the count; one or zero
                    // gets the singular text.
                    if (numberOfItems > 1)
                    {
                        Status = string.Format(LanguageLookup.GetString("SYNC_CONFLICTS"), numberOfItems);
                    }
                    else
                    {
                        Status = LanguageLookup.GetString("SYNC_CONFLICT");
                    }
                    // ToList finishes filtering before anything is added, so duplicates inside one
                    // incoming list are all added. Where is called on conflictDetails, so this
                    // case needs a non-null list.
                    conflictDetails.Where(src => _conflictDetails.Find(dest => dest.DetailId == src.DetailId && dest.EnitityType == src.EnitityType) == null).ToList().ForEach(x =>
                    {
                        _conflictDetails.Add(x);
                    });
                    break;
                case SyncStatusEnum.SyncNotSet:
                    Status = LanguageLookup.GetString("SYNC_NOT_SET_BY_USER");
                    SyncStatus = SyncStatusEnum.SyncNotSet;
                    break;
                case SyncStatusEnum.NoSyncPerformedYet:
                    SyncStatus = SyncStatusEnum.NoSyncPerformedYet;
                    Status = LanguageLookup.GetString("NO_SYNC_PERFORMED_YET");
                    break;
            }

            RaisePropertyChanged(() => SyncLastRunTime);
        }
        private DateTime GetSyncLastRunTime()
        {
            DateTime? lastRunTime;
            _dataAccessLayer.RetriveSyncLastRunTime(_authProvider?.CurrentUser?.UserId, out lastRunTime);
            if (lastRunTime.HasValue)
                return lastRunTime.Value;
            else
            {
                // DateTime.MinValue stands for "no run stored"; LoadSyncStatus compares against it
                // to decide whether a sync has completed.
                return DateTime.MinValue;
            }
        }
        public SyncStatusViewModel()
        {
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            IDatabaseAccessFactory dbFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dbFactory.GetDataAccessLayer<IDataAccessLayer>();
            _authProvider = ServiceLocator.Default.ResolveType<IApplicationAuthenticationProvider>();
            _measurementSyncService = ServiceLocator.Default.ResolveType<IMeasurementSyncService>();
            _syncStatusCheckTimer = new System.Timers.Timer();
            _syncStatusCheckTimer.Enabled = true;
            _syncStatusCheckTimer.Interval = SYNC_INTERVAL;
            _syncStatusCheckTimer.Start();
            _syncStatusCheckTimer.Elapsed += _syncStatusCheckTimer_Elapsed;
            // Gives an initial status at once, skipping the internet check; the first timer tick
            // comes only after a minute.
            LoadSyncStatus();
        }
        #region Properties
        private SyncStatusEnum _syncStatus;
        public SyncStatusEnum SyncStatus
        {
            get { return _syncStatus; }
            set
            {
                _syncStatus = value;
                RaisePropertyChanged(() => SyncStatus);
            }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        private string _statusDescription;
        public string StatusDescription
        {
            // Fixed localized label shown beside the last sync time; it does not depend on the
            // status.
            get { return LanguageLookup.GetString("LAST_SYNC_TIME"); }
        }

        private DateTime _syncLastRunTime;
        public DateTime SyncLastRunTime
        {
            // Reads the data layer on every get instead of caching, so the value is current
            // whenever HandleSyncStatus raises its change.
            get { return GetSyncLastRunTime(); }
        }


        #endregion
        public Command ResolveConflicts { get; set; }

    }
}
