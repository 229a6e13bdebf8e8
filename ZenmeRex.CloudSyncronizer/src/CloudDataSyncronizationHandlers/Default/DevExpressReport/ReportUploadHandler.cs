/*
 * Pushes locally changed report records to the cloud report service. ProcessUploadAsync passes
 * each record to SaveDataAsync, which treats Clean records as already synced and sends the others
 * to ProcessNonDevExpressReportData. That method acts only on records flagged both Modified and
 * Deleted. It asks the service to delete the report and, when the service answers OK, marks the
 * local row Clean. The returned wrapper holds successful responses only.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.CloudSyncronizer.DevExpressReport.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.DevExpressReport
{
    /// <summary>
    /// This class uploads the report data to cloud
    /// </summary>
    internal class ReportUploadHandler : BaseReportUploadHandler<object, INonDevExpressReportData>
    {
        #region Feilds
        private readonly ReportDBController _reportDbController;
        #endregion
        #region Protected Methods
        protected ISyncronizeHandlerResponse<INonDevExpressReportData> ProcessNonDevExpressReportData(ISyncronizeHandlerResponse<INonDevExpressReportData> obj, INonDevExpressReportData data)
        {
            // Without a login no call is made and the record fails, staying non-clean for a later
            // run.
            if (!_reportServiceClient.IsLoggedIn)
            {
                return obj.SetSucess(false);
            }
            ResponseDto uploadResponse = null;
            // Any other non-clean combination, such as Modified but not Deleted, makes no call;
            // the response stays null and the method reports failure.
            if (data.DataStatus == LocalDataStatus.Modified && data.ObjectStatus == ObjectStatus.Deleted)
            {
                uploadResponse = _reportServiceClient.DeleteReportInService(data.Id);
            }

            // The && stops early, so the local status becomes Clean only after the service
            // confirms with HTTP 200; a failed call leaves the record pending.
            if (IsReponseOk(uploadResponse) && _reportDbController.UpdateNonDevExpressReportDataStatus(LocalDataStatus.Clean, data.Id))
            {
                return obj.SetSucess(true);
            }
            return obj.SetSucess(false);
        }

        #endregion
        #region Constructor
        public ReportUploadHandler(CancellationToken cancellationToken, IReportServiceClient reportServiceClient, CloudSyncDatabaseControllor dbcontroller, IAmazonS3Plugin amazonS3Plugin)
            : base(cancellationToken, reportServiceClient, dbcontroller, amazonS3Plugin)
        {
            // Must be a ReportDBController; any other controller type leaves this field null.
            _reportDbController = dbcontroller as ReportDBController;
        }
        #endregion
        #region Public Methods
        public override ISyncronizeHandlerResponseWrapper<INonDevExpressReportData> ProcessUploadAsync(object parentObject, IList<INonDevExpressReportData> data, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<INonDevExpressReportData> handlerWrapper = new SyncronizeHandlerResponseWrapper<INonDevExpressReportData>();
            foreach (var item in data)
            {
                ISyncronizeHandlerResponse<INonDevExpressReportData> syncHandlerResponse = SaveDataAsync(parentObject, item);
                // Failed responses are dropped: 3 records with one failure give a wrapper holding
                // 2 responses, and no error flag is set here.
                if (syncHandlerResponse.IsSuccess)
                {
                    handlerWrapper.AddHandlerResponse(syncHandlerResponse);
                }
            }
            return handlerWrapper;
        }
        public override ISyncronizeHandlerResponse<INonDevExpressReportData> SaveDataAsync(object parentObject, INonDevExpressReportData data)
        {
            ISyncronizeHandlerResponse<INonDevExpressReportData> obj = new SyncronizeHandlerResponse<INonDevExpressReportData>(data);
            // Checked before the try block, so the cancellation exception leaves
            // ProcessUploadAsync and the rest of the list is skipped.
            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailure("Upload Report Cancellation Requested", data.Id);
                obj.SetSucess(false);
                _cancellationToken.ThrowIfCancellationRequested();
            }

            try
            {
                // Clean records need no upload and succeed without calling the service.
                if (data.DataStatus == LocalDataStatus.Clean)
                {
                    return obj.SetSucess(true);
                }
                return ProcessNonDevExpressReportData(obj, data);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Report Upload ProcessSaveData", ex);
                return obj.SetSucess(false);
            }
        }
        #endregion

    }
}
