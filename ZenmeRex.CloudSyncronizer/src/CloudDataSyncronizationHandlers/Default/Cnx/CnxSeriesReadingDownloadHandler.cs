/*
 * Downloads series readings for a measurement from the cloud and stores each one locally as a new
 * record. ProcessDownload skips null entries and sends every other DTO through ProcessSaveData
 * with an insert command. No existence check is made, so readings are always inserted.
 * ProcessSaveData converts the DTO with the data converter and calls
 * ProcessCnxSeriesReadingDetails, which fills in a missing id and saves through the series-reading
 * controller under the parent's string form.
 */
using Catel.IoC;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.BaseEntities.Default;
using ZenmeRex.CloudSyncronizer.Cnx.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using ZenmeRex.Services.S3Plugin;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Default.Cnx
{
    /// <summary>
    /// This class download the cnx series readings from cloud
    /// </summary>
    internal class CnxSeriesReadingDownloadHandler : BaseCloudDataDownloadHandler<object, MeasurementDetailDto, ISeriesReadingComplexData>
    {
        #region Feilds

        private readonly CnxSeriesReadingDBController dbController;
        #endregion
        #region Constructor
        public CnxSeriesReadingDownloadHandler(CancellationToken cancellationToken, ICnxZenmeRexServiceClient zenmeRexClient, CloudSyncronizer.DBController.CloudSyncDatabaseControllor dbcontroller, IDataConverter dataconverter, IAmazonS3Plugin amazonS3Plugin)
           : base(cancellationToken, zenmeRexClient, dbcontroller, dataconverter, amazonS3Plugin)
        {
            // The constructor takes the general database controller; anything that is not a
            // CnxSeriesReadingDBController leaves this field null.
            dbController = dbcontroller as CnxSeriesReadingDBController;
        }
        #endregion

        #region Public Methods
        public override ISyncronizeHandlerResponseWrapper<ISeriesReadingComplexData> ProcessDownload(object parentObject, IList<MeasurementDetailDto> dto, bool cascadeToChildren)
        {
            ISyncronizeHandlerResponseWrapper<ISeriesReadingComplexData> handlerWrapper = new SyncronizeHandlerResponseWrapper<ISeriesReadingComplexData>();
            if (dto == null)
            {
                return handlerWrapper.SetHasError(true);
            }
            // Null entries are counted too: for 5 DTOs with one null, DataCountCloud is 5 while
            // only 4 responses are added.
            handlerWrapper.DataCountCloud = dto.Count;
            foreach (var measurementDetailDto in dto)
            {
                if (measurementDetailDto != null)
                {
                    ISyncronizeHandlerResponse<ISeriesReadingComplexData> response = ProcessSaveData(SaveCommandType.Insert, parentObject, measurementDetailDto);
                    handlerWrapper.AddHandlerResponse(response);
                }
            }
            return handlerWrapper;
        }

        public override ISyncronizeHandlerResponse<ISeriesReadingComplexData> ProcessSaveData(SaveCommandType cmdType, object parentObject, MeasurementDetailDto dto)
        {
            ISeriesReadingComplexData data = _dataconverter.PrepareCnxSeriesReadings(dto);
            ISyncronizeHandlerResponse<ISeriesReadingComplexData> cloudHandlerResponse = new SyncronizeHandlerResponse<ISeriesReadingComplexData>(data);
            // The throw happens outside the try block, so cancellation ends the whole download
            // loop instead of producing a failed response.
            if (_cancellationToken.IsCancellationRequested)
            {
                LogFailureWarning("Cancellation Requested", data.MeasurementDetailId);
                cloudHandlerResponse.SetSucess(false);
                _cancellationToken.ThrowIfCancellationRequested();
            }
            try
            {
                if (data != null)
                {
                    // The parent object's string form is passed as the measurement-detail id the
                    // readings are stored under.
                    bool status = ProcessCnxSeriesReadingDetails(data, parentObject.ToString());
                    if (status)
                    {
                        return cloudHandlerResponse.SetSucess(true);
                    }
                }
                // Reached when the conversion gave null or the database insert returned false.
                return cloudHandlerResponse.SetSucess(false);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("ProcessSaveData", ex);
                return cloudHandlerResponse.SetSucess(false);
            }
        }

        private bool ProcessCnxSeriesReadingDetails(ISeriesReadingComplexData data, string cnxMeasurementDetailId)
        {
            // A reading without an id gets a new GUID before the insert.
            if (string.IsNullOrEmpty(data.MeasurementDetailId))
            {
                data.MeasurementDetailId = Guid.NewGuid().ToString();
            }
            return dbController.CreateCnxLiveDataMeasurementDetail(data, cnxMeasurementDetailId);
        }
        #endregion
    }
}
