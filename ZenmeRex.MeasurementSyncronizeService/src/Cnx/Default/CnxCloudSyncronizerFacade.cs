/*
 * Synchronises one user's CNX measurements both ways. Download starts two background tasks, one
 * for new and one for modified server records. Each fetches pages of twenty, drops headers lacking
 * an EeVee detail, passes the rest to a download handler, and saves the offset and last sync time
 * in a per-user status record. Upload starts two tasks that feed locally stored new and modified
 * measurements, a hundred at a time, to an upload handler. Each entry point polls its task pair
 * with a fixed pause, restarts a finished task when a probe finds more work, and returns once both
 * finish or the token is cancelled.
 */
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Cnx.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.Base.Default;
using ZenmeRex.MeasurementSyncronizeService.Cnx.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.MeasurementSyncronizeService.Cnx.Default
{
    /// <summary>
    /// The inherited _cloudSyncDatabaseControllor is used here for the token-expiry update and,
    /// through _syncStatusInformationDbControllor, for the per-user sync status records.
    /// </summary>
    public class CnxCloudSyncronizerFacade : BaseCloudSyncronizerFacade
    {
        private readonly ICnxDataService _cnxDataService;
        /// <summary>
        /// Page size for server downloads. It is also the step by which the new-measurement offset
        /// advances per request, whether or not the page was full.
        /// </summary>
        private const int PER_CALL_COUNT = 20;
        private readonly ICnxZenmeRexServiceClient _cnxZenmeRexServiceClient;
        private readonly ICnxHandlerFactory _cnxHandlerFactory;
        /// <summary>
        /// Assigned only inside the two download task lambdas, from the base database controller.
        /// GetSyncStatusInformation and UpdateToDatabase dereference it, so they depend on a
        /// download task having set it first.
        /// </summary>
        private ISyncStatusInformationDBControllor _syncStatusInformationDbControllor;
        /// <summary>
        /// Each field holds the most recent task of its kind. Download and Upload overwrite them
        /// when restarting a finished pass and read IsCompleted to decide when to stop polling.
        /// </summary>
        private Task<bool> _newMeasurementsDownloadTask;
        private Task<bool> _modifiedMeasurementsDownloadTask;
        private Task<bool> _newMeasurementsUploadTask;
        private Task<bool> _modifiedMeasurementsUploadTask;

        /// <summary>
        /// Filters in place, walking both lists from the end so RemoveAt never shifts an index
        /// still to be visited. Example: headers [A with detail, B null, C null] become [A]. A
        /// group whose headers all lack detail is removed. A group whose header list is null or
        /// already empty is kept as it is.
        /// </summary>
        private void PrepareOnlyCnxMeasurements(List<MeasurementDto> measurementDtos)
        {
            for (int mtIdx = measurementDtos.Count - 1; mtIdx >= 0; mtIdx--)
            {
                var measurementHeaders = measurementDtos[mtIdx].measurementHeader;
                if (measurementHeaders != null && measurementHeaders.Count > 0)
                {
                    for (int mhIdx = measurementHeaders.Count - 1; mhIdx >= 0; mhIdx--)
                    {
                        if (measurementHeaders[mhIdx].eeveeMeasurementDetail == null)
                        {
                            measurementDtos[mtIdx].measurementHeader.RemoveAt(mhIdx);
                        }
                    }

                    // measurementHeaders is the same list instance that RemoveAt just shrank, so
                    // this Count reflects the removals.
                    if (measurementHeaders.Count == 0)
                    {
                        measurementDtos.RemoveAt(mtIdx);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored status record for this user and key. When none exists, it returns a
        /// fresh record with Id -1 so that the first UpdateToDatabase inserts it rather than
        /// updating it.
        /// </summary>
        private ISyncStatusInformation GetSyncStatusInformation(string userID, SyncStatusInfoDataType dataType, TaskType taskType, DataStatusType dataStatusType)
        {
            var statusInformation = _syncStatusInformationDbControllor.RetrieveCnxSyncStatusInformation(userID, dataType, taskType, dataStatusType);
            if (statusInformation == null)
            {
                statusInformation = new SyncStatusInformation(-1, userID, dataType, taskType, dataStatusType);
            }
            return statusInformation;
        }

        /// <summary>
        /// Advances the offset by one full page, capped at the server total. Example: with total
        /// 50, downloaded 40 becomes 50 and downloaded 20 becomes 40. The step does not depend on
        /// how many records the page held, and this method never resets the offset.
        /// </summary>
        private void UpdateSyncStatusInformation(ISyncStatusInformation statusInformation)
        {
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

        /// <summary>
        /// Pages server records changed since the stored ModifiedTime, starting at the stored
        /// offset. It stops on an empty page, on cancellation, or on a page left empty by
        /// filtering. A null response ends the run without saving. A TokenExpired status passes
        /// null and DateTime.MinValue to UpdateUserTokenRelatedProperties and ends it.
        /// </summary>
        private void ProcessModifiedCnxMeasurementsDownload(string userId, IBaseDownloadHandler grpHandler, CancellationToken token)
        {
            bool isMeasurementsAvailableToDownload = false;
            var statusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.Cnx, TaskType.Download, DataStatusType.Modified);
            do
            {
                // Taken before the request, so a completed pass records the moment just before its
                // last page was requested as the next modified-since time.
                var syncTime = DateTime.UtcNow;
                ZenmeRexLogger.Logger.LogDebug("CNX: _cnxDataService.RetrieveModifiedCnxMeasurementsFromService");
                var measurementGroupResponse = _cnxDataService.RetrieveModifiedCnxMeasurementsFromService(ApplicationUtils.ConvertToUnixUniversalTime(statusInformation.ModifiedTime), statusInformation.DownloadedDataCount, PER_CALL_COUNT);
                if (measurementGroupResponse == null)
                {
                    return;
                }
                if (measurementGroupResponse.status == StatusCode.TokenExpired)
                {
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                    return;
                }

                // Counted before filtering, so the offset moves past every record the server
                // returned, including ones that filtering then drops.
                var downloadedMeasurementCount = measurementGroupResponse.measurementGroup?.Count ?? 0;
                if (measurementGroupResponse.count.HasValue)
                {
                    statusInformation.TotalDataCount = measurementGroupResponse.count.Value;
                }

                // In a do-while, continue jumps to the loop condition, which is now false. An
                // empty page therefore ends paging without touching the status record.
                if(measurementGroupResponse.measurementGroup == null || measurementGroupResponse.measurementGroup.Count <= 0)
                {
                    isMeasurementsAvailableToDownload = false;
                    continue;
                }

                isMeasurementsAvailableToDownload = true;
                PrepareOnlyCnxMeasurements(measurementGroupResponse.measurementGroup);
                // When filtering empties the whole page, progress is saved and paging stops even
                // if the server holds more. The next run resumes from the saved offset.
                if(measurementGroupResponse.measurementGroup.Count <= 0)
                {
                    UpdateDatabaseWithSyncInformation(statusInformation, syncTime, downloadedMeasurementCount);
                    return;
                }
                else
                {
                    grpHandler.ProcessDownloadMeasurements(measurementGroupResponse.measurementGroup);
                    UpdateDatabaseWithSyncInformation(statusInformation, syncTime, downloadedMeasurementCount);
                }

            } while (isMeasurementsAvailableToDownload && !token.IsCancellationRequested);
        }

        /// <summary>
        /// Adds the server page size to the offset. A short page or reaching the total marks the
        /// pass complete: ModifiedTime moves to syncTime and the offset resets to 0. Example: total
        /// 45 with pages of 20, 20 and 5 gives offsets 20, 40, then 45, which resets to 0.
        /// </summary>
        private void UpdateDatabaseWithSyncInformation(ISyncStatusInformation statusInformation, DateTime syncTime, int downloadedMeasurementCount)
        {
            statusInformation.DownloadedDataCount += downloadedMeasurementCount;

            if (downloadedMeasurementCount < PER_CALL_COUNT || statusInformation.TotalDataCount == statusInformation.DownloadedDataCount)
            {
                statusInformation.ModifiedTime = syncTime;
                statusInformation.DownloadedDataCount = 0;
            }

            UpdateToDatabase(statusInformation);
        }

        /// <summary>
        /// An Id of zero or less means the record was never stored (GetSyncStatusInformation uses
        /// -1), so it is added; otherwise it is updated.
        /// </summary>
        private void UpdateToDatabase(ISyncStatusInformation statusInformation)
        {
            if (statusInformation.Id <= 0)
            {
                _syncStatusInformationDbControllor.AddCnxSyncStatusInformation(statusInformation);
            }
            else
            {
                _syncStatusInformationDbControllor.UpdateCnxSyncStatusInformation(statusInformation);
            }
        }

        /// <summary>
        /// Pages new server records from the stored offset, with no time filter, until an empty
        /// page or cancellation. Null and TokenExpired responses end the run the same way as in the
        /// modified-download path. Unlike that path, a page emptied by filtering still advances the
        /// offset and paging continues.
        /// </summary>
        private void ProcessNewCnxMeasurementsDownload(string userId, IBaseDownloadHandler grpHandler, CancellationToken token)
        {
            var statusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.Cnx, TaskType.Download, DataStatusType.New);
            bool isMeasurementsAvailableToDownload = false;

            do
            {
                ZenmeRexLogger.Logger.LogDebug("CNX: _cnxDataService.GetNewMeasurementsFromWebService");
                var measurementGroupResponse = _cnxDataService.GetNewMeasurementsFromWebService(statusInformation.DownloadedDataCount, PER_CALL_COUNT);
                if (measurementGroupResponse == null)
                {
                    return;
                }
                if (measurementGroupResponse.status == StatusCode.TokenExpired)
                {
                    _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                    return;
                }

                if (measurementGroupResponse.count.HasValue)
                {
                    statusInformation.TotalDataCount = measurementGroupResponse.count.Value;
                }

                if(measurementGroupResponse.measurementGroup == null || measurementGroupResponse.measurementGroup.Count <= 0)
                {
                    // An empty page still advances the offset by PER_CALL_COUNT, capped at the
                    // server total, before the loop condition ends paging.
                    UpdateSyncStatusInformation(statusInformation);
                    isMeasurementsAvailableToDownload = false;
                    continue;
                }

                isMeasurementsAvailableToDownload = true;
                PrepareOnlyCnxMeasurements(measurementGroupResponse.measurementGroup);

                if (measurementGroupResponse.measurementGroup.Count <= 0)
                {
                    UpdateSyncStatusInformation(statusInformation);
                }
                else
                {
                    grpHandler.ProcessDownloadMeasurements(measurementGroupResponse.measurementGroup);
                    UpdateSyncStatusInformation(statusInformation);
                }
            } while (isMeasurementsAvailableToDownload && !token.IsCancellationRequested);
        }

        /// <summary>
        /// Pages local records with status New, oldest first, in blocks of 100 and hands each block
        /// to an upload handler created for this run. Any exception is logged and yields false.
        /// </summary>
        private bool ProcessNewCnxMeasurementsUpload(CancellationToken token, string userId)
        {
            bool isMeasurementsAvailableToUpload = false;
            var _cnxUploadHandler = _cnxHandlerFactory.CreateUploadHandler(token);

            try
            {
                int offset = 0;
                do
                {
                    var measurementGrpList = _cnxDataService.RetrieveNewCnxMeasurementsByUserIdAndStatus(userId, SortType.OldestToNewest, LocalDataStatus.New, offset, 100).ToList();
                    // The offset moves past the fetched block, then back by the count the handler
                    // returns, so records it reports are not skipped over if they drop out of the
                    // New query. Example: 100 fetched and 95 reported gives offset 5, skipping
                    // only the 5 left behind.
                    offset += measurementGrpList.Count;

                    if (measurementGrpList.Any())
                    {
                        offset -= _cnxUploadHandler.ProcessUploadMeasurements(measurementGrpList);
                        // A block smaller than 100 is taken as the last one.
                        isMeasurementsAvailableToUpload = measurementGrpList.Count >= 100;
                    }
                    else
                    {
                        isMeasurementsAvailableToUpload = false;
                    }

                } while (isMeasurementsAvailableToUpload && !token.IsCancellationRequested);

                return true;
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CloudSyncronizerFacade Upload", ex);
                return false;
            }
        }
        
        /// <summary>
        /// Same paging as ProcessNewCnxMeasurementsUpload but for records with status Modified. The
        /// controller already returns a list, so no ToList call is made.
        /// </summary>
        private bool ProcessModifiedCnxMeasurementsUpload(CancellationToken token, string userId)
        {
            bool isMeasurementsAvailableToUpload = false;
            var _cnxUploadHandler = _cnxHandlerFactory.CreateUploadHandler(token);

            try
            {
                int offset = 0;
                do
                {
                    var measurementGrpList = _cnxDataService.RetrieveModifiedCnxMeasurementsByUserIdAndStatus(userId, SortType.OldestToNewest, LocalDataStatus.Modified, offset, 100);
                    offset += measurementGrpList.Count;

                    if (measurementGrpList.Any())
                    {
                        offset -= _cnxUploadHandler.ProcessUploadMeasurements(measurementGrpList);
                        isMeasurementsAvailableToUpload = measurementGrpList.Count >= 100;
                    }
                    else
                    {
                        isMeasurementsAvailableToUpload = false;
                    }

                } while (isMeasurementsAvailableToUpload && !token.IsCancellationRequested);

                return true;
            }
            catch(Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CloudSyncronizerFacade Upload", ex);
                return false;
            }
        }

        /// <summary>
        /// Starts the modified-download pass in the background and stores its task. The task yields
        /// true whenever no exception escapes, including after null or TokenExpired responses, and
        /// yields false after logging one.
        /// </summary>
        private void ProcessModifiedMeasurementsDownload(CancellationToken token, string userId)
        {
            _modifiedMeasurementsDownloadTask = AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    // Both download tasks assign the same base controller here.
                    // GetSyncStatusInformation, called next inside this task, needs it set.
                    _syncStatusInformationDbControllor = _cloudSyncDatabaseControllor;
                    var grpHandler = _cnxHandlerFactory.CreateDownloadHandler(token);
                    ProcessModifiedCnxMeasurementsDownload(userId, grpHandler, token);
                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CnxCloudSyncronizerFacade Download()", ex);
                    return false;
                }
            });
        }

        private void ProcessNewMeasurementsDownload(CancellationToken token, string userId)
        {
            _newMeasurementsDownloadTask = AsyncUtils.ExecuteAsync(() =>
            {
                try
                {
                    _syncStatusInformationDbControllor = _cloudSyncDatabaseControllor;
                    var grpHandler = _cnxHandlerFactory.CreateDownloadHandler(token);
                    ProcessNewCnxMeasurementsDownload(userId, grpHandler, token);
                    return true;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("CnxCloudSyncronizerFacade Download()", ex);
                    return false;
                }
            });
        }

        /// <summary>
        /// These wrappers only start the upload pass and keep its task; the pass itself catches and
        /// logs exceptions.
        /// </summary>
        private void ProcessModifiedCnxMeasurementsUploadTask(CancellationToken token, string userId)
        {
            _modifiedMeasurementsUploadTask = AsyncUtils.ExecuteAsync(() =>
            {
                return ProcessModifiedCnxMeasurementsUpload(token, userId);
            });
        }

        private void ProcessNewCnxMeasurementsUploadTask(CancellationToken token, string userId)
        {
            _newMeasurementsUploadTask = AsyncUtils.ExecuteAsync(() =>
            {
                return ProcessNewCnxMeasurementsUpload(token, userId);
            });
        }

        /// <summary>
        /// Probes by requesting one page at the stored offset. The response is discarded and only
        /// its emptiness counts, so each probe is an extra web request.
        /// </summary>
        private bool IsNewMeasurementsAvailableToDownload(string userId)
        {
            var statusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.Cnx, TaskType.Download, DataStatusType.New);
            var measurementGroupResponse = _cnxDataService.GetNewMeasurementsFromWebService(statusInformation.DownloadedDataCount, PER_CALL_COUNT);
            if (measurementGroupResponse == null || measurementGroupResponse.measurementGroup == null || measurementGroupResponse.measurementGroup.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same probe for modified records, using the stored ModifiedTime and offset.
        /// </summary>
        private bool IsModifiedMeasurementsAvailableToDownload(string userId)
        {
            var statusInformation = GetSyncStatusInformation(userId, SyncStatusInfoDataType.Cnx, TaskType.Download, DataStatusType.Modified);
            var measurementGroupResponse = _cnxDataService.RetrieveModifiedCnxMeasurementsFromService(ApplicationUtils.ConvertToUnixUniversalTime(statusInformation.ModifiedTime), statusInformation.DownloadedDataCount, PER_CALL_COUNT);
            if(measurementGroupResponse == null || measurementGroupResponse.measurementGroup == null || measurementGroupResponse.measurementGroup.Count == 0)
            {
                return false;
            }
            return true;
        }

        private bool IsNewMeasurementsAvailableToUpload(string userId)
        {
            return _cnxDataService.IsNewMeasurementsAvailableToUpload(userId);
        }

        private bool IsModifiedMeasurementsAvailableToUpload(string userId)
        {
            return _cnxDataService.IsModifiedMeasurementsAvailableToUpload(userId);
        }

        /// <summary>
        /// The || short-circuits, so the modified check runs only when no new records are waiting.
        /// </summary>
        protected override bool IsMeasurementsAvailableToUpload(string userId)
        {
            if (IsNewMeasurementsAvailableToUpload(userId) || IsModifiedMeasurementsAvailableToUpload(userId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each probe is a web request; the modified probe is skipped when new records are found.
        /// </summary>
        protected override bool IsMeasurementsAvailableToDownload(string userId)
        {
            if (IsNewMeasurementsAvailableToDownload(userId) || IsModifiedMeasurementsAvailableToDownload(userId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The base receives the service client and null for its second argument.
        /// </summary>
        public CnxCloudSyncronizerFacade(ICnxZenmeRexServiceClient cnxZenmeRexServiceClient, ICnxDataService cnxDataService, ICnxHandlerFactory cnxHandlerFactory)
            : base(cnxZenmeRexServiceClient, null)
        {
            _cnxZenmeRexServiceClient = cnxZenmeRexServiceClient;
            _cnxDataService = cnxDataService;
            _cnxHandlerFactory = cnxHandlerFactory;
        }

        /// <summary>
        /// Runs on its own task. It starts both download passes, then loops until cancellation or
        /// until both passes are complete, restarting a finished pass when its probe reports more
        /// data and calling ThreadSleeper.Sleep(60000) each round. After the loop it waits for both
        /// passes and returns true regardless of their results.
        /// </summary>
        public override Task<bool> Download(CancellationToken token, string userId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                ProcessNewMeasurementsDownload(token, userId);
                ProcessModifiedMeasurementsDownload(token, userId);
                while (!token.IsCancellationRequested)
                {
                    // Checked before the restart probes, so a round in which both passes have
                    // finished ends the loop without probing again.
                    if (_newMeasurementsDownloadTask.IsCompleted && _modifiedMeasurementsDownloadTask.IsCompleted)
                    {
                        break;
                    }
                    if (_newMeasurementsDownloadTask.IsCompleted && !token.IsCancellationRequested && IsNewMeasurementsAvailableToDownload(userId))
                    {
                        ProcessNewMeasurementsDownload(token, userId);
                    }
                    if (_modifiedMeasurementsDownloadTask.IsCompleted && !token.IsCancellationRequested && IsModifiedMeasurementsAvailableToDownload(userId))
                    {
                        ProcessModifiedMeasurementsDownload(token, userId);
                    }
                    ThreadSleeper.Sleep(60000);
                }

                // Cancellation only breaks the polling loop. The passes see the same token and
                // stop after their current page.
                _newMeasurementsDownloadTask.Wait();
                _modifiedMeasurementsDownloadTask.Wait();

                return true;
            });
        }

        /// <summary>
        /// Mirror of Download for the two upload passes. Availability comes from the local database
        /// rather than the web service.
        /// </summary>
        public override Task<bool> Upload(CancellationToken token, string userId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                ProcessNewCnxMeasurementsUploadTask(token, userId);
                ProcessModifiedCnxMeasurementsUploadTask(token, userId);
                while (!token.IsCancellationRequested)
                {
                    if (_newMeasurementsUploadTask.IsCompleted && _modifiedMeasurementsUploadTask.IsCompleted)
                    {
                        break;
                    }
                    if (_newMeasurementsUploadTask.IsCompleted && !token.IsCancellationRequested && IsNewMeasurementsAvailableToUpload(userId))
                    {
                        ProcessNewCnxMeasurementsUploadTask(token, userId);
                    }
                    if (_modifiedMeasurementsUploadTask.IsCompleted && !token.IsCancellationRequested && IsModifiedMeasurementsAvailableToUpload(userId))
                    {
                        ProcessModifiedCnxMeasurementsUploadTask(token, userId);
                    }
                    ThreadSleeper.Sleep(60000);
                }
                // Results of both upload tasks are ignored; the outer task returns true once they
                // finish.
                _newMeasurementsUploadTask.Wait();
                _modifiedMeasurementsUploadTask.Wait();
                return true;
            });
        }
    }
}
