/*
 * Downloads cloud measurement header records and writes each as a mapped asset detail into the
 * local database, but only when the local measurement detail has no asset id yet. ProcessDownload
 * counts the incoming list, skips null entries and sends each one through ProcessSaveData.
 * ProcessSaveData converts the record, checks for cancellation, and then asks
 * ProcessMeasurementGroup whether an update is needed and whether it succeeded. Each outcome is
 * added to a response wrapper. Conversion and database exceptions are logged and reported as
 * failed responses, so one bad record does not stop the loop.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.Logger;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.ExistingMeasurementSync
{
    class MappedAssetDetailDownloadHandler : BaseCloudDataDownloadHandler<object, AssetMeasurementHeaderDTO, IMappedAssetDetail>
    {
        /// <summary>
        /// A null or empty asset id from the database means no asset is linked to the measurement
        /// yet, so an update is needed. Any non-empty id leaves the local row untouched.
        /// </summary>
        private bool CheckAssetUpdateRequired(string headerId)
        {
            if( string.IsNullOrEmpty(_dbcontroller.GetAssetIdFromMeasurementDetail(headerId)) )
            {
               return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true both when the update succeeds and when no update was needed. It returns
        /// false only when an update was required and the database call reported failure.
        /// </summary>
        private bool ProcessMeasurementGroup(IMappedAssetDetail mappedAssetDetail)
        {
            if (CheckAssetUpdateRequired(mappedAssetDetail.MeasurementHedaerId))
            {
                if(_dbcontroller.UpdateMappedAssetDetails(mappedAssetDetail))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        public MappedAssetDetailDownloadHandler(CancellationToken cancellationToken, IBaseZenmeRexServiceClient zenmeRexClient,
            CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin)
         : base(cancellationToken, zenmeRexClient, dbcontroller, dataconverter, amazonS3Plugin)
        {

        }

        public override ISyncronizeHandlerResponseWrapper<IMappedAssetDetail> ProcessDownload(object parentObject, IList<AssetMeasurementHeaderDTO> dto, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<IMappedAssetDetail> processWrapper = new SyncronizeHandlerResponseWrapper<IMappedAssetDetail>();
            // This counts null entries too, so it can exceed the number of responses added below.
            processWrapper.DataCountCloud = dto.Count;
            foreach (AssetMeasurementHeaderDTO cloudData in dto)
            {
                if (cloudData == null)
                    continue;
                // Every record is saved with the Update command, because this sync only fills in
                // details for measurements that already exist.
                ISyncronizeHandlerResponse<IMappedAssetDetail> processResult = ProcessSaveData(SaveCommandType.Update, parentObject, cloudData);
                processWrapper.AddHandlerResponse(processResult);
            }
            return processWrapper;
        }

        public override ISyncronizeHandlerResponse<IMappedAssetDetail> ProcessSaveData(SaveCommandType cmdType, object parentObject, AssetMeasurementHeaderDTO dto)
        {
            IMappedAssetDetail entity;
            try
            {
                entity = _dataconverter.ConvertFromDto(dto);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("MappedAssetDetailDownloadHandler ProcessSaveData ", ex);
                // On a conversion failure, the response carries the default (null) entity, so
                // callers cannot tell which record failed from the entity alone.
                return new SyncronizeHandlerResponse<IMappedAssetDetail>(default(IMappedAssetDetail)).SetSucess(false);
            }
            var processResult = new SyncronizeHandlerResponse<IMappedAssetDetail>(entity);
            // Cancellation is checked per record after conversion, and the loop in ProcessDownload
            // does not check it. A cancelled run therefore still returns one failed response for
            // each remaining record.
            if (_cancellationToken.IsCancellationRequested)
                return processResult.SetSucess(false);
            try
            {
                // A converter that returns null without throwing is reported as a failure, not as
                // a skip.
                if (entity == null)
                    return processResult.SetSucess(false);

                if (ProcessMeasurementGroup(entity))
                {
                    return processResult.SetSucess(true);
                }

                return processResult.SetSucess(false);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("MappedAssetDetailDownloadHandler ProcessSaveData ", ex);
                return processResult.SetSucess(false);
            }
        }
    }
}
