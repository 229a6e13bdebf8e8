/*
 * Base for download handlers that holds the cancellation token, sync database controller and data
 * converter for subclasses to use. Here ProcessDownloadMeasurements does nothing, and Dispose only
 * calls the OnDispose hook, which subclasses override to release their own resources.
 */
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Interface;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers.Handlers.Base.Default
{
    public class BaseDownloadHandler : IBaseDownloadHandler
    {

        #region Protected members

        /// <summary>
        /// Unlike the other two fields this one is not readonly, so subclasses may assign it after
        /// construction.
        /// </summary>
        protected CancellationToken _cancellationToken;
        protected readonly IDataConverter _dataconverter;
        protected readonly ICloudSyncDatabaseControllor _cloudSyncDatabaseControllor;
        #endregion Protected members

        #region Private methods

        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Each call returns a fresh random GUID in its default 36-character hyphenated form,
        /// suitable as a new record id.
        /// </summary>
        protected string GetNewId()
        {
            return Guid.NewGuid().ToString();
        }

        #endregion Private methods

        #region Construct
        public BaseDownloadHandler(CancellationToken cancellationToken,
            ICloudSyncDatabaseControllor cloudSyncDatabaseControllor,
            IDataConverter dataconverter)
        {
            _cancellationToken = cancellationToken;
            _cloudSyncDatabaseControllor = cloudSyncDatabaseControllor;
            _dataconverter = dataconverter;
        }
        #endregion Construct

        /// <summary>
        /// The process download measurements.
        /// </summary>
        /// <param name="measurementDtos">
        /// The measurement dtos to be processed.
        /// </param>
        public virtual void ProcessDownloadMeasurements(IList<MeasurementDto> measurementDtos)
        {
        }


        #region Public methods

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Dispose does no cleanup of its own; all of it is delegated to the overridable hook.
            OnDispose();
        }

        #endregion Public methods
    }
}
