/*
 * Tracks whether the server answers a status check. The result is computed at construction and
 * again on every network address change reported by the monitor, and each recheck raises
 * InternetConnectionChanged with the new value. The public constructor creates its own
 * NetworkMonitor and resolves the client through Catel, while the internal one takes both as
 * arguments.
 */
using ZenmeRex.Services.Delegates;
using ZenmeRex.Services.WebApiClients;
using System;
using System.Net;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.NetworkMonitor.InternetConnectivityService
{
    public class InternetConnectivityService : IInternetConnectivityService
    {
        private INetworkMonitor _networkMonitor;
        private IZenmeRexClient _zenmeRexClient;

        public InternetConnectivityService()
        {
            _networkMonitor = new Default.NetworkMonitor();
            _zenmeRexClient = this.GetServiceLocator().ResolveType<IZenmeRexClient>();
            _networkMonitor.ConnectionChangedEvent += NetworkMonitor_ConnectionChangedEvent;
            IsInternetConnected = CheckForInternetConnection();
        }

        internal InternetConnectivityService(INetworkMonitor networkMonitor, IZenmeRexClient zenmeRexClient)
        {
            _networkMonitor = networkMonitor;
            _zenmeRexClient = zenmeRexClient;
            _networkMonitor.ConnectionChangedEvent += NetworkMonitor_ConnectionChangedEvent;
            IsInternetConnected = CheckForInternetConnection();
        }

        private void NetworkMonitor_ConnectionChangedEvent()
        {
            // The event is raised after every address change, even when the connectivity value
            // stays the same.
            IsInternetConnected = CheckForInternetConnection();
            InternetConnectionChanged?.Invoke(IsInternetConnected);
        }

        public bool IsInternetConnected { get; private set; }
        public event InternetConnectionChanged InternetConnectionChanged;

        /// <summary>
        /// Blocks the calling thread for up to five seconds. Returns true only for a non-null
        /// result with HTTP status OK. A timeout returns false, as does any exception, including a
        /// faulted task surfaced by Wait; both cases are logged.
        /// </summary>
        public bool CheckForInternetConnection()
        {
            try
            {
                Task<ServerStatusDto> task = _zenmeRexClient.CheckServerStatusAsync();
                if (task.Wait(TimeSpan.FromSeconds(5)))
                {
                    var result = task.Result;
                    return result != null && result.httpStatusCode == HttpStatusCode.OK;
                }

                ZenmeRexLogger.Logger.LogWarning("CheckForInternetConnection timed out.");
                return false;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("CheckForInternetConnection", ex);
                return false;
            }
        }
    }
}
