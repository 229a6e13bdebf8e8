/*
 * Internet connectivity contract offering an on-demand check, a current-status property and a
 * change event.
 */
using ZenmeRex.Services.Delegates;

namespace ZenmeRex.Services.NetworkMonitor.InternetConnectivityService
{
    public interface IInternetConnectivityService
    {
        event InternetConnectionChanged InternetConnectionChanged;

        bool CheckForInternetConnection();

        bool IsInternetConnected { get; }
    }
}
