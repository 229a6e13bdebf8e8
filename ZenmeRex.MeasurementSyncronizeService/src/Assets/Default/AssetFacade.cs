/*
 * Runs the asset synchronisation work as long-lived background loops. SyncronizeData starts an
 * upload loop, three hierarchy download loops (Cnx, Thermal and Acoustic) and a loop that blocks
 * on a named, machine-wide semaphore and starts the on-demand threads each time it is signalled.
 * That semaphore loop also launches a background download loop, which runs only if the service's
 * feature toggle allows it. The worker loops poll once a minute: when the current user changes
 * they cancel and re-arm their worker, and they start new work only when none is in progress.
 * Dispose cancels each loop through its own token source, waits for the task, then drops every
 * reference.
 */
using ZenmeRex.CloudSyncronizer.Assets;
using ZenmeRex.Logger;
using ZenmeRex.Services.WebApiClients;
using ZenmeRex.Services.WebApiClients.Default;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.MeasurementSyncronizeService.Assets.Default
{
    public class AssetFacade : AssetSyncOperationBaseFacade
    {
        private Task _assetsDownloadTask;
        private Task _backgroundAssetDownloadTask;
        private Task _assetsUploadTask;
        private Task _assetsRelatedToThermalDownloadTask;
        private Task _assetsRelatedToAcousticDownloadTask;
        private Task _assetsRelatedToCnxDownloadTask;
        /// <summary>
        /// One token source per loop; the loops read these flags directly, so a source must stay
        /// alive until its task has been waited on.
        /// </summary>
        private CancellationTokenSource _assetsDownloadTaskcancellation = new CancellationTokenSource();
        private CancellationTokenSource _assetsUploadTaskcancellation = new CancellationTokenSource();
        private CancellationTokenSource _backgroundAssetDownloadTaskCancellation = new CancellationTokenSource();
        private CancellationTokenSource _thermalMeasurementsAssetsDownloadTaskCancellation = new CancellationTokenSource();
        private CancellationTokenSource _acousticMeasurementsAssetsDownloadTaskCancellation = new CancellationTokenSource();
        private CancellationTokenSource _cnxMeasurementsAssetsDownloadTaskCancellation = new CancellationTokenSource();
        private CancellationTokenSource _assetTagDownloadTaskCancellation = new CancellationTokenSource();

        /// <summary>
        /// Handle to the named semaphore, set only once the list loop opens it; Dispose releases it
        /// once to wake that loop from WaitOne.
        /// </summary>
        private Semaphore _semaphore;
        private AssetListUpload _assetUpload;
        private MeasurementsAssetsDownload _thermalMeasurementsAssetsDownload;
        private MeasurementsAssetsDownload _acousticMeasurementsAssetsDownload;
        private MeasurementsAssetsDownload _cnxMeasurementsAssetsDownload;
        private AssetOnDemandFacade _assetOnDemandRequestFacade;
        private ZenmeRexServiceClient _zenmeRexServiceClient;

        public AssetFacade(IAssetZenmeRexServiceClient client, IAssetDBController controller, IAssetSyncronizationHandlerFactory assetSyncronizationHandlerFactory, IAssetDataService assetDataService) : base(client, controller, assetSyncronizationHandlerFactory, assetDataService)
        {
            // Only the background download loop sleeps through ThreadSleeper; the other loops call
            // Thread.Sleep directly.
            ThreadSleeper = new ThreadSleeper();
            // Client used by IsFeatureAvailable to read the feature toggles.
            _zenmeRexServiceClient = new ZenmeRexServiceClient(new WebApiClient());
        }
        /// <summary>
        /// Both constructors set ThreadSleeper and the feature-toggle client used by the
        /// background download task.
        /// </summary>
        public AssetFacade()
        {
            ThreadSleeper = new ThreadSleeper();
            var ssWebApiClient = new WebApiClient();
            _zenmeRexServiceClient = new ZenmeRexServiceClient(ssWebApiClient);
        }
        /// <summary>
        /// Replacing this changes only the background loop's pause between passes.
        /// </summary>
        public IThreadSleeper ThreadSleeper { get; set; }

                /// <summary>
        /// Disposing all the object forcefully specifically
        /// used for termination of service
        /// </summary>
        public override void Dispose()
        {
            // Workers are asked to stop their in-flight work first, so the loop tasks waited on
            // below can finish sooner.
            CancelTask();
            _backgroundAssetDownloadTaskCancellation?.Cancel();
            ZenmeRexLogger.Logger.LogDebug("BackgroundAssetDownloadTask cancel waiting.");
            // Wait blocks until the loop sees its cancelled token at the top of its next pass.
            _backgroundAssetDownloadTask?.Wait();
            _assetsDownloadTaskcancellation?.Cancel();
            // Release must follow the Cancel above: the woken list loop checks its token first and
            // breaks instead of starting the on-demand threads again. The null-conditional covers
            // a loop that hasn't opened the semaphore yet.
            _semaphore?.Release();
            ZenmeRexLogger.Logger.LogDebug("assetsTaskcancellation cancel waiting.");
            _assetsDownloadTask?.Wait();
            _assetsUploadTaskcancellation?.Cancel();
            ZenmeRexLogger.Logger.LogDebug("_assetsUploadTaskcancellation cancel waiting.");
            // The Thread.Sleep loops don't observe the token while sleeping, so each of these
            // waits can last up to the 60-second pause.
            _assetsUploadTask?.Wait();
            _thermalMeasurementsAssetsDownloadTaskCancellation?.Cancel();
            ZenmeRexLogger.Logger.LogDebug("_thermalMeasurementsAssetsDownloadTaskCancellation cancel waiting.");
            _assetsRelatedToThermalDownloadTask?.Wait();
            _acousticMeasurementsAssetsDownloadTaskCancellation?.Cancel();
            ZenmeRexLogger.Logger.LogDebug("_acousticMeasurementsAssetsDownloadTaskCancellation cancel waiting.");
            _assetsRelatedToAcousticDownloadTask?.Wait();
            _cnxMeasurementsAssetsDownloadTaskCancellation?.Cancel();
            ZenmeRexLogger.Logger.LogDebug("_cnxMeasurementsAssetsDownloadTaskCancellation cancel waiting.");
            _assetsRelatedToCnxDownloadTask?.Wait();
            ZenmeRexLogger.Logger.LogDebug("All tasks finished execution gracefully..");
            _assetTagDownloadTaskCancellation?.Cancel();
            ZenmeRexLogger.Logger.LogDebug("_assetTagDownloadTaskCancellation cancel waiting.");
            ZenmeRexLogger.Logger.LogDebug("All tasks finished execution gracefully..");
            // Token sources are disposed only after their tasks have ended, because the loops read
            // IsCancellationRequested until they exit.
            _backgroundAssetDownloadTaskCancellation?.Dispose();
            _assetsDownloadTaskcancellation?.Dispose();
            _assetsUploadTaskcancellation?.Dispose();
            _thermalMeasurementsAssetsDownloadTaskCancellation?.Dispose();
            _acousticMeasurementsAssetsDownloadTaskCancellation?.Dispose();
            _cnxMeasurementsAssetsDownloadTaskCancellation?.Dispose();
            _backgroundAssetDownloadTaskCancellation = null;
            _assetsDownloadTaskcancellation = null;
            _assetsUploadTaskcancellation = null;
            _thermalMeasurementsAssetsDownloadTaskCancellation = null;
            _acousticMeasurementsAssetsDownloadTaskCancellation = null;
            _cnxMeasurementsAssetsDownloadTaskCancellation = null;
            _assetTagDownloadTaskCancellation = null;
            _assetsDownloadTask = null;
            _backgroundAssetDownloadTask = null;
            _assetsUploadTask = null;
            _assetsRelatedToThermalDownloadTask = null;
            _assetsRelatedToCnxDownloadTask = null;
            _assetsRelatedToAcousticDownloadTask = null;
            // Drops the worker objects after their loops have stopped.
            DisposeInstance();
        }


        /// <summary>
        /// Cancels all the task which are associated with assets
        /// </summary>
        public override void CancelTask()
        {
            // Stops the workers' current operations but not the polling loops. A loop that is
            // still running may start new work on its next pass.
            _assetOnDemandRequestFacade?.CancelAllTasks();
            _assetUpload?.CancelTask
                ();
            _thermalMeasurementsAssetsDownload?.CancelTask();
            _cnxMeasurementsAssetsDownload?.CancelTask();
        }

        /// <summary>
        /// Blocks the caller until the background, list, upload, Thermal and Cnx loops end. It
        /// requests no cancellation, so it returns only after something else has cancelled them or
        /// they have failed.
        /// </summary>
        public void WaitForTaskCompletion()
        {
            _backgroundAssetDownloadTask?.Wait();
            _assetsDownloadTask?.Wait();
            _assetsUploadTask?.Wait();
            _assetsRelatedToThermalDownloadTask?.Wait();
            _assetsRelatedToCnxDownloadTask?.Wait();
        }


        /// <summary>
        /// Dispose current assetfacade instance
        /// </summary>
        public override void DisposeInstance()
        {
            // Only clears references; it does not cancel the workers, which is why Dispose calls
            // CancelTask before this.
            _assetOnDemandRequestFacade = null;
            _assetUpload = null;
            _thermalMeasurementsAssetsDownload = null;
            _cnxMeasurementsAssetsDownload = null;
        }

        /// <summary>
        /// syncronize all assets related to current user
        /// </summary>
        public override void SyncronizeData()
        {
            // Each loop gets its own task from the default scheduler. The list loop starts the
            // background loop itself, so six tasks run in total.
            _assetsDownloadTask = Task.Factory.StartNew(StartAssetListDownloadWork);
            _assetsUploadTask = Task.Factory.StartNew(StartAssetUploadWork);
            _assetsRelatedToThermalDownloadTask = Task.Factory.StartNew(StartAssetsRelatedToThermalDownload);
            _assetsRelatedToCnxDownloadTask = Task.Factory.StartNew(StartAssetsRelatedToCnxDownload);
            _assetsRelatedToAcousticDownloadTask = Task.Factory.StartNew(StartAssetsRelatedToAcousticDownload);
        }

        /// <summary>
        /// Polls once a minute: re-arms the worker on a user change and starts a Cnx hierarchy
        /// download when none is running.
        /// </summary>
        private void StartAssetsRelatedToCnxDownload()
        {
            try
            {
                // A fresh worker is created every time this loop starts, replacing any instance
                // from CreateSyncInstance.
                CreateCnxMeasurementsRelatedToAssetsInstnace();

                while (!_cnxMeasurementsAssetsDownloadTaskCancellation.IsCancellationRequested)
                {
                    if (_cnxMeasurementsAssetsDownload != null)
                    {
                        if (_cnxMeasurementsAssetsDownload.IsCurrentUserChanged())
                        {
                            // Cancelling comes before creating the new token, so the old download
                            // stops under the old token and the next download starts with a token
                            // that isn't already cancelled.
                            _cnxMeasurementsAssetsDownload.CancelTask();
                            // to set new cancellation token after the user has changed
                            _cnxMeasurementsAssetsDownload.CreateNewCancellationTokenInstance();
                        }

                        // The in-progress check keeps downloads from overlapping across passes
                        // when one takes longer than a minute.
                        if (!_cnxMeasurementsAssetsDownload.IsDownloadInProgress)
                        {
                            _cnxMeasurementsAssetsDownload.DownloadEntireAssetHeirarchy(MeasurementTypeVariants.Cnx);
                        }
                        // 60000 ms gives one pass per minute. The sleep ignores the token, so a
                        // cancel is seen up to a minute late.
                        Thread.Sleep(60000);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends this loop for good; nothing restarts it.
                ZenmeRexLogger.Logger.LogException($"Exception in {nameof(StartAssetsRelatedToCnxDownload)}", e);
            }
        }

        /// <summary>
        /// Same polling pattern as the Cnx loop, run for Thermal measurements with its own worker
        /// and token.
        /// </summary>
        private void StartAssetsRelatedToThermalDownload()
        {
            try
            {
                CreateThermalMeasurementsRelatedToAssetsInstnace();

                while (!_thermalMeasurementsAssetsDownloadTaskCancellation.IsCancellationRequested)
                {
                    if (_thermalMeasurementsAssetsDownload != null)
                    {
                        if (_thermalMeasurementsAssetsDownload.IsCurrentUserChanged())
                        {
                            _thermalMeasurementsAssetsDownload.CancelTask();
                            // to set new cancellation token after the user has changed
                            _thermalMeasurementsAssetsDownload.CreateNewCancellationTokenInstance();
                        }

                        if (!_thermalMeasurementsAssetsDownload.IsDownloadInProgress)
                        {
                            _thermalMeasurementsAssetsDownload.DownloadEntireAssetHeirarchy(MeasurementTypeVariants.Thermal);
                        }
                        Thread.Sleep(60000);
                    }
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException($"Exception in {nameof(StartAssetsRelatedToThermalDownload)}", e);
            }
        }

        /// <summary>
        /// Same polling pattern, for Acoustic measurements.
        /// </summary>
        private void StartAssetsRelatedToAcousticDownload()
        {
            try
            {
                // Unlike the Cnx and Thermal loops, this keeps an instance that already exists.
                CreateAcousticMeasurementsRelatedToAssetsInstnace();

                while (!_acousticMeasurementsAssetsDownloadTaskCancellation.IsCancellationRequested)
                {
                    if (_acousticMeasurementsAssetsDownload != null)
                    {
                        if (_acousticMeasurementsAssetsDownload.IsCurrentUserChanged())
                        {
                            _acousticMeasurementsAssetsDownload.CancelTask();
                            // to set new cancellation token after the user has changed
                            _acousticMeasurementsAssetsDownload.CreateNewCancellationTokenInstance();
                        }

                        if (!_acousticMeasurementsAssetsDownload.IsDownloadInProgress)
                        {
                            _acousticMeasurementsAssetsDownload.DownloadEntireAssetHeirarchy(MeasurementTypeVariants.Acoustic);
                        }
                        Thread.Sleep(60000);
                    }
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException($"Exception in {nameof(StartAssetsRelatedToAcousticDownload)}", e);
            }
        }

        /// <summary>
        /// Same polling pattern, but it checks IsUploadInProgress and calls StartUpload to push
        /// assets instead of downloading.
        /// </summary>
        private void StartAssetUploadWork()
        {
            try
            {
                CreateAssetUploadInstance();
                while (!_assetsUploadTaskcancellation.IsCancellationRequested)
                {
                    if (_assetUpload != null)
                    {
                        if (_assetUpload.IsCurrentUserChanged())
                        {
                            _assetUpload.CancelTask();
                            // to set new cancellation token after the user has changed
                            _assetUpload.CreateNewCancellationTokenInstance();
                        }

                        if (!_assetUpload.IsUploadInProgress)
                        {
                            _assetUpload.StartUpload();
                        }
                        Thread.Sleep(60000);
                    }
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException($"Exception in {nameof(StartAssetUploadWork)}", e);
            }
        }

        /// <summary>
        /// Runs once per semaphore signal. It creates the on-demand facade lazily and then reuses
        /// it, so later signals call StartOnDemandThreads on the same instance.
        /// </summary>
        private void StartOnDemandServiceForAssets()
        {
            if (_assetOnDemandRequestFacade == null)
            {
                CreateAssetOnDemandRequestFacadeInstance();
            }
            _assetOnDemandRequestFacade.StartOnDemandThreads();
        }

        /// <summary>
        /// The feature toggle is read once, when the task starts. If the feature is absent, hidden,
        /// or the lookup returns nothing, the task ends at once and is never re-checked.
        /// </summary>
        private void StartBackgroundAssetDownloadTask()
        {
            _backgroundAssetDownloadTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    if (_assetOnDemandRequestFacade == null)
                    {
                        CreateAssetOnDemandRequestFacadeInstance();
                    }

                    if (IsFeatureAvailable("BackgroundAssetSync"))
                    {
                        while (!_backgroundAssetDownloadTaskCancellation.IsCancellationRequested)
                        {
                            if (_assetOnDemandRequestFacade != null)
                            {
                                // On a user change the facade's work is cancelled; the next pass
                                // can then start a background download for the new user.
                                if (_assetOnDemandRequestFacade.IsCurrentUserChanged())
                                {
                                    _assetOnDemandRequestFacade.CancelAllTasks();
                                }

                                if (!_assetOnDemandRequestFacade.IsDownloadInProgress)
                                {
                                    _assetOnDemandRequestFacade.StartBackgroundAssetsDownload();
                                }
                                // Both branches pause a minute, so the loop waits between passes
                                // even while the facade is null.
                                ThreadSleeper.Sleep(60000);
                            }
                            else
                            {
                                ThreadSleeper.Sleep(60000);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    ZenmeRexLogger.Logger.LogException($"Exception in {nameof(StartAssetListDownloadWork)}", e);
                }
            });
        }

        /// <summary>
        /// Matching uses case-sensitive string equality. For example, features
        /// [{BackgroundAssetSync, isVisible false}, {BackgroundAssetSync, isVisible true}] returns
        /// true on the second entry, while a null response or null list returns false.
        /// </summary>
        private bool IsFeatureAvailable(string featureName)
        {
            var featureToggleResponse = _zenmeRexServiceClient.GetFeatureToggleFromService();

            if (featureToggleResponse?.features != null)
            {
                foreach (var feature in featureToggleResponse.features)
                {
                    // Return true only if you find the first visible match for the feature
                    if (feature.feature == featureName && feature.isVisible)
                        return true;
                }
            }
            return false;
        }

        private void StartAssetListDownloadWork()
        {
            try
            {
                // The background loop is launched before the semaphore wait, so it runs whether or
                // not any signal arrives.
                StartBackgroundAssetDownloadTask();

                //Contains Semaphore code
                bool createdNew;
                // A count of 0 means a newly created semaphore starts unsignalled, and the first
                // WaitOne blocks until another process releases it. A maximum of 1 lets at most
                // one signal be pending. If the semaphore already exists, its current count
                // applies and createdNew is not used.
                const int initialSignalCount = 0;
                const int maximumSignalCount = 1;
                // The Global\ prefix puts the name in the machine-wide kernel namespace, so
                // processes in other sessions open the same object.
                const string semaphoreName = "Global\\ServerSemaphore";

                // WorldSid is the Everyone group. Granting Synchronize (wait) and Modify (release)
                // lets processes under other accounts signal this semaphore.
                var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                var semSecurity = new SemaphoreSecurity();
                semSecurity.AddAccessRule(new SemaphoreAccessRule(everyone, SemaphoreRights.Synchronize | SemaphoreRights.Modify, AccessControlType.Allow));

                _semaphore = new Semaphore(initialSignalCount, maximumSignalCount, semaphoreName, out createdNew, semSecurity);
                _semaphore.WaitOne();
                //End of contains semaphore code

                do
                {
                    try
                    {
                        // Checked before acting, so the wake-up caused by Dispose's Release breaks
                        // out without starting the on-demand threads.
                        if (_assetsDownloadTaskcancellation.Token.IsCancellationRequested)
                        {
                            break;
                        }

                        StartOnDemandServiceForAssets();
                        ZenmeRexLogger.Logger.LogDebug("[ServerSemaphore]Signal recieved from client");
                    }
                    catch (Exception e)
                    {
                        // A failure in one pass is logged, and the loop goes back to waiting for
                        // the next signal.
                        ZenmeRexLogger.Logger.LogException("[ServerSemaphore]Exception happened:", e);
                    }
                } while (!_assetsDownloadTaskcancellation.Token.IsCancellationRequested && _semaphore.WaitOne());

                ZenmeRexLogger.Logger.LogDebug("[ServerSemaphore]Cancellation requested");
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("Exception in StartSemaPhoreChanelForCommunication", e);
            }
        }

        /// <summary>
        /// Creates instance of AssetOnDemand
        /// </summary>
        private void CreateAssetOnDemandRequestFacadeInstance()
        {
            // All workers share the base class's service client, database controller, sync factory
            // and data service.
            _assetOnDemandRequestFacade = new AssetOnDemandFacade(serviceClient, assetDbController, syncFactory, dataService);
        }

        /// <summary>
        /// Creates instance of AssetUpload
        /// </summary>
        private void CreateAssetUploadInstance()
        {
            _assetUpload = new AssetListUpload(serviceClient, assetDbController, syncFactory, dataService);
        }

        private void CreateThermalMeasurementsRelatedToAssetsInstnace()
        {
            _thermalMeasurementsAssetsDownload = new MeasurementsAssetsDownload(serviceClient, assetDbController, syncFactory, dataService);
        }

        private void CreateCnxMeasurementsRelatedToAssetsInstnace()
        {
            _cnxMeasurementsAssetsDownload = new MeasurementsAssetsDownload(serviceClient, assetDbController, syncFactory, dataService);
        }

        private void CreateAcousticMeasurementsRelatedToAssetsInstnace()
        {
            if (_acousticMeasurementsAssetsDownload == null)
            {
                _acousticMeasurementsAssetsDownload = new MeasurementsAssetsDownload(serviceClient, assetDbController, syncFactory, dataService);
            }
        }

        /// <summary>
        /// Create syncInstance work
        /// </summary>
        protected override void CreateSyncInstance()
        {
            // Creates all five workers up front. The Cnx, Thermal and upload loops replace theirs
            // when they start, while the acoustic one is kept.
            CreateAssetOnDemandRequestFacadeInstance();
            CreateAssetUploadInstance();
            CreateThermalMeasurementsRelatedToAssetsInstnace();
            CreateCnxMeasurementsRelatedToAssetsInstnace();
            CreateAcousticMeasurementsRelatedToAssetsInstnace();
        }


    }
}
