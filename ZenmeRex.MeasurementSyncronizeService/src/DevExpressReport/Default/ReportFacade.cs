/*
 * Synchronizes non-DevExpress basic reports between the report service and the local database for
 * one organization. Download starts two background tasks, one paging new reports and one paging
 * modified reports, then polls every three minutes and restarts a finished task while the service
 * still returns reports. Upload starts one task that sends locally modified reports. Paging
 * progress is kept in sync status records: new reports use a downloaded count, and modified
 * reports use a stored offset plus an if-modified-since time. The task fields are shared between
 * the polling loops and the restart helpers, and each restart replaces the task the loop watches.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CloudSyncronization;
using ZenmeRex.ModelEntities.CloudSyncronization.Default;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.MeasurementSyncronizeService.DevExpressReport.Default
{
    public class ReportFacade : ReportSyncronizerBase
    {
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Page size for every service request, and the step by which the stored download count and
        /// the modified-report offset advance.
        /// </summary>
        private const int PER_CALL_COUNT = 100;
        private readonly IEnumMappingService _enumMappingService;
        public int ResponeseNotification { get; set; }
        /// <summary>
        /// Latest task for each kind of work. The polling loops in Download and Upload read
        /// IsCompleted on these, and each Process...Task call overwrites them.
        /// </summary>
        private Task<bool> _newReportsDownloadTask;
        private Task<bool> _modifiedReportsDownloadTask;
        private Task<bool> _modifiedReportsUploadTask;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;

        private void ProcessNewReportsDownloadTask(CancellationToken token, string userId, string orgId)
        {
            // Any exception from the run is logged and turned into false, so the task itself
            // completes normally and the polling in Download sees it as finished.
            _newReportsDownloadTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                try
                {
                    return ProcessNewReportsDownload(token, userId, orgId);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ReportFacade Download", ex);
                    return false;
                }
            });
        }

        private void ProcessModifiedReportsDownloadTask(CancellationToken token, string userId, string orgId)
        {
            _modifiedReportsDownloadTask = _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                try
                {
                    return ProcessModifiedReportsDownload(token, userId, orgId);
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ReportFacade Download", ex);
                    return false;
                }
            });
        }

        private bool ProcessNewReportsDownload(CancellationToken token, string userId, string orgId)
        {
            var downloadHandler = _reportSyncHandlerFactory.GetReportDownloadHandler(token);
            IReportSyncStatusInformation reportSyncStatusInformation = GetReportSyncStatusInformation(orgId, TaskType.Download, DataStatusType.New);
            // hasMoreData is only ever assigned false in this method, so each call fetches one
            // page. Later pages come from Download starting the task again while
            // IsNewReportsAvailableToDownload finds reports.
            bool hasMoreData = false;
            do
            {
                ZenmeRexLogger.Logger.LogDebug("Report: " + nameof(_reportDataService) + $".{nameof(_reportDataService.GetNewReportsFromService)}");
                
                // The stored DownloadedDataCount is used as the offset, so a run continues from
                // where the last saved page ended.
                NewReportListAPIResponse responseDto = _reportDataService.GetNewReportsFromService(orgId, reportSyncStatusInformation.DownloadedDataCount, PER_CALL_COUNT);
                if (responseDto != null)
                    {
                    // An invalid token clears the user's stored token and expiry and stops the run
                    // with false, before any progress is saved for this page.
                    if (responseDto.status == StatusCode.InvalidToken)
                    {
                        _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                        return false;
                    }

                    if (responseDto.count != null)
                        reportSyncStatusInformation.TotalDataCount = (int)responseDto.count;
                    // ModifiedTime is captured only on the first page of the sequence, while
                    // DownloadedDataCount is still 0.
                    if (reportSyncStatusInformation.DownloadedDataCount == 0)
                        reportSyncStatusInformation.ModifiedTime = responseDto.lastModified.Value.ConvertFromUnixTime();

                    // Only reports whose type id equals the default id for NonDevExpress_BASIC go
                    // to the handler. The others are skipped but still counted, because
                    // UpdateReportSyncStatusInformation advances by a full page.
                    var processDownload = responseDto?.report.Where(x => x.reportTypeId.Equals(_enumMappingService.GetDefaultReportId(ReportType.NonDevExpress_BASIC))).ToList();
                    downloadHandler.ProcessDownload(null, processDownload);
                    UpdateReportSyncStatusInformation(reportSyncStatusInformation);
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("Report responsedto is null");
                    hasMoreData = false;
                }

            } while (hasMoreData && !token.IsCancellationRequested);

            return true;
        }

        private bool ProcessModifiedReportsDownload(CancellationToken token, string userId, string orgId)
        {
            var downloadHandler = _reportSyncHandlerFactory.GetReportDownloadHandler(token);
            IReportSyncStatusInformation reportSyncStatusInformation = GetReportSyncStatusInformation(orgId, TaskType.Download, DataStatusType.Modified);
            bool hasMoreData = false;
            // The local offset starts at 0 on each run. The offset actually sent comes from the
            // database and is read inside GetModifiedReportsFromService.
            int offset = 0;
            do
            {
                ZenmeRexLogger.Logger.LogDebug("Report: " + nameof(_reportDataService) + $".{nameof(_reportDataService.GetModifiedReportsFromService)}");

                NewReportListAPIResponse responseDto = _reportDataService.GetModifiedReportsFromService(orgId, PER_CALL_COUNT);
                if (responseDto != null)
                {
                    if (responseDto.status == StatusCode.InvalidToken)
                    {
                        _cloudSyncDatabaseControllor.UpdateUserTokenRelatedProperties(userId, null, DateTime.MinValue);
                        return false;
                    }

                    if (responseDto.count != null)
                        reportSyncStatusInformation.TotalDataCount = (int)responseDto.count;

                    var processDownload = responseDto?.report.Where(x => x.reportTypeId.Equals(_enumMappingService.GetDefaultReportId(ReportType.NonDevExpress_BASIC))).ToList();
                    downloadHandler.ProcessDownload(null, processDownload);

                    // A page shorter than PER_CALL_COUNT ends the run. The stored offset goes back
                    // to 0 and the if-modified-since time moves to the response's lastModified, so
                    // the next run asks only for later changes. For example, pages of 100, 100 and
                    // 37 store offsets 100, 200 and then 0.
                    if (responseDto.report.Count < PER_CALL_COUNT)
                    {
                        hasMoreData = false;
                        offset = 0;
                        _reportSyncStatusInfoDbController.UpdateModifiedReportOffset(0, _reportServiceClient.CurrentUserOrganizationId);
                        _reportSyncStatusInfoDbController.SetIfModifiedSinceInReportSyncStatusInformation(_reportServiceClient?.CurrentUserOrganizationId, responseDto.lastModified.Value.ConvertFromUnixTime());
                    }
                    else
                    {
                        // A full page means more may follow. Storing the advanced offset is what
                        // makes the next GetModifiedReportsFromService call fetch the next page.
                        hasMoreData = true;
                        offset += PER_CALL_COUNT;
                        _reportSyncStatusInfoDbController.UpdateModifiedReportOffset(offset, _reportServiceClient.CurrentUserOrganizationId);
                    }
                }
                else
                {
                    ZenmeRexLogger.Logger.LogDebug("Report responsedto is null");
                    hasMoreData = false;
                }

            } while (hasMoreData && !token.IsCancellationRequested);
            return true;
        }

        private void UpdateReportSyncStatusInformation(IReportSyncStatusInformation reportSyncStatusInformation)
        {
            // Advances by one page but never past the total. With TotalDataCount 250 the count
            // goes 0, 100, 200, then 250, since 200 + 100 exceeds 250. With a total of 0 it is set
            // to 0.
            if ((reportSyncStatusInformation.DownloadedDataCount + PER_CALL_COUNT) > reportSyncStatusInformation.TotalDataCount)
            {
                reportSyncStatusInformation.DownloadedDataCount = reportSyncStatusInformation.TotalDataCount;
            }
            else
            {
                reportSyncStatusInformation.DownloadedDataCount += PER_CALL_COUNT;
            }
            UpdateToDatabase(reportSyncStatusInformation);
        }

        private void UpdateToDatabase(IReportSyncStatusInformation reportSyncStatusInformation)
        {
            // An Id of 0 or less marks a record not yet stored, such as the -1 placeholder from
            // GetReportSyncStatusInformation. Such a record is added with the client's current
            // organization instead of being updated.
            if (reportSyncStatusInformation.Id <= 0)
            {
                reportSyncStatusInformation.OrganizationId = _reportServiceClient.CurrentUserOrganizationId;
                _reportSyncStatusInfoDbController.AddReportSyncStatusInformation(reportSyncStatusInformation);
            }
            else
                _reportSyncStatusInfoDbController.UpdateReportSyncStatusInformation(reportSyncStatusInformation);
        }

        private IReportSyncStatusInformation GetReportSyncStatusInformation(string orgId, TaskType taskType, DataStatusType dataStatusType)
        {
            IReportSyncStatusInformation reportSyncStatusInformation = _reportSyncStatusInfoDbController.GetReportSyncStatusInformation(orgId, taskType, dataStatusType);
            if (reportSyncStatusInformation == null)
            {
                // With no stored record, a new one with Id -1 is used, and UpdateToDatabase later
                // inserts it rather than updating it.
                reportSyncStatusInformation = new ReportSyncStatusInformation(-1, orgId, taskType, dataStatusType);
            }
            return reportSyncStatusInformation;
        }

        private bool IsNewReportsAvailableToDownload(string orgId)
        {
            IReportSyncStatusInformation reportSyncStatusInformation = GetReportSyncStatusInformation(orgId, TaskType.Download, DataStatusType.New);

            // The check makes a real page request at the stored offset and counts any returned
            // report as available, whatever its type.
            NewReportListAPIResponse responseDto = _reportDataService.GetNewReportsFromService(orgId, reportSyncStatusInformation.DownloadedDataCount, PER_CALL_COUNT);
            if (responseDto == null || responseDto.report == null || (!responseDto.report.Any()))
            {
                return false;
            }
            return true;
        }

        private bool IsModifiedReportsAvailableToDownload(string orgId)
        {
            // Like the new-report check, this issues a full page request, using the offset and
            // time stored in the database.
            NewReportListAPIResponse responseDto = _reportDataService.GetModifiedReportsFromService(orgId, PER_CALL_COUNT);
            if (responseDto == null || responseDto.report == null || (!responseDto.report.Any()))
            {
                return false;
            }
            return true;
        }

        private bool IsModifiedReportsAvailableToUpload(string orgId)
        {
            return _reportDBController.IsModifiedReportsAvailableToUpload(orgId);
        }

        private void ProcessModifiedReportsUploadTask(CancellationToken token, string orgId)
        {
            // Uses the static AsyncUtils rather than the singleton. The lambda has no catch
            // because ProcessModifiedReportsUpload logs and returns false itself.
            _modifiedReportsUploadTask = AsyncUtils.ExecuteAsync(() =>
                                                                                {
                                                                                    return ProcessModifiedReportsUpload(token, orgId);
                                                                                });
        }

        private bool ProcessModifiedReportsUpload(CancellationToken token, string orgId)
        {
            try
            {
                ICloudDataUploadHandler<object, INonDevExpressReportData> uploadHandler = _reportSyncHandlerFactory.GetReportUploadHandler(token);
                var result = _reportDBController.FetchNonDevExpressReportsOnDataStatus(LocalDataStatus.Modified, orgId);
                // The return value of ProcessUploadAsync is not read here, so true only means the
                // call returned without throwing.
                uploadHandler.ProcessUploadAsync(null, result);
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Process Modified Reports Upload", ex);
                return false;
            }
        }

        public ReportFacade(IReportServiceClient serviceClient, 
                            IReportDBController reportDBController, 
                            IReportSyncronizationHandlerFactory syncFactory,
                            IReportDataService dataservice) 
            : base(serviceClient, reportDBController, syncFactory, dataservice)
        {
            _asyncUtilsSingleton = AsyncUtilsSingleton.Instance;
            // The enum mapping service is resolved from the Catel service locator rather than
            // injected. It supplies the report type id used to filter downloads.
            _enumMappingService = (IEnumMappingService)this.GetServiceLocator().ResolveType(typeof(IEnumMappingService));
        }

        protected override bool IsReportsAvailableToDownload(string orgId)
        {
            // The modified check runs only when no new reports are found, and each check costs one
            // service request.
            if (IsNewReportsAvailableToDownload(orgId) || IsModifiedReportsAvailableToDownload(orgId))
            {
                return true;
            }
            return false;
        }

        protected override bool IsReportsAvailableToUpload(string orgId)
        {
            if (IsModifiedReportsAvailableToUpload(orgId))
            {
                return true;
            }
            return false;
        }

        public override Task<bool> Download(CancellationToken token, string userId, string orgId)
        {
            return _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                // Both tasks start before the loop, so the fields it reads are already set when it
                // first checks IsCompleted.
                ProcessNewReportsDownloadTask(token, userId, orgId);
                ProcessModifiedReportsDownloadTask(token, userId, orgId);               
                
                // Cancellation is checked only at the top of each pass and in the restart
                // conditions, so it is noticed after the current sleep ends.
                while (!token.IsCancellationRequested)
                {
                    // When both tasks are done at the same check, the loop ends before any
                    // restart, so a task is only restarted while the other one is still running.
                    if (_newReportsDownloadTask.IsCompleted && _modifiedReportsDownloadTask.IsCompleted)
                        break;
                    if (_newReportsDownloadTask.IsCompleted && (!token.IsCancellationRequested) && IsNewReportsAvailableToDownload(orgId))
                    {
                        ProcessNewReportsDownloadTask(token, userId, orgId);
                    }
                    if (_modifiedReportsDownloadTask.IsCompleted && (!token.IsCancellationRequested) && IsModifiedReportsAvailableToDownload(orgId))
                    {
                        ProcessModifiedReportsDownloadTask(token, userId, orgId);
                    }

                    ThreadSleeper.Sleep(3 * 60 * 1000); // 3 min
                }

                // After cancellation or completion, waits for the latest tasks to finish before
                // returning true. Their result values are not checked.
                _newReportsDownloadTask?.Wait();
                _modifiedReportsDownloadTask?.Wait();

                return true;
            });
        }

        public override Task<bool> Upload(CancellationToken token, string orgId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                ProcessModifiedReportsUploadTask(token, orgId);

                // The loop leaves as soon as the upload task has completed. Otherwise it sleeps
                // five minutes and checks again.
                while (!token.IsCancellationRequested)
                {
                    if (_modifiedReportsUploadTask.IsCompleted)
                        break;
                    if (_modifiedReportsUploadTask.IsCompleted && (!token.IsCancellationRequested) && IsModifiedReportsAvailableToUpload(orgId))
                    {
                        ProcessModifiedReportsUploadTask(token, orgId);
                    }
                    ThreadSleeper.Sleep(5 * 60 * 1000); // 5 min
                }

                // Blocks until the latest upload task finishes, even after cancellation. The
                // returned true does not reflect that task's result.
                _modifiedReportsUploadTask.Wait();
                return true;
            });
        }
    }
}
