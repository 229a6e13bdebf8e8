using ZenmeRex.Logger;
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace ZenmeRex.Utils
{
    /// <summary>
    /// Class to establish communication channel between server and client process.
    /// </summary>
    public class ClientCommunicationChanel
    {
        #region constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        private ClientCommunicationChanel()
        {
            // The listening task starts as soon as the single instance is built and runs for that
            // instance's lifetime, waiting for signals from the other process.
            SemaphoreTask = Task.Factory.StartNew(() => { StartSemaPhoreChanelForCommunication(taskCancellation.Token); });
        }
        #endregion constructor

        #region Properties

        /// <summary>
        /// Class instance
        /// </summary>
        private static ClientCommunicationChanel _cleintCommunicationChanel = null;

        /// <summary>
        /// public property for class instance. On crucial sections of code, lock used to guarantee that multiple thread won't create/delete instance concurrently. 
        /// Class property getter.
        /// </summary>
        /// <tags>SingletonClass</tags>
        public static ClientCommunicationChanel ClientCommunicationChanelInstance
        {
            get
            {
                // This unlocked check lets reads after the first creation skip the lock.
                if (_cleintCommunicationChanel == null)
                {
                    lock (lockObject)  // only one thread can access it at the time
                    {
                        // This second check inside the lock stops two threads that both saw null
                        // from each building an instance, which would start two listening tasks on
                        // the same named semaphore.
                        if (_cleintCommunicationChanel == null)
                        {
                            _cleintCommunicationChanel = new ClientCommunicationChanel();
                        }
                    }
                }
                return _cleintCommunicationChanel;
            }
        }

        /// <summary>
        /// Sincle thrad instance to execute for communication.
        /// </summary>
        private readonly Task SemaphoreTask = null;

        /// <summary>
        /// Cancellation token to manage task.
        /// </summary>
        private readonly CancellationTokenSource taskCancellation = new CancellationTokenSource();

        /// <summary>
        /// Provides interprocess lock mechanism based on semaphore.
        /// </summary>
        private Semaphore _semaphore = null;

        /// <summary>
        /// private object to implement lock.
        /// </summary>
        private static object lockObject = new object();
        #endregion Properties

        #region Events

        /// <summary>
        /// Event triggered when server is ready to communicate. 
        /// </summary>
        public event EventHandler ServerResponseEvent;

        #endregion Events

        #region Methods

        /// <summary>
        /// method to make communication channel between cliend and server.
        /// </summary>
        /// <param name="token"></param>
        /// <tags>FwRef_CloudClient_ThreadSynchronization</tags>
        private void StartSemaPhoreChanelForCommunication(CancellationToken token)
        {
            try
            {
                var global = false;
                // This builds a rule granting full control to the well-known Everyone group, so a
                // process under another account can open and release the semaphore this process
                // creates.
                var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                var sec = new SemaphoreSecurity();
                sec.AddAccessRule(new SemaphoreAccessRule(sid, SemaphoreRights.FullControl, AccessControlType.Allow));
                // The initial count is 0 and the maximum is 1, so the first wait blocks until
                // another process releases it. A release made while the count is already 1 throws
                // in the releasing process. The "Global\\" prefix puts the name in the namespace
                // shared across sessions. The created flag is read into the local and not used
                // further.
                _semaphore = new Semaphore(0, 1, "Global\\CleintSemaphore", out global, sec);
                // This blocks until the first signal arrives, so the event is never raised before
                // the server has signalled once.
                _semaphore.WaitOne();
                do
                {
                    // Cancellation is checked after every wake-up. The release made by CancelTask
                    // therefore ends the loop without raising the event.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    ZenmeRexLogger.Logger.LogDebug("[CleintSemaphore]Signal recieved from sever");
                    // The event is raised on the background task's thread, so handlers that touch
                    // the UI must marshal to it themselves.
                    ServerResponseEvent?.Invoke(this, new EventArgs());
                } while (_semaphore.WaitOne());
            }
            catch (Exception ex)
            {
                // Any exception ends the loop, and no further events are raised for this instance.
                ZenmeRexLogger.Logger.LogException("Exception in StartSemaPhoreChanelForCommunication", ex);
            }
        }

        /// <summary>
        /// method to clear class instance form Property.
        /// </summary>
        /// <tags>FwRef_CloudClient_ThreadSynchronization</tags>
        private static void ClearCommunicationChanelInstance()
        {
            // After this, the next read of the instance property builds a fresh instance with a
            // new listening task.
            _cleintCommunicationChanel = null;
        }

        /// <summary>
        /// Signals the server to take action
        /// </summary>
        /// <returns>Status of server communcation</returns>
        /// <tags>FwRef_CloudClient_ThreadSynchronization</tags>
        public bool OpenServerConnection()
        {
            try
            {
                // OpenExisting throws if the server has not yet created its semaphore. That case
                // is caught below and reported as false.
                using (Semaphore semaphore = Semaphore.OpenExisting("Global\\ServerSemaphore"))
                {
                    // Release throws if the server's semaphore is already at its maximum count, so
                    // a repeated signal before the server consumes it also returns false.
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

        /// <summary>
        /// Cancles task thread and clears client communication channel instance and also releases semaphore lock
        /// </summary>
        /// <returns>bool to indicate result</returns>
        /// <tags>FwRef_CloudClient_ThreadSynchronization</tags>
        public bool CancelTask()
        {
            try
            {
                // Cancellation is set before the release so that the loop, once woken, sees it and
                // exits instead of raising the event.
                taskCancellation.Cancel();
                // This wakes the task blocked in WaitOne. Without it, the wait below would block
                // until the server signalled again.
                _semaphore.Release();
                // The task is waited on before the instance is cleared, so an old listener does
                // not keep running alongside a newly created one.
                SemaphoreTask.Wait();
                ClearCommunicationChanelInstance();
                return true;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CancelTask", ex);
                return false;
            }
        }
        #endregion Methods
    }
}
