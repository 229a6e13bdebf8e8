/*
 * Synchronizes image and thermal-image measurements between the local database and the cloud
 * service through four independent jobs: paged downloads of new and of modified measurements, and
 * paged uploads of new and of modified local measurements. Upload and Download each start their
 * two jobs as tasks kept in fields, then poll them, restarting a finished job whenever its
 * availability check still finds pending data, and wait for both before returning. Downloaded
 * pages are cut down to the allowed measurement type ids before reaching the download handler.
 * Download progress persists in the database: an offset for modified measurements and a per-user
 * sync status record for new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Thermal.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;

namespace ZenmeRex.MeasurementSyncronizeService.Default
{
    public class CloudSyncronizerFacade : BaseCloudSyncronizerFacade
    {
        #region Member
        /// <summary>
        /// Page size of every download request, and the step by which both download offsets
        /// advance.
        /// </summary>
        private const int PER_CALL_COUNT = 20;
        /// <summary>
        /// Running offset into the modified-measurements feed, kept across loop passes and across
        /// calls; each full page adds PER_CALL_COUNT and saves it, and a short page resets it to
        /// zero.
        /// </summary>
        private int _previuosOffset = 0;
        private readonly IMeasurementDataService _dataService;
        private readonly IZenmeRexServiceClient _zenmeRexClient;
        private readonly IMeasurementService _measurementService;
        private readonly IThermalHandlerFactory _thermalHandlerFactory;
        /// <summary>
        /// Assigned from the base class database controller at the start of each download run;
        /// GetSyncStatusInformation and UpdateSyncStatusInformation read through it, so it must be
        /// set before they are called.
        /// </summary>
        private ISyncStatusInformationDBControllor _syncStatusInformationDbControllor;
        /// <summary>
        /// Ids of measurement types in the Image and ThermalImage categories; used both to filter
        /// downloaded headers and to restrict which local measurements are uploaded.
        /// </summary>
        private IEnumerable<string> _is2JpgMeasTypeList;
        /// <summary>
        /// Each of the four task fields holds the latest run of one job; Upload and Download poll
        /// IsCompleted on them and replace a field when they restart that job.
        /// </summary>
        private Task<bool> _modifiedMeasurementsUploadTask;
        private Task<bool> _newMeasurementsUploadTask;
        private Task<bool> _newMeasurementsDownload;
        private Task<bool> _modifiedMeasurementsDownload;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds its own MeasurementDataService over the client and the base class database
        /// controller, resolves the measurement service through the Catel service locator, and
        /// loads the type id list at once.
        /// </summary>
        public CloudSyncronizerFacade(IZenmeRexServiceClient connectClient, IThermalHandlerFactory thermalHandlerFactory) : base(connectClient)
        {
            _zenmeRexClient = connectClient;
            _thermalHandlerFactory = thermalHandlerFactory;
            _dataService = new MeasurementDataService(_zenmeRexClient, _cloudSyncDatabaseControllor);
            _measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();
            PrepareMeasuremntTypeIds();
        }

        /// <summary>
        /// Same setup, but with the paged data calls supplied from outside.
        /// </summary>
        public CloudSyncronizerFacade(IZenmeRexServiceClient connectClient, IThermalHandlerFactory thermalHandlerFactory, IMeasurementDataService measurementDataService) : base(connectClient)
        {
            _zenmeRexClient = connectClient;
            _thermalHandlerFactory = thermalHandlerFactory;
            _dataService = measurementDataService;
            _measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();
            PrepareMeasuremntTypeIds();

        }

        #endregion

        #region Method

        private void PrepareMeasuremntTypeIds()
        {
            _is2JpgMeasTypeList = _measurementService.GetMeasurementTypeByCategory(new List<MeasurementCategory>
            {
                MeasurementCategory.Image,
                MeasurementCategory.ThermalImage
            });
        }

        /// <summary>
        /// Returns true when the type id list is non-empty, reloading it once if it was empty;
        /// downloads stop with false when no ids are found, because filtering would otherwise drop
        /// every header.
        /// </summary>
        private bool IsRequiredMeasTypesAvailable()
        {
            if (!_is2JpgMeasTypeList.Any())
            {
                PrepareMeasuremntTypeIds();
                if (_is2JpgMeasTypeList.Any())
                    return true;
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Filters a downloaded page in place: headers whose measTypeId is not allowed are removed,
        /// and a measurement left with no headers is removed entirely. Both loops run backwards so
        /// RemoveAt does not shift indices still to be visited. Measurements whose header list was
        /// null or empty from the start are kept. Example: a measurement with headers of types A
        /// and B, where only B is allowed, keeps just B; one with only A is dropped.
        /// </summary>
        private void PrepareSyncData(List<MeasurementDto> measList)
        {
            for (int i = measList.Count - 1; i >= 0; i--)
            {
                var measurementHeader = measList[i].measurementHeader;
                if (measurementHeader != null && measurementHeader.Count > 0)
                {
                    for (int x = measurementHeader.Count - 1; x >= 0; x--)
                    {
                        if (!_is2JpgMeasTypeList.Contains(measurementHeader[x].measTypeId))
                        {
                            measList[i].measurementHeader.RemoveAt(x);
                        }
                    }
                    if (measurementHeader.Count == 0)
                    {
                        measList.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// An Id of zero or less marks a record not yet stored, such as the one
        /// GetSyncStatusInformation creates with Id -1, so it is added rather than updated.
        /// </summary>
        private void UpdateSyncStatusInformation(ISyncStatusInformation statusInformation)
        {
            if (statusInformation.Id <= 0)
                _syncStatusInformationDbControllor.AddSyncStatusInformation(statusInformation);
            else
                _syncStatusInformationDbControllor.UpdateSyncStatusInformation(statusInformation);
        }

        /// <summary>
        /// Does not return null: when the database has no record for the user, a new one with Id -1
        /// is returned so that the first save inserts it.
        /// </summary>
        private ISyncStatusInformation GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType)
        {
            var syncStatusInfo = _syncStatusInformationDbControllor.GetSyncStatusInformation(userID, dataType);
            if (syncStatusInfo == null)
            {
                syncStatusInfo = new SyncStatusInformation(-1, userID, SyncStatusInfoDataType.ThermalImage);
            }

            return syncStatusInfo;
        }

        /// <summary>
        /// Downloads modified measurements page by page until a page, counted after filtering,
        /// holds fewer than PER_CALL_COUNT items, the response is null, or cancellation is
        /// requested. MeasurementDataService reads the page offset from the database, which is why
        /// each offset update is saved before the next request. Example, with nothing filtered out:
        /// 45 modified items arrive as 20, 20 and 5, leaving the stored offset at 20, then 40, then
        /// 0. Its false results come from missing type ids or an invalid token.
        /// </summary>
        private bool ProcessModifiedMeasurementsDownload(CancellationToken token, string userId)
        {
            _syncStatusInformationDbControllor = _cloudSyncDatabaseControllor;
            IBaseDownloadHandler downloadHandler = _thermalHandlerFactory.CreateDownloadHandler(token);

            bool isMoreToDownload = false;
      
            if (false == IsRequiredMeasTypesAvailable())
            {
                return false;
            }

            do
            {
                DateTime.UtcNow.ConvertToUnixUniversalTime();
                ZenmeRexLogger.Logger.LogDebug("Thermal: _dataService.GetModifiedMeasurementFromService");
                var meas = _dataService.GetModifiedMeasurementFromService(PER_CALL_COUNT);
                if (meas != null)
                {
                    // An invalid token clears the user's stored token properties and ends the run
                    // without handling the page.
                    if (meas.status == StatusCode.InvalidToken)
                    {
                        _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                        return false;
                    }

                    PrepareSyncData(meas.measurementGroup);
                    downloadHandler.ProcessDownloadMeasurements(meas.measurementGroup);
                    if (meas.measurementGroup.Count < PER_CALL_COUNT)
                    {
                        isMoreToDownload = false;
                        _previuosOffset = 0;
                        _cloudSyncDatabaseControllor.UpdateModifiedMeasurementOffset(0, _zenmeRexClient.CurrentUserId);
                    }
                    else
                    {
                        isMoreToDownload = true;
                        _previuosOffset += PER_CALL_COUNT;
                        _cloudSyncDatabaseControllor.UpdateModifiedMeasurementOffset(_previuosOffset, _zenmeRexClient.CurrentUserId);
                    }
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("[MeasurementSYnc]responsedto is null for modified measurement call");
                    isMoreToDownload = false;
                  
                }
            } while (isMoreToDownload && !token.IsCancellationRequested);
            return true;
        }

        /// <summary>
        /// Downloads new measurements using the stored sync status as progress: DownloadedDataCount
        /// is the request offset, and TotalDataCount is refreshed from the response count whenever
        /// the response carries one.
        /// </summary>
        private bool ProcessNewMeasurementsDownload(CancellationToken token, string userId)
        {
            // Must come before GetSyncStatusInformation below, which reads through this
            // controller.
            _syncStatusInformationDbControllor = _cloudSyncDatabaseControllor;
            IBaseDownloadHandler downloadHandler = _thermalHandlerFactory.CreateDownloadHandler(token);
            var syncStatusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.ThermalImage);

            bool isMoreToDownload = false;
            if (false == IsRequiredMeasTypesAvailable())
            {
                return false;
            }

            do
            {
                ZenmeRexLogger.Logger.LogDebug("Thermal: _dataService.GetNewMeasurementsFromWebService");
                var meas = _dataService.GetNewMeasurementsFromWebService(syncStatusInformation.DownloadedDataCount, PER_CALL_COUNT);
                if (meas != null)
                {
                    if (meas.status == StatusCode.InvalidToken)
                    {
                        _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                        return false;
                    }
                    PrepareSyncData(meas.measurementGroup);
                    if (meas.count.HasValue)
                        syncStatusInformation.TotalDataCount = meas.count.Value;
                    downloadHandler.ProcessDownloadMeasurements(meas.measurementGroup);
                    // Stops once the next step would pass the total, clamping the count to the
                    // total; otherwise advances by PER_CALL_COUNT. Example with a total of 45: the
                    // count goes 0, 20, 40, then 40 + 20 > 45 sets it to 45 and stops. With a
                    // total of exactly 40, the count reaches 40 and one more request is made at
                    // offset 40 before stopping.
                    if (syncStatusInformation.DownloadedDataCount + PER_CALL_COUNT > syncStatusInformation.TotalDataCount)
                    {
                        isMoreToDownload = false;
                        syncStatusInformation.DownloadedDataCount = syncStatusInformation.TotalDataCount;
                    }
                    else
                    {
                        isMoreToDownload = true;
                        syncStatusInformation.DownloadedDataCount += PER_CALL_COUNT;
                    }
                    // Progress is saved after every page, so a later run reads the last saved
                    // count instead of starting at zero.
                    UpdateSyncStatusInformation(syncStatusInformation);
                    // The history-loaded status is set only when the filtered page still holds
                    // measurements.
                    if(meas.measurementGroup.Count > 0)
                        _cloudSyncDatabaseControllor.UpdateLoadDataStatus((int)(HistoryLoadedStatus.loaded), _zenmeRexClient.CurrentUserId);
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("[MeasurementSYnc]responsedto is null for new measurement call");
                    isMoreToDownload = false;
                }
            } while (isMoreToDownload && !token.IsCancellationRequested);
            return true;
        }

        /// <summary>
        /// Starts a background upload of local measurements with status New and an allowed type,
        /// 100 per page, storing the task for Upload to poll; an exception is logged and yields
        /// false.
        /// </summary>
        private void ProcessNewMeasurementsUpload(CancellationToken token)
        {
            _newMeasurementsUploadTask = AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    bool isMoreToUpload = false;
                    IThermalUploadHandler<IMeasurement> uploadHandler = _thermalHandlerFactory.CreateUploadHandler(token);
                    int offset = 0;
                    do
                    {
                        IList<IMeasurement> meas = _dataService.RetrieveNewMeasurementsByUserIdAndStatus(LocalDataStatus.New, offset, 100, _is2JpgMeasTypeList);
                        offset = offset + meas.Count;
                        if (meas.Any())
                        {
                            int measRemainingSize = uploadHandler.ProcessUploadMeasurements(meas);
                            // The offset moves forward by the page size minus the count the
                            // handler reports as remaining. Example: a page of 100 with 30
                            // remaining moves the offset 70 ahead, so the next query starts 30
                            // rows before the end of this page. Paging goes on only after a full
                            // page of 100.
                            offset = offset - measRemainingSize;
                            isMoreToUpload = meas.Count >= 100;
                        }
                        else
                        {
                            isMoreToUpload = false;
                        }

                    } while (isMoreToUpload && !token.IsCancellationRequested);

                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CloudSyncronizerFacade Upload", ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// Same paging as the new-measurement upload, but over local measurements with status
        /// Modified, storing its task in the modified-upload field.
        /// </summary>
        private void ProcessModifiedMeasurementsUpload(CancellationToken token)
        {
            _modifiedMeasurementsUploadTask = AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    {
                        bool isMoreToUpload = false;
                        int startElemennt = 0;
                        IThermalUploadHandler<IMeasurement> UploadHandler = _thermalHandlerFactory.CreateUploadHandler(token);
                        do
                        {
                            IList<IMeasurement> meas = _dataService.RetrieveModifiedMeasurementsByUserIdAndStatus(LocalDataStatus.Modified, startElemennt, 100, _is2JpgMeasTypeList);
                            startElemennt = startElemennt + meas.Count;
                            if (meas.Any())
                            {
                                int measRemainingSize = UploadHandler.ProcessUploadMeasurements(meas);
                                startElemennt = startElemennt - measRemainingSize;
                                isMoreToUpload = meas.Count >= 100;
                            }
                            else
                            {
                                isMoreToUpload = false;
                            }

                        } while (isMoreToUpload && !token.IsCancellationRequested);

                        return true;
                    }

                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CloudSyncronizerFacade Modified measurements Upload", ex);
                    return false;
                }
            });
        }


        /// <summary>
        /// Wraps the new-measurement download in a task stored for Download to poll; an exception
        /// is logged and yields false.
        /// </summary>
        private void ProcessNewMeasurementsDownloadTask(CancellationToken token, string userId)
        {
            _newMeasurementsDownload = AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    return ProcessNewMeasurementsDownload(token, userId);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CloudSyncronizerFacade Download()", ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// Same wrapper for the modified-measurement download, stored in its own field.
        /// </summary>
        private void ProcessModifiedMeasurementsDownloadTask(CancellationToken token, string userId)
        {
            _modifiedMeasurementsDownload = AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    return ProcessModifiedMeasurementsDownload(token, userId);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CloudSyncronizerFacade Download()", ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// Checks by requesting a real page at the stored downloaded count; any non-empty page,
        /// before type filtering, counts as available.
        /// </summary>
        private bool IsNewMeasurementsAvailableToDownload(string userId)
        {
            var syncStatusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.ThermalImage);
            var measurementsInfo = _dataService.GetNewMeasurementsFromWebService(syncStatusInformation.DownloadedDataCount, PER_CALL_COUNT);
            if (measurementsInfo == null || measurementsInfo.measurementGroup == null || measurementsInfo.measurementGroup.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests a real page through the same call the download uses, so it sees the same stored
        /// offset.
        /// </summary>
        private bool IsModifiedMeasurementsAvailableToDownload(string userId)
        {
            var measurementsInfo = _dataService.GetModifiedMeasurementFromService(PER_CALL_COUNT);
            if (measurementsInfo == null || measurementsInfo.measurementGroup == null || measurementsInfo.measurementGroup.Count == 0)
            {
                return false;
            }
            return true;
        }

        private bool IsNewMeasurementsAvailableToUpload(string userId)
        {
            return _dataService.IsNewMeasurementsAvailableToUpload(userId);
        }

        private bool IsModifiedMeasurementsAvailableToUpload(string userId)
        {
            return _dataService.IsModifiedMeasurementsAvailableToUpload(userId);
        }

        /// <summary>
        /// True when either kind of local data awaits upload; the modified check is skipped once
        /// new data is found.
        /// </summary>
        protected override bool IsMeasurementsAvailableToUpload(string userId)
        {
            if (IsNewMeasurementsAvailableToUpload(userId) || IsModifiedMeasurementsAvailableToUpload(userId))
                return true;

            return false;
        }

        protected override bool IsMeasurementsAvailableToDownload(string userId)
        {
            if (IsNewMeasurementsAvailableToDownload(userId) || IsModifiedMeasurementsAvailableToDownload(userId))
                return true;

            return false;
        }


        /// <summary>
        /// Starts both upload jobs, then polls: it stops once both have finished, and restarts a
        /// finished job whenever its availability check still finds pending data. Cancellation also
        /// ends the polling, after which both jobs are awaited. Returns true without inspecting the
        /// jobs' own results.
        /// </summary>
        public override Task<bool> Upload(CancellationToken token, string userId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                ProcessModifiedMeasurementsUpload(token);
                ProcessNewMeasurementsUpload(token);
                while (!token.IsCancellationRequested)
                {
                    if (_newMeasurementsUploadTask.IsCompleted && _modifiedMeasurementsUploadTask.IsCompleted)
                        break;

                    if (_newMeasurementsUploadTask.IsCompleted && !token.IsCancellationRequested && IsNewMeasurementsAvailableToUpload(userId))
                        ProcessNewMeasurementsUpload(token);

                    if (_modifiedMeasurementsUploadTask.IsCompleted && !token.IsCancellationRequested && IsModifiedMeasurementsAvailableToUpload(userId))
                        ProcessModifiedMeasurementsUpload(token);

                    // The completion check only runs again after this sleep, so the method can
                    // return up to one sleep interval after both jobs finish.
                    ThreadSleeper.Sleep(60000);
                }
                    
                // Waits on the newest tasks, including any restarted during polling, because the
                // fields always hold the latest runs.
                _modifiedMeasurementsUploadTask.Wait();
                _newMeasurementsUploadTask.Wait();


                return true;
            });
        }



        /// <summary>
        /// Mirrors Upload for the two download jobs; each restart repeats the web request already
        /// made by the availability check.
        /// </summary>
        public override Task<bool> Download(CancellationToken token, string userId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                ProcessNewMeasurementsDownloadTask(token,userId);
                ProcessModifiedMeasurementsDownloadTask(token,userId);
                while (!token.IsCancellationRequested)
                {
                    if (_newMeasurementsDownload.IsCompleted && _modifiedMeasurementsDownload.IsCompleted)
                        break;

                    if (_newMeasurementsDownload.IsCompleted && !token.IsCancellationRequested && IsNewMeasurementsAvailableToDownload(userId))
                        ProcessNewMeasurementsDownloadTask(token, userId);

                    if (_modifiedMeasurementsDownload.IsCompleted && !token.IsCancellationRequested && IsModifiedMeasurementsAvailableToDownload(userId))
                        ProcessModifiedMeasurementsDownloadTask(token, userId);

                    ThreadSleeper.Sleep(60000);
                }
                    

                _newMeasurementsDownload.Wait();
                _modifiedMeasurementsDownload.Wait();

                return true;
            });
        }

        #endregion

    }
}
