using BriviFen.Locator;
using BriviFen.Logger;
using BriviFen.Models;
using BriviFen.Models.Default;
using BriviFen.Services.Default;
using BriviFen.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;

namespace BriviFen.Scanner.Default
{
    public class ConnectionManager : Disposable, IConnectionManager
    {
        /// <summary>
        /// Milliseconds an address-change handler waits for a scan that is already running; if that
        /// scan still holds the slot after this time, the handler skips its own rescan.
        /// </summary>
        private const int WAIT_TIME_OUT = 1000;
        private const string HTTTP = "http://";

        public event EventHandler<Dictionary<string, ConnectionInfo>> OnNewNetworksIdentified;

        private readonly ISelmetraUSBDeviceManager _selmetraUsbDevMgr;
        /// <summary>
        /// Latest USB mass-storage report, replaced as a whole on each report; null until the first
        /// report arrives.
        /// </summary>
        private Dictionary<string, ConnectionInfo> _massStorageDevices;
        /// <summary>
        /// Latest interface scan result, replaced as a whole; a scan that throws leaves the
        /// previous map in place.
        /// </summary>
        private Dictionary<string, ConnectionInfo> _wifiAndDhcpDevices;
        /// <summary>
        /// Single-slot lock that serialises address-change rescans and lets disposal wait for a
        /// running one.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);

        public ConnectionManager()
        {
            // The handler is attached at construction, but the USB manager itself is started only
            // from Start, through SubscribeForConnectionChangedEvent.
            _selmetraUsbDevMgr = AppServiceLocator.ServiceLocator.Get<ISelmetraUSBDeviceManager>();
            _selmetraUsbDevMgr.OnDeviceConnectionStatusChanged += SelmetraUsbDevMgr_OnDeviceConnectionStatusChanged;
        }

        /// <summary>
        /// Listen for network change event
        /// </summary>
        private void SubscribeForConnectionChangedEvent()
        {
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;
            _selmetraUsbDevMgr.Start();
        }

        private void SelmetraUsbDevMgr_OnDeviceConnectionStatusChanged(object sender, Dictionary<string, string> e)
        {
            // Rebuilds the mass-storage map from scratch, so a null or empty report clears it.
            var massStorageDevices = new Dictionary<string, ConnectionInfo>();
            if (e != null && e.Any())
            {
                foreach (var item in e)
                {
                    // Each report value becomes a key and its report key becomes
                    // ConnectionIndentity; two entries with the same value make Add throw.
                    massStorageDevices.Add(item.Value, new ConnectionInfo() { Type="USB",  ConnectionIndentity = item.Key });
                }
            }
            _massStorageDevices = massStorageDevices;
            MangeAndFire();
        }

        /// <summary>
        /// Checks for NetworkChanges, one run at a time.
        /// Because there are some NetWorkAddress change event occuring for multiple times even before USB is ready to use
        /// </summary>
        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            // Wait returns false once WAIT_TIME_OUT passes while another rescan holds the slot,
            // and this event is then dropped rather than queued.
            if (_semaphoreSlim.Wait(WAIT_TIME_OUT))
            {
                try
                {
                    RunThroughAllPluginsConnectionChange();
                }
                finally
                {
                    // Released in finally so that a rescan that throws cannot block later events
                    // or disposal.
                    _semaphoreSlim.Release();
                }
            }
        }

