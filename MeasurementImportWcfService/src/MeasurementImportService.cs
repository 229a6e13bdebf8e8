/*
 * Hosts a WCF duplex service that runs a background polling loop and keeps a registry of client
 * callback channels. On construction it builds an ImportServiceWrapper from the constructor
 * parameter and starts a loop that calls PerformImport roughly once a second until cancelled.
 * Clients register and remove themselves by a guid key. The wrapper gets the same dictionary
 * instance, so its callbacks reach every registered client. Dispose stops the loop before it
 * disposes the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;
using MeasurementImportWcfService.CallBack.Interface;
using MeasurementImportWcfService.Helpers.ParameterHelper.Interface;
using MeasurementImportWcfService.MeasurementImportServiceWrapper.Default;
using MeasurementImportWcfService.MeasurementImportServiceWrapper.Interface;
using MeasurementImportServiceErrorHandler = MeasurementImportWcfService.ErrorHandler.Default.MeasurementImportServiceErrorHandler;

namespace MeasurementImportWcfService
{
    [AssetWcfService.ErrorHandler.Default.ErrorHandler(typeof(MeasurementImportServiceErrorHandler))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MeasurementImportService : IMeasurementImportService, IDisposable
    {
        private IAsyncUtilsSingleton _asyncUtils;
        private CancellationTokenSource _taskCancellationToken;
        private Task _FetahcFswTask;
        private IImportServiceWrapper _importWrapper;
        /// <summary>
        /// Keyed by the client-supplied guid. The wrapper takes this same object and locks on it,
        /// so both sides must keep locking on this instance and not on a copy.
        /// </summary>
        private Dictionary<string, IMeasurementImportServiceCallBack> _clientCallbackList = new Dictionary<string, IMeasurementImportServiceCallBack>();

        /// <summary>
        /// Cancellation is checked only between iterations, so a running PerformImport always
        /// finishes before the loop exits. The one-second sleep sets the polling rate that the
        /// wrapper's fallback counter counts in.
        /// </summary>
        private void FetchFswLists()
        {
            while (!_taskCancellationToken.IsCancellationRequested)
            {
                Thread.Sleep(1000);
                _importWrapper.PerformImport();
            }
        }

        private void CancelTasksAndWaitForCompletion()
        {
            // Cancel first so the loop ends, then block until the task completes. Dispose can
            // therefore wait up to one sleep plus one full import pass.
            _taskCancellationToken.Cancel();
            _FetahcFswTask.Wait();
        }

        private void InitialiseFields(IMeasurementImportServiceConstructorParameter parameter)
        {
            _asyncUtils = parameter.AsyncUtilSingleton;
            _taskCancellationToken = new CancellationTokenSource();
            // Gets the live callback dictionary, not a snapshot, so later RegisterCallack and
            // RemoveClientEntry calls are visible to the wrapper's callbacks.
            _importWrapper = new ImportServiceWrapper(parameter, _clientCallbackList, FileUtilInstance.Instance, new ThreadSleeper());
            // The loop starts as soon as the constructor runs, so the wrapper and every other
            // field it uses must already be assigned above.
            _FetahcFswTask = _asyncUtils.ExecuteAsync(() =>
            {
                FetchFswLists();
            });
        }

        public MeasurementImportService()
        {
            IMeasurementImportServiceConstructorParameter parameter = new MeasurementImportWcfService.Helpers.ParameterHelper.Defaut.MeasurementImportServiceConstructorParameter();
            InitialiseFields(parameter);
        }

        public MeasurementImportService(IMeasurementImportServiceConstructorParameter parameter)
        {
            InitialiseFields(parameter);
        }

        public int Sum(int x, int y)
        {
            return x + y;
        }

        public void RegisterCallack(string guid)
        {
            // OperationContext.Current exists only inside a WCF operation call, so this works only
            // when a client invokes it over a duplex channel.
            IMeasurementImportServiceCallBack callBack = OperationContext.Current.GetCallbackChannel<IMeasurementImportServiceCallBack>();
            lock (_clientCallbackList)
            {
                // Dictionary.Add throws ArgumentException if the guid is already registered, so a
                // client must remove its entry before registering again under the same key.
                _clientCallbackList.Add(guid, callBack);
            }
        }

        /// <summary>
        ///     Dispose service
        /// </summary>
        public void Dispose()
        {
            // The wait must finish before the wrapper is disposed, otherwise PerformImport could
            // still be using the watcher and data services as they are released.
            CancelTasksAndWaitForCompletion();
            _importWrapper.Dispose();
        }

        public void RemoveClientEntry(string guid)
        {
            // An unknown guid is ignored, so removing twice or removing a client already dropped
            // after an aborted callback does no harm.
            lock (_clientCallbackList)
            {
                if (_clientCallbackList.ContainsKey(guid))
                {
                    _clientCallbackList.Remove(guid);
                }
            }
        }
    }
}
