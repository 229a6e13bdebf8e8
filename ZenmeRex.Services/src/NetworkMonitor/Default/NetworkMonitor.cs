/*
 * Relays the static NetworkChange.NetworkAddressChanged event as a parameterless
 * ConnectionChangedEvent. The constructor subscribes and Dispose unsubscribes, and the static
 * event keeps the instance referenced until Dispose is called.
 */
using ZenmeRex.Services.Delegates;
using System;
using System.Net.NetworkInformation;

namespace ZenmeRex.Services.NetworkMonitor.Default
{
    public class NetworkMonitor : INetworkMonitor, System.IDisposable
    {
        public event ConnectionChanged ConnectionChangedEvent;

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            ConnectionChangedEvent?.Invoke();
        }

        public NetworkMonitor()
        {
            NetworkChange.NetworkAddressChanged += this.NetworkChange_NetworkAddressChanged;
        }

        public void Dispose()
        {
            NetworkChange.NetworkAddressChanged -= this.NetworkChange_NetworkAddressChanged;
        }
    }
}
