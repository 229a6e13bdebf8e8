/*
 * Downloads report records of the non-DevExpress kind from the cloud into the local database and
 * fetches each report's PDF from S3 into a per-user folder. ProcessDownload asks the report
 * controller whether each id exists to choose insert or update. ProcessSaveData converts the DTO
 * and calls ProcessNonDevExpressReport to save it, after which the PDF is downloaded. Updates are
 * written only when the local copy has no pending changes. Cancellation escapes as an exception
 * that stops the loop.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.DevExpressReport
{
    internal class ReportDownloadHandler : BaseCloudDataDownloadHandler<object, ReportDTO, INonDevExpressReportData>
    {
        #region Feilds
        /// <summary>
        /// Kept with its concrete type for the report-specific existence, status and save calls;
        /// the same instance also goes to the base class.
        /// </summary>
        private readonly ReportDBController reportDbController;
        #endregion
        #region Private Methods
        /// <summary>
        /// The record is marked DOWNLOADED before saving, so a stored copy never looks like a
        /// pending local change. Null is returned when the save fails or is skipped; a failed file
        /// download does not undo the save, so the data is still returned then.
        /// </summary>
        private object ProcessNonDevExpressReport(INonDevExpressReportData reportData, SaveCommandType cmdType)
        {
            if (reportData == null)
            {
                LogFailureWarning("ProcessNonDevExpressReport ", "*Report Data Is Null*");
                return null;
            }
            reportData.DataStatus = LocalDataStatus.Clean;
            bool isSuccess = false;
            // Records that arrive without an id get a new GUID so they can still be stored.
            if (string.IsNullOrEmpty(reportData.Id))
            {
                reportData.Id = Guid.NewGuid().ToString();
            }
            // A known id that does not need an update leaves isSuccess false, so the caller sees
            // failure.
            if (SaveCommandType.Insert == cmdType)
            {
                isSuccess = reportDbController.CreateNonDevExpressReport(reportData);
            }
            else if (SaveCommandType.Update == cmdType && CheckIfUpdateRequired(reportData))
            {
                isSuccess = reportDbController.UpdateNonDevExpressReport(reportData);
            }
            if (isSuccess)
            {
                if (DownloadReportFileFromAmazon(reportData))
                {
                    ZenmeRexLogger.Logger.LogDebug("Synced Report successfully downloaded:" + reportData.PdfDataFile);
                }
                return reportData;
            }
            return null;
        }

        private bool DownloadReportFileFromAmazon(INonDevExpressReportData reportData)
        {
            // Nothing is downloaded when the report has no file path or is marked deleted; the
            // method then returns false.
            if (!string.IsNullOrWhiteSpace(reportData.PdfDataFile) && reportData.ObjectStatus != ObjectStatus.Deleted)
            {
                try
                {
                    string localAmazonPdfFilePath = ConstructReportFleLocalPath(reportData.PdfDataFile);
                    Tuple<bool, bool> status = _amazonS3Plugin.DownloadFile(reportData.PdfDataFile, localAmazonPdfFilePath);
                    // Only the second flag of the plugin's result decides success; a null result
                    // or a false second flag counts as failure.
                    if (status != null && status.Item2)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("DownloadReportFileFromAmazon", ex);
                    return false;
                }
            }
            return false;
        }
        private string ConstructReportFleLocalPath(string s3FilePath)
        {
            // The target folder comes from the current user's email and is created if it is
            // missing, so the S3 download always has an existing directory.
            string localReportDirectoryBasePath = FileUtils.GetReportLocation(_zenmeRexClient.CurrentUserEmail);
            if (!Directory.Exists(localReportDirectoryBasePath))
            {
                Directory.CreateDirectory(localReportDirectoryBasePath);
            }
            return FileUtils.GetLocalFilePath(localReportDirectoryBasePath, s3FilePath);
        }

        private bool CheckIfUpdateRequired(INonDevExpressReportData reportData)
        {
            try
            {
                // True only for a Clean local record, so cloud data never replaces unsynchronised
                // local edits; a record marked Modified locally is left untouched.
                if (reportDbController.GetDataStatusForNonDevExpressReport(reportData.Id) == LocalDataStatus.Clean)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CheckIfUpdateRequired", ex);
                // A failed status lookup allows the update to go ahead.
                return true;
            }
        }
        #endregion
        #region Constructor
        public ReportDownloadHandler(CancellationToken cancellationToken, IReportServiceClient reportServiceClient, ReportDBController reportDbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin)
            : base(cancellationToken, reportServiceClient, reportDbcontroller, dataconverter, amazonS3Plugin)
        {
            reportDbController = reportDbcontroller;
        }
        #endregion
        #region Public Methods
        public override ISyncronizeHandlerResponseWrapper<INonDevExpressReportData> ProcessDownload(object parentObject, IList<ReportDTO> dto, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<INonDevExpressReportData> handlerWrapper = new SyncronizeHandlerResponseWrapper<INonDevExpressReportData>();
            if (dto == null)
            {
                LogFailureWarning("ProcessDownload ReportDTO is Null", string.Empty);
                return handlerWrapper.SetHasError(true);
            }
            // Counts every DTO sent, including ones that later fail.
            handlerWrapper.DataCountCloud = dto.Count;
            SaveCommandType cmdtype;
            foreach (var reportDto in dto)
            {
                if (reportDbController.IsNonDevExpressReportAvailable(reportDto.reportId))
                {
                    cmdtype = SaveCommandType.Update;
                }
                else
                {
                    cmdtype = SaveCommandType.Insert;
                }
                ISyncronizeHandlerResponse<INonDevExpressReportData> response = ProcessSaveData(cmdtype, parentObject, reportDto);
                handlerWrapper.AddHandlerResponse(response);
            }
            return handlerWrapper;
        }
        public override ISyncronizeHandlerResponse<INonDevExpressReportData> ProcessSaveData(SaveCommandType cmdType, object parentObject, ReportDTO dto)
        {
            if (dto == null)
            {
                LogFailureWarning("Report ProcessSaveData ReportDTO is NULL", string.Empty);
                // A null DTO returns null instead of a response object.
                return null;
            }
            INonDevExpressReportData data = _dataconverter.ConvertFromReportDto(dto);
            ISyncronizeHandlerResponse<INonDevExpressReportData> cloudHandlerResponse = new SyncronizeHandlerResponse<INonDevExpressReportData>(data);
            // The throw sits before the try block, so it is not caught here; it leaves
            // ProcessDownload and the remaining reports are not processed.
            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailureWarning("Cancellation Requested", dto.reportId);
                cloudHandlerResponse.SetSucess(false);
                _cancellationToken.ThrowIfCancellationRequested();
            }
            try
            {
                // Null covers a null conversion, a failed save and a skipped update alike.
                if (ProcessNonDevExpressReport(data, cmdType) != null)
                {
                    return cloudHandlerResponse.SetSucess(true);
                }
                return cloudHandlerResponse.SetSucess(false);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Non DevExpress Report Download Handler ProcessSaveData", ex);
                return cloudHandlerResponse.SetSucess(false);
            }
        }
        #endregion
    }
}
