using ZenmeRex.Logger;
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// The client end of a signal channel between this process and a server process, like
    /// ClientCommunicationChanel but on its own named semaphores: the server is woken through its
    /// semaphore, and each release of the client semaphore (and of the progress semaphore, when the
    /// channel has one) raises the matching event on a background task.
    /// </summary>
    public abstract class SemaphoreClientChannel
    {
        private readonly string _serverSemaphoreName;
        private readonly CancellationTokenSource _taskCancellation = new CancellationTokenSource();
        private readonly Semaphore _semaphore;
        private readonly Semaphore _progressSemaphore;
        private readonly Task _semaphoreTask;
        private readonly Task _progressTask;

        protected SemaphoreClientChannel(string clientSemaphoreName, string serverSemaphoreName, string progressSemaphoreName = null)
        {
            _serverSemaphoreName = serverSemaphoreName;
            _semaphore = CreateSemaphore(clientSemaphoreName);
            _semaphoreTask = Task.Factory.StartNew(() => Listen(_semaphore, () => ServerResponseEvent?.Invoke(this, EventArgs.Empty)));
            if (progressSemaphoreName != null)
            {
                _progressSemaphore = CreateSemaphore(progressSemaphoreName);
                _progressTask = Task.Factory.StartNew(() => Listen(_progressSemaphore, () => ServerProgressResponseEvent?.Invoke(this, EventArgs.Empty)));
            }
        }

        public event EventHandler ServerResponseEvent;

        public event EventHandler ServerProgressResponseEvent;

        /// <summary>Wakes the server; false when its semaphore does not exist or is already signalled.</summary>
        public bool OpenServerConnection()
        {
            try
            {
                using (Semaphore semaphore = Semaphore.OpenExisting(_serverSemaphoreName))
                {
                    semaphore.Release();
                }
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("OpenServerConnection:", ex);
                return false;
            }
        }

        /// <summary>Stops listening; the events are no longer raised.</summary>
        public bool CancelTask()
        {
            try
            {
                _taskCancellation.Cancel();
                _semaphore?.Release();
                _progressSemaphore?.Release();
                _semaphoreTask.Wait();
                _progressTask?.Wait();
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CancelTask:", ex);
                return false;
            }
        }

        private static Semaphore CreateSemaphore(string name)
        {
            try
            {
                var security = new SemaphoreSecurity();
                security.AddAccessRule(new SemaphoreAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), SemaphoreRights.FullControl, AccessControlType.Allow));
                return new Semaphore(0, 1, name, out _, security);
            }
            catch (Exception ex)
            {
                // Where named semaphores with access rules are not available, a local one keeps the
                // channel usable inside this process.
                ZenmeRexLogger.Logger.LogException("CreateSemaphore:", ex);
                return new Semaphore(0, 1);
            }
        }

        private void Listen(Semaphore semaphore, Action raise)
        {
            try
            {
                while (semaphore.WaitOne() && !_taskCancellation.Token.IsCancellationRequested)
                {
                    raise();
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in SemaphoreClientChannel.Listen", ex);
            }
        }
    }

    /// <summary>
    /// The channel to the CnX series-reading server of the sync service (CnxSeriesReadingFacade),
    /// which waits on "Global\CnxServerSemaphore" and answers on "Global\CnxCleintSemaphore".
    /// </summary>
    public sealed class CnxClientCommunicationChannel : SemaphoreClientChannel
    {
        private static readonly Lazy<CnxClientCommunicationChannel> Instance = new Lazy<CnxClientCommunicationChannel>(() => new CnxClientCommunicationChannel());

        private CnxClientCommunicationChannel()
            : base("Global\\CnxCleintSemaphore", "Global\\CnxServerSemaphore")
        {
        }

        public static CnxClientCommunicationChannel ClientCommunicationChanelInstance => Instance.Value;
    }

    /// <summary>
    /// The channel to the asset-tag server: woken on "Global\AssetTagServerSemaphore", it signals
    /// each created asset on "Global\AssetTagProgressSemaphore" and the end of the run on
    /// "Global\AssetTagCleintSemaphore".
    /// </summary>
    public sealed class AssetTagClientCommunicationChannel : SemaphoreClientChannel
    {
        private static readonly Lazy<AssetTagClientCommunicationChannel> Instance = new Lazy<AssetTagClientCommunicationChannel>(() => new AssetTagClientCommunicationChannel());

        private AssetTagClientCommunicationChannel()
            : base("Global\\AssetTagCleintSemaphore", "Global\\AssetTagServerSemaphore", "Global\\AssetTagProgressSemaphore")
        {
        }

        public static AssetTagClientCommunicationChannel ClientCommunicationChanelInstance => Instance.Value;
    }
}
