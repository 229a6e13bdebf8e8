using Catel.IoC;
using ZenmeRex.CloudSyncronizer.Base.Interface;
using ZenmeRex.CloudSyncronizer.BaseEntities;
using ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers;
using ZenmeRex.CloudSyncronizer.DBController;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.MeasurementSyncronizeService.Base.Default
{
    /// <summary>
    /// This class is common class for the CnxCloudFacade and ThermalCloudFacade
    /// this is parent class for both thermal and Cnx series
    /// </summary>
    public class BaseCloudSyncronizerFacade : Interface.IBaseCloudSyncronizerFacade
    {
        #region Declaration
        protected readonly CloudSyncDatabaseControllor _cloudSyncDatabaseControllor;
        private Task _upLoadTask;
        private Task _downLoadTask;
        protected readonly IAnalyticsSync _analyticSyncService;
        #endregion

        #region Private methods
        /// <summary>
        /// Returns null when the data access layer can't be resolved; the exception is only logged.
        /// </summary>
        private CloudSyncDatabaseControllor GetDatabaseControllor()
        {
            try
            {
                return new CloudSyncDatabaseControllor(this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>().GetDataAccessLayer<IDataAccessLayer>());
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in GetDatabaseControllor", ex);
                return null;
            }

        }
        /// <summary>
        /// Intention is to enhance the optimization for upload
        /// </summary>
        /// <returns>
        /// This function is used to find out Is there any measurements to upload
        /// </returns>
        protected virtual bool IsMeasurementsAvailableToUpload(string userId)
        {
            return false;
        }


        /// <summary>
        /// Intention is to enhance the optimization for download
        /// </summary>
        /// <returns>
        ///  This function is used to find out Is there any measurements to download
        /// </returns>
        protected virtual bool IsMeasurementsAvailableToDownload(string userId)
        {
            return false;
        }

        #endregion


        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseCloudSyncronizerFacade"/> class.
        /// </summary>
        /// <param name="baseZenmeRexServiceClient">The service client.</param>
        /// <param name="syncronizationHandlerFactory">The syncronization handler factory.</param>
        public BaseCloudSyncronizerFacade(IBaseZenmeRexServiceClient baseZenmeRexServiceClient,
            IBaseSyncronizationHandlerFactory syncronizationHandlerFactory = null)
        {
            _analyticSyncService = this.GetServiceLocator().ResolveType<IAnalyticsSync>();
            _cloudSyncDatabaseControllor = GetDatabaseControllor();
            this.ThreadSleeper = new ThreadSleeper();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Gets the thread sleeper.
        /// </summary>
        /// <value>
        /// The thread sleeper.
        /// </value>
        public IThreadSleeper ThreadSleeper { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is measurements available to sync.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is measurements available to sync; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMeasurementsAvailableToSync(string userId)
        {
            if (
                     IsMeasurementsAvailableToUpload(userId) ||
                     IsMeasurementsAvailableToDownload(userId)
               )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// upload and download the thermal images and attachments all the measurements.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public virtual Task<bool> Upload(CancellationToken token, string userId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// upload and download the thermal images and attachments all the measurements.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public virtual Task<bool> Download(CancellationToken token, string userId)
        {
            return AsyncUtils.ExecuteAsync(() =>
            {
                return true;
            });
        }

        /// <summary>
        /// synchronize_s the data.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        public virtual void SyncronizeData(string userId,CancellationToken cancellationToken)
        {
            // Starts one upload and one download, then once a minute restarts whichever has
            // finished while more work is reported, until both finish with nothing pending or
            // cancellation is requested.
            try
            {
                _upLoadTask = Upload(cancellationToken, userId);
                _downLoadTask = Download(cancellationToken, userId);

                while (!cancellationToken.IsCancellationRequested)
                {
                    if (_upLoadTask.IsCompleted && _downLoadTask.IsCompleted)
                    {
                        break;
                    }
                    if (_upLoadTask.IsCompleted && !cancellationToken.IsCancellationRequested && IsMeasurementsAvailableToUpload(userId))
                    {
                        _upLoadTask = Upload(cancellationToken, userId);
                    }

                    if (_downLoadTask.IsCompleted && !cancellationToken.IsCancellationRequested && IsMeasurementsAvailableToDownload(userId))
                    {
                        _downLoadTask = Download(cancellationToken, userId);
                    }

                    ThreadSleeper.Sleep(60000);
                }

                try
                {
                    // Pending analytics are sent after the sync loop ends, whether it ended by
                    // completion or cancellation.
                    _analyticSyncService?.SyncPending().Wait();
                }
                catch(Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SyncronizeData:_analyticSyncService", ex);
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("SynchronizeData:", ex);
            }
            finally
            {
                // Both tasks are awaited even after an exception, so the method never returns
                // while they still run.
                try
                {
                    _upLoadTask?.Wait();
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SynchronizeData:_upLoadTask", ex);
                }
                try
                {
                    _downLoadTask?.Wait();
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("SynchronizeData:_downLoadTask", ex);
                }
            }
        }
    }
}