        /// <summary>
        /// Runs thought all the connected plugins to identify if if they are ready to be consumed.
        /// I- 2 possible cases
        /// 1- an IP address was shared/assgined by the device.
        /// 2- Mass storage device mounted on the PC.
        /// </summary>
        private void RunThroughAllPluginsConnectionChange()
        {
            // A fresh map is built on each run so vanished devices drop out; any exception is
            // written to the console, and the stored map and the event are then left untouched.
            NetworkInterface[] networkInterfaces = null;
            try
            {
                var hostNames = Dns.GetHostEntry(Dns.GetHostName())
                                   .AddressList
                                   .Where(x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                   .Select(x => x.ToString()).ToArray();

                var devices = new Dictionary<string, ConnectionInfo>();
                networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                if (networkInterfaces == null || networkInterfaces.Length < 1)
                {                    
                    Console.WriteLine("No network interfaces found.");
                    // With no interfaces the stored map is cleared, but no event is raised.
                    _wifiAndDhcpDevices = devices;
                    return;
                }

                foreach (NetworkInterface networkInterface in networkInterfaces)
                {
                    var properties = networkInterface.GetIPProperties();
                    var staticLocalAddres = "";
                    // staticLocalAddres receives the matched DNS suffix; dhcpAddress stays empty
                    // unless this interface's suffix matches.
                    var dhcpAddress = GetSelvevoUSBIPAddress(properties, ref staticLocalAddres);

                    // Each address is stored under both schemes; the ContainsKey checks skip an
                    // address a previous interface already added, instead of letting Add throw.
                    if (!string.IsNullOrEmpty(dhcpAddress) && !devices.ContainsKey($"https://{dhcpAddress}"))
                    {
                        devices.Add($"https://{dhcpAddress}", new ConnectionInfo() { Type = "USB", ConnectionIndentity = staticLocalAddres });
                    }

                    if (!string.IsNullOrEmpty(dhcpAddress) && !devices.ContainsKey($"{HTTTP}{dhcpAddress}"))
                    {
                        devices.Add($"{HTTTP}{dhcpAddress}", new ConnectionInfo() { Type = "USB", ConnectionIndentity = staticLocalAddres });
                    }

                    // Only Wi-Fi adapters contribute WIFI entries, and their ConnectionIndentity
                    // is left unset.
                    if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                    {
                        var defaultGateway = GetDefaultGateway();
                        var wifiaddresses = GetAllWiFiIPAddress(properties);
                        if (wifiaddresses != null && wifiaddresses.Any())
                        {
                            foreach (var ipaddress in wifiaddresses)
                            {
                                if (!string.IsNullOrEmpty(ipaddress))
                                {
                                    if (!devices.ContainsKey($"https://{ipaddress}"))
                                    {
                                        devices.Add($"https://{ipaddress}", new ConnectionInfo() { Type = "WIFI" });
                                    }

                                    if (!devices.ContainsKey($"{HTTTP}{ipaddress}"))
                                    {
                                        devices.Add($"{HTTTP}{ipaddress}", new ConnectionInfo() { Type = "WIFI" });
                                    }
                                }
                            }
                        }
                    }
                }
                _wifiAndDhcpDevices = devices;
                MangeAndFire();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                networkInterfaces = null;
            }
        }

        /// <summary>
        /// Returns the first IPv4 gateway found, taking interfaces in enumeration order, or null
        /// when none has one. For example, an adapter with only an IPv6 gateway is skipped and the
        /// next adapter is checked.
        /// </summary>
        public static IPAddress GetDefaultGateway()
        {
            IPAddress result = null;

            var cards = NetworkInterface.GetAllNetworkInterfaces().ToList();

            if (cards.Any())
            {
                foreach (var card in cards)
                {
                    var props = card.GetIPProperties();

                    if (props == null)
                        continue;

                    var gateways = props.GatewayAddresses;
                    if (!gateways.Any())
                        continue;

                    var address = gateways.FirstOrDefault(g => g.Address.AddressFamily.ToString() ==
                                                              "InterNetwork");

                    if (address == null)
                        continue;

                    result = address.Address;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses the event payload from the two stored maps, treating null and empty alike. If
        /// neither has entries, the scan map itself (null or empty) is sent. If only one has
        /// entries, that map is sent as is. If both have entries, a new map is sent with storage
        /// entries first and scan entries after. A key present in both maps makes Add throw.
        /// </summary>
        private void MangeAndFire()
        {
            if (_wifiAndDhcpDevices == null || !_wifiAndDhcpDevices.Any())
            {
                if (_massStorageDevices == null || !_massStorageDevices.Any())
                {
                    OnNewNetworksIdentified?.Invoke(this, _wifiAndDhcpDevices);
                    return;
                }
            }

            if (_wifiAndDhcpDevices == null || !_wifiAndDhcpDevices.Any())
            {
                if (_massStorageDevices != null && _massStorageDevices.Any())
                {
                    OnNewNetworksIdentified?.Invoke(this, _massStorageDevices);
                    return;
                }
            }

            if (_massStorageDevices == null || !_massStorageDevices.Any())
            {
                if (_wifiAndDhcpDevices != null && _wifiAndDhcpDevices.Any())
                {
                    OnNewNetworksIdentified?.Invoke(this, _wifiAndDhcpDevices);
                    return;
                }
            }


            if (_massStorageDevices != null && _massStorageDevices.Any())
            {
                if (_wifiAndDhcpDevices != null && _wifiAndDhcpDevices.Any())
                {
                    var storageDicAndWifiDevDic = new Dictionary<string, ConnectionInfo>();
                    foreach (var item in _massStorageDevices)
                    {
                        storageDicAndWifiDevDic.Add(item.Key, item.Value);
                    }

                    foreach (var item in _wifiAndDhcpDevices)
                    {
                        storageDicAndWifiDevDic.Add(item.Key, item.Value);
                    }
                    OnNewNetworksIdentified?.Invoke(this, storageDicAndWifiDevDic);
                }
            }
        }

        private IEnumerable<string> GetAllWiFiIPAddress(IPInterfaceProperties properties)
        {
            List<string> dhcpAddreses = new List<string>();
            foreach (var item in properties.DhcpServerAddresses)
            {
                dhcpAddreses.Add(item.ToString());
            }

            if (properties.DhcpServerAddresses != null && properties.DhcpServerAddresses.Count == 0)
            {
                var gatewayAddress = properties.GatewayAddresses;
                if (gatewayAddress != null && gatewayAddress.Count > 0)
                {
                    foreach (var item in properties.GatewayAddresses)
                    {
                        dhcpAddreses.Add(item.Address.ToString());
                    }
                }
            }
           
            return dhcpAddreses;
        }

        /// <summary>
        /// IsPartOf yields the index of the matching SELVEVO_DNS_SUFFIX entry, or -1 for none. On a
        /// match, returns the IPv4 unicast address obtained by DHCP or with well-known origin, with
        /// its last byte raised by one, and writes the matched suffix to staticAddress. If several
        /// addresses qualify, the last one wins; with no match the result is empty.
        /// </summary>
        private string GetSelvevoUSBIPAddress(IPInterfaceProperties properties, ref string staticAddress)
        {
            var address = "";
            var newValue = CommonUtilities.IsPartOf(Configuration.SelmetraConfigurationConstants.SELVEVO_DNS_SUFFIX, properties.DnsSuffix);
            if (newValue != -1)
            {
                foreach (var linkAddress in properties.UnicastAddresses)
                {
                    if (linkAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork &&
                        (linkAddress.PrefixOrigin == PrefixOrigin.Dhcp || linkAddress.PrefixOrigin == PrefixOrigin.WellKnown))
                    {
                        staticAddress = Configuration.SelmetraConfigurationConstants.SELVEVO_DNS_SUFFIX[newValue];
                        var tempIpAddress = linkAddress.Address.GetAddressBytes();
                        tempIpAddress[3] = (byte)(tempIpAddress[3] + 1);
                        address = new IPAddress(tempIpAddress).ToString();
                    }
                }
            }
            return address;
        }       

        /// <summary>
        /// Scans before subscribing, so the current state is published once even if no address ever
        /// changes; this first scan runs on the caller's thread without taking the semaphore.
        /// </summary>
        public System.Threading.Tasks.Task Start()
        {
            RunThroughAllPluginsConnectionChange();
            SubscribeForConnectionChangedEvent();
            return null;
        }

        public void Stop()
        {
            UnSunscribeToEvents();
        }

        private void UnSunscribeToEvents()
        {
            // Detaches both handlers before stopping the USB manager, so no report raised during
            // the stop reaches this object.
            NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;
            _selmetraUsbDevMgr.OnDeviceConnectionStatusChanged -= SelmetraUsbDevMgr_OnDeviceConnectionStatusChanged;
            _selmetraUsbDevMgr.Stop();
            SelmetraLogger.Logger.LogDebug("Invoked ISelmetraUSBDeviceManager Stop");
        }

        protected override void OnFreeManagedResource()
        {
            // A Wait with no timeout blocks until any running rescan releases the slot, so the
            // semaphore is not disposed while a rescan holds it.
            _semaphoreSlim.Wait();
            _semaphoreSlim.Release();
            _semaphoreSlim.Dispose();
        }

        protected override void OnFreeUnManagedResource() { }

        public bool IsStarted { get; set; }
    }
}
