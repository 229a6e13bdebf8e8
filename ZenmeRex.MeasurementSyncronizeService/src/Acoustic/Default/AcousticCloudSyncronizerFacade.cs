/*
 * Synchronizes acoustic measurements between the local database and the cloud service in both
 * directions. Download and Upload each start two background passes, one for new and one for
 * modified measurements, and keep them in the task fields. They then poll with a 60000 pause
 * between checks and restart a finished pass when the data service reports more work, until both
 * passes are finished at one check or the token is cancelled. Download passes page through the
 * service 20 groups at a time and track progress in a sync-status record or a stored offset.
 * Upload passes read local rows 100 at a time and hand them to an upload handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Acoustic.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.Services;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.MeasurementSyncronizeService.Acoustic.Default
{
    public class AcousticCloudSyncronizerFacade : BaseCloudSyncronizerFacade
    {
        /// <summary>
        /// Page size for every service download request, and the step by which
        /// UpdateSyncStatusInformation advances the new-measurement download position.
        /// </summary>
        private const int PER_CALL_COUNT = 20;

        private readonly IAcousticZenmeRexServiceClient _acousticZenmeRexServiceClient;
        private readonly IAcousticDataService _acousticDataService;
        private readonly IAcousticHandlerFactory _acousticHandlerFactory;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private readonly IMeasurementService _measurementService;
        /// <summary>
        /// Assigned from the base class's _cloudSyncDatabaseControllor only when a download pass
        /// starts, so GetSyncStatusInformation and UpdateToDatabase rely on a download pass having
        /// started first.
        /// </summary>
        private ISyncStatusInformationDBControllor _syncStatusInformationDbControllor;
        /// <summary>
        /// Each task field holds the most recently started pass of its kind; a restart replaces it,
        /// and Download or Upload polls IsCompleted on it and waits on it at the end.
        /// </summary>
        private Task<bool> _newMeasurementsDownloadTask;
        private Task<bool> _modifiedMeasurementsDownloadTask;
        private Task<bool> _newMeasurementsUploadTask;
        private Task<bool> _modifiedMeasurementsUploadTask;
        /// <summary>
        /// Measurement type names of the acoustic category, filled once in the constructor and
        /// passed to every local upload query to limit rows to those types.
        /// </summary>
        private IEnumerable<string> _measurementTypes;

        #region Constructor

        /// <summary>
        /// IMeasurementService is resolved through the Catel service locator before
        /// PrepareMeasurementTypes runs, because that method reads it; reversing the two lines
        /// would leave the service null when it is used.
        /// </summary>
        public AcousticCloudSyncronizerFacade(IAcousticZenmeRexServiceClient acousticZenmeRexServiceClient,
            IAcousticDataService acousticDataService,
            IAcousticHandlerFactory acousticHandlerFactory,
            IAsyncUtilsSingleton asyncUtilsSingleton)
            : base(acousticZenmeRexServiceClient, null)
        {
            _acousticZenmeRexServiceClient = acousticZenmeRexServiceClient;
            _acousticDataService = acousticDataService;
            _acousticHandlerFactory = acousticHandlerFactory;
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _measurementService = this.GetServiceLocator().ResolveType<IMeasurementService>();
            PrepareMeasurementTypes();
        }

        #endregion Constructor

        #region Private Methods

        private void PrepareMeasurementTypes()
        {
            var supportedCategories = new List<MeasurementCategory>
            {
                MeasurementCategory.AcousticMeasurement
            };
            _measurementTypes = _measurementService.GetMeasurementTypeByCategory(supportedCategories);
        }

        /// <summary>
        /// Returns the stored record for this user, data type, task and status, or a fresh one with
        /// Id -1 when none exists; UpdateToDatabase treats that non-positive Id as an unsaved
        /// record and adds it instead of updating.
        /// </summary>
        private ISyncStatusInformation GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
        {
            var steMeasurementInfo = _syncStatusInformationDbControllor.GetAcousticSyncStatusInformation(userID, dataType,
                taskType, dataStatusType);
            if (steMeasurementInfo == null)
            {
                steMeasurementInfo = new SyncStatusInformation(-1, userID, dataType, taskType, dataStatusType);
            }

            return steMeasurementInfo;
        }

        private void UpdateSyncStatusInformation(ISyncStatusInformation statusInformation)
        {
            // Advances the downloaded count by one page but never past the total: with 40 of 50
            // downloaded, 40 + 20 = 60 exceeds 50, so the count becomes 50; with 20 of 100 it
            // becomes 40.
            if (statusInformation.DownloadedDataCount + PER_CALL_COUNT > statusInformation.TotalDataCount)
            {
                statusInformation.DownloadedDataCount = statusInformation.TotalDataCount;
            }
            else
            {
                statusInformation.DownloadedDataCount += PER_CALL_COUNT;
            }
            UpdateToDatabase(statusInformation);
        }

        private void UpdateToDatabase(ISyncStatusInformation statusInformation)
        {
            // A non-positive Id marks a record that came from the fallback in
            // GetSyncStatusInformation.
            if (statusInformation.Id <= 0)
            {
                _syncStatusInformationDbControllor.AddAcousticSyncStatusInformation(statusInformation);
            }
            else
            {
                _syncStatusInformationDbControllor.UpdateAcousticSyncStatusInformation(statusInformation);
            }
        }

        private bool IsNewMeasurementsAvailableToDownload(string userId)
        {
            // Sends a real request for one page at the stored download position and keeps only
            // whether any groups came back; the page itself is discarded and fetched again by the
            // next download pass.
            var syncStatusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.Acoustic,
                TaskType.Download, DataStatusType.New);
            var responseDto = _acousticDataService.GetNewMeasurementsFromService(syncStatusInformation.DownloadedDataCount,
                PER_CALL_COUNT);
            if (responseDto == null || responseDto.measurementGroup == null || !responseDto.measurementGroup.Any())
            {
                return false;
            }

            return true;
        }
        private bool IsModifiedMeasurementsAvailableToDownload(string userId)
        {
            // The data service reads the stored modified offset and last-modified time itself, so
            // this check asks from wherever the last modified pass left off.
            var responseDto = _acousticDataService.GetModifiedMeasurementsFromService(PER_CALL_COUNT);
            if (responseDto == null || responseDto.measurementGroup == null || !responseDto.measurementGroup.Any())
            {
                return false;
            }

            return true;
        }

        private bool IsNewMeasurementsAvailableToUpload(string userId)
        {
            return _acousticDataService.IsNewMeasurementsAvailableToUpload(userId);
        }

        private bool IsModifiedMeasurementsAvailableToUpload(string userId)
        {
            return _acousticDataService.IsModifiedMeasurementsAvailableToUpload(userId);
        }

        protected override bool IsMeasurementsAvailableToDownload(string userId)
        {
            // The || short-circuits, so the modified-data request is sent only when no new data is
            // found.
            if (IsNewMeasurementsAvailableToDownload(userId) || IsModifiedMeasurementsAvailableToDownload(userId))
            {
                return true;
            }
            return false;
        }

        protected override bool IsMeasurementsAvailableToUpload(string userId)
        {
            // The same short-circuit applies here: the modified check runs only when no new local
            // rows are waiting.
            if (IsNewMeasurementsAvailableToUpload(userId) || IsModifiedMeasurementsAvailableToUpload(userId))
            {
                return true;
            }
            return false;
        }

        private void ProcessNewMeasurementsUpload(CancellationToken token)
        {
            _newMeasurementsUploadTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                try
                {
                    var moreDataAvailable = false;
                    // CreateUploadHandler
                    var uploadHandler = _acousticHandlerFactory.CreateUploadHandler(token);
                    int startElement = 0;
                    do
                    {
                        var results = _acousticDataService.GetNewMeasurementsByUserIdAndStatus(
                            LocalDataStatus.New, startElement, 100, _measurementTypes);
                        // Paging cursor: it advances by the rows read, then steps back by the
                        // count the upload handler returns. With 100 read and 100 returned it goes
                        // back to 0, so the next query starts again from the oldest row still in
                        // New status.
                        startElement += results.Count;

                        if (results.Any())
                        {
                            startElement -= uploadHandler.ProcessUploadMeasurements(results);
                            // A full page of 100 is taken as a sign that more rows may exist; a
                            // shorter page ends the pass.
                            moreDataAvailable = (results.Count >= 100);
                        }
                        else
                        {
                            moreDataAvailable = false;
                        }
                    } while (moreDataAvailable && !token.IsCancellationRequested);

                    // Returns true even when cancellation stopped the loop early; only an
                    // exception gives false, after it is logged.
                    return true;
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("AcousticCloudSyncronizerFacade Upload", e);
                    return false;
                }
            });
        }

        private void ProcessModifiedMeasurementsUpload(CancellationToken token)
        {
            _modifiedMeasurementsUploadTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                try
                {
                    var moreDataAvailable = false;
                    int startElement = 0;
                    // CreateUploadHandler
                    var uploadHandler = _acousticHandlerFactory.CreateUploadHandler(token);
                    do
                    {
                        var results = _acousticDataService.GetModifiedMeasurementsByUserIdAndStatus(
                            LocalDataStatus.Modified, startElement, 100, _measurementTypes);
                        // Same cursor rule as the new-measurement upload, applied to rows in
                        // Modified status.
                        startElement += results.Count;

                        if (results.Any())
                        {
                            startElement -= uploadHandler.ProcessUploadMeasurements(results);
                            moreDataAvailable = (results.Count >= 100);
                        }
                        else
                        {
                            moreDataAvailable = false;
                        }
                    } while (moreDataAvailable && !token.IsCancellationRequested);

                    return true;
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("AcousticCloudSyncronizerFacade modified measurements Upload", e);
                    return false;
                }
            });
        }

        private bool ProcessNewMeasurementsDownload(CancellationToken token, string userId)
        {
            _syncStatusInformationDbControllor = _cloudSyncDatabaseControllor;
            var handler = _acousticHandlerFactory.CreateDownloadHandler(token);
            var syncStatusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.Acoustic, TaskType.Download, DataStatusType.New);
            var moreDataAvailable = false;
            // moreDataAvailable starts false and this loop only ever sets it to false, so the body
            // runs once per call; later pages come from Download restarting the pass when
            // IsNewMeasurementsAvailableToDownload finds more.
            do
            {
                ZenmeRexLogger.Logger.LogDebug($"Acoustic: _acousticDataService.GetNewMeasurementsFromService");
                // Requests 20 groups starting at the stored downloaded count, so each pass resumes
                // where the last saved record left off.
                var measurementGroupResponseDto = _acousticDataService.GetNewMeasurementsFromService(syncStatusInformation.DownloadedDataCount, PER_CALL_COUNT);

                if (measurementGroupResponseDto != null)
                {
                    // An invalid token clears the stored token with null and DateTime.MinValue and
                    // ends the pass with false, which the polling loop sees as a completed pass.
                    if (measurementGroupResponseDto.status == StatusCode.InvalidToken)
                    {
                        _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                        return false;
                    }
                    if (measurementGroupResponseDto.count != null)
                    {
                        // The total reported by the service caps the progress value in
                        // UpdateSyncStatusInformation.
                        syncStatusInformation.TotalDataCount = measurementGroupResponseDto.count.Value;
                    }
                    handler.ProcessDownloadMeasurements(measurementGroupResponseDto.measurementGroup);
                    // Progress is saved only after the handler has processed the page, so an
                    // exception in the handler leaves the stored position on the same page for the
                    // next pass.
                    UpdateSyncStatusInformation(syncStatusInformation);
                    if (measurementGroupResponseDto.measurementGroup.Any())
                    {
                        // UpdateLoadDataStatus is called with 1 for the client's current user only
                        // when the page held at least one group.
                        _cloudSyncDatabaseControllor.UpdateLoadDataStatus(1, _acousticZenmeRexServiceClient.CurrentUserId);
                    }
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("AcousticMeasSync responsedto is null for new measurement call");
                    moreDataAvailable = false;
                }
            } while (moreDataAvailable && !token.IsCancellationRequested);

            return true;
        }

        private bool ProcessModifiedMeasurementsDownload(CancellationToken token, string userId)
        {
            _syncStatusInformationDbControllor = _cloudSyncDatabaseControllor;
            var handler = _acousticHandlerFactory.CreateDownloadHandler(token);
            var syncStatusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.Acoustic, TaskType.Download, DataStatusType.Modified);
            var moreDataAvailable = false;
            var offset = 0;
            do
            {
                // The timestamp is taken before the request, so the last-modified time saved at
                // the end is no later than the final page request, and changes made during the
                // pass fall inside the next pass's window.
                var currentTime = ApplicationUtils.ConvertToUnixUniversalTime(DateTime.UtcNow);

                ZenmeRexLogger.Logger.LogDebug($"Acoustic: _acousticDataService.GetModifiedMeasurementsFromService");
                // The data service supplies the stored offset and last-modified time; this loop
                // keeps that stored offset current by writing it back after each page.
                var measurementGroupResponseDto = _acousticDataService.GetModifiedMeasurementsFromService(PER_CALL_COUNT);

                if (measurementGroupResponseDto != null)
                {
                    if (measurementGroupResponseDto.status == StatusCode.InvalidToken)
                    {
                        _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                        return false;
                    }
                    if (measurementGroupResponseDto.count != null)
                    {
                        syncStatusInformation.TotalDataCount = measurementGroupResponseDto.count.Value;
                    }
                    handler.ProcessDownloadMeasurements(measurementGroupResponseDto.measurementGroup);

                    // A page shorter than 20 ends the sequence: the stored offset goes back to 0,
                    // and this iteration's timestamp becomes the new last-modified time, so the
                    // next pass asks only for later changes.
                    if (measurementGroupResponseDto.measurementGroup.Count < PER_CALL_COUNT)
                    {
                        moreDataAvailable = false;
                        offset = 0;
                        _cloudSyncDatabaseControllor.UpdateModifiedMeasurementOffset(0, _acousticZenmeRexServiceClient.CurrentUserId);
                        _cloudSyncDatabaseControllor.SetServiceLastModifiedTime(_acousticZenmeRexServiceClient.CurrentUserId, currentTime);
                        ZenmeRexLogger.Logger.LogDebug("SetServiceLastModifiedTime: " + currentTime);
                    }
                    else
                    {
                        // A full page means more may follow. The offset moves on by 20 and is
                        // saved, so the next request, which reads the offset from the database,
                        // gets the following page.
                        moreDataAvailable = true;
                        offset += PER_CALL_COUNT;
                        _cloudSyncDatabaseControllor.UpdateModifiedMeasurementOffset(offset, _acousticZenmeRexServiceClient.CurrentUserId);
                    }
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("AcousticMeasSync responsedto is null for modified measurement call");
                    moreDataAvailable = false;
                }
            } while (moreDataAvailable && !token.IsCancellationRequested);

            return true;
        }

        private void ProcessNewMeasurementsDownloadTask(CancellationToken token, string userId)
        {
            // Wraps a download pass so that an exception is logged and turned into a false result
            // instead of faulting the task.
            _newMeasurementsDownloadTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                try
                {
                    return ProcessNewMeasurementsDownload(token, userId);
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("AcousticCloudSyncronizerFacade Download", e);
                    return false;
                }
            });
        }

        private void ProcessModifiedMeasurementsDownloadTask(CancellationToken token, string userId)
        {
            _modifiedMeasurementsDownloadTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                try
                {
                    return ProcessModifiedMeasurementsDownload(token, userId);
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException("AcousticCloudSyncronizerFacade Download", e);
                    return false;
                }
            });
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Starts both download passes and then supervises them from one outer task; that task
        /// yields true whatever results the passes return.
        /// </summary>
        public override Task<bool> Download(CancellationToken token, string userId)
        {
            return _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                ProcessNewMeasurementsDownloadTask(token, userId);
                ProcessModifiedMeasurementsDownloadTask(token, userId);
                while (!token.IsCancellationRequested)
                {
                    // This check comes before any restart, so when both passes are complete at the
                    // same check the supervisor stops without asking whether more data exists.
                    if (_newMeasurementsDownloadTask.IsCompleted &&
                        _modifiedMeasurementsDownloadTask.IsCompleted)
                    {
                        break;
                    }
                    // A finished pass is restarted only after the availability check has sent its
                    // own request; a pass that is still running is left alone until a later check.
                    if (_newMeasurementsDownloadTask.IsCompleted && !token.IsCancellationRequested)
                    {
                        if (IsNewMeasurementsAvailableToDownload(userId))
                        {
                            ProcessNewMeasurementsDownloadTask(token, userId);
                        }
                    }
                    if (_modifiedMeasurementsDownloadTask.IsCompleted && !token.IsCancellationRequested)
                    {
                        if (IsModifiedMeasurementsAvailableToDownload(userId))
                        {
                            ProcessModifiedMeasurementsDownloadTask(token, userId);
                        }
                    }
                    // The pause comes after the checks, so the first check runs straight after
                    // both passes start; cancellation is seen only at the next loop test.
                    ThreadSleeper.Sleep(60000);
                }
                // After the loop ends, by completion or by cancellation, the supervisor waits for
                // the latest pass of each kind before returning.
                _newMeasurementsDownloadTask?.Wait();
                _modifiedMeasurementsDownloadTask?.Wait();
                return true;
            });
        }

        /// <summary>
        /// Same supervision as Download, for local rows in New and Modified status; the user id is
        /// used only by the availability checks.
        /// </summary>
        public override Task<bool> Upload(CancellationToken token, string userId)
        {
            return _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                ProcessNewMeasurementsUpload(token);
                ProcessModifiedMeasurementsUpload(token);
                while (!token.IsCancellationRequested)
                {
                    if (_newMeasurementsUploadTask.IsCompleted &&
                        _modifiedMeasurementsUploadTask.IsCompleted)
                    {
                        break;
                    }
                    if (_newMeasurementsUploadTask.IsCompleted && !token.IsCancellationRequested)
                    {
                        if (IsNewMeasurementsAvailableToUpload(userId))
                        {
                            ProcessNewMeasurementsUpload(token);
                        }
                    }
                    if (_modifiedMeasurementsUploadTask.IsCompleted && !token.IsCancellationRequested)
                    {
                        if (IsModifiedMeasurementsAvailableToUpload(userId))
                        {
                            ProcessModifiedMeasurementsUpload(token);
                        }
                    }
                    ThreadSleeper.Sleep(60000);
                }
                // Both latest upload passes must end before the returned task completes.
                _modifiedMeasurementsUploadTask?.Wait();
                _newMeasurementsUploadTask?.Wait();
                return true;
            });
        }
        #endregion Public Methods
    }
}
