/*
 * Discovers cameras reachable from this machine by scanning local network adapters, deriving or
 * recognising camera addresses, and probing them over HTTP or HTTPS. Adapters with the matching
 * DNS suffix yield a camera address one above the host's DHCP address; Wi-Fi adapters are matched
 * through their DHCP server address. Constructing an instance starts one SSDP listener thread per
 * local Wi-Fi address and a shared WinForms timer. On each tick the timer expires stale Wi-Fi
 * camera entries and sends search requests. The listener list, timer and last derived camera
 * address are static and shared by all instances, and StopThreads ends the cycle. Diagnostic dumps
 * of adapter details go through an optional line-writer delegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    /// <summary>
    /// Combines static discovery helpers with an instance that owns the SSDP listener and timer
    /// lifecycle; the static members can be called without constructing it.
    /// </summary>
    public class ClassGetIPCS
    {
        /// <summary>
        /// Sink for every WriteLine overload below; while it is null, all diagnostic output is
        /// silently dropped.
        /// </summary>
        private static SimpleDelegate<string> writeLine;
        /// <summary>
        /// Last camera address derived from a host DHCP address. It is overwritten as a side effect
        /// by IsAddressAttachedToGeminiUSBNetworkInterface, GetGeminiNetworkInterfaces and
        /// ShowNetworkInterfaces, so it reflects whichever of these ran last.
        /// </summary>
        private static IPAddress geminiIP;
        /// <summary>
        /// Resolved once in the constructor from the local host name and exposed read-only through
        /// HostEntry.
        /// </summary>
        private IPHostEntry hostEntry;
        private string hostName;
        /// <summary>
        /// Exposes the shared static address, so a value set here is seen by every caller and can
        /// be replaced by the next scan.
        /// </summary>
        public static IPAddress GeminiIP
        {
            get { return geminiIP; }
            set { geminiIP = value; }
        }
        /// <summary>
        /// Calls to this method are removed at compile time unless the DEBUG symbol is defined, so
        /// call sites cost nothing in release builds.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DumpDebugString(string msg)
        {
        }
        /// <summary>
        /// Static and shared across instances; StopThreads and the timer handler lock on it, and
        /// each entry corresponds to one local Wi-Fi address.
        /// </summary>
        private static List<SSDPListener> _ssdpListenerList = new List<SSDPListener>();
        /// <summary>
        /// Shared WinForms timer, so its Tick runs on the thread that pumps the message loop rather
        /// than on a pool thread.
        /// </summary>
        private static System.Windows.Forms.Timer _checkAvailableCamerasTimer = new System.Windows.Forms.Timer();
        private readonly System.Net.IPAddress multicastAddress = System.Net.IPAddress.Parse("239.255.255.250");
        private const int multicastPort = 1900;
        /// <summary>
        /// Formats only the Hours, Minutes, Seconds and Milliseconds components, so whole days are
        /// dropped; 1 day 2 h 3 min 4.005 s becomes "02:03:04.005".
        /// </summary>
        public static string GetTimespanString(TimeSpan span)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(span.Hours.ToString("00") +
                        ":" + span.Minutes.ToString("00") +
                        ":" + span.Seconds.ToString("00") +
                        "." + span.Milliseconds.ToString("000"));
            return sb.ToString();
        }
        /// <summary>
        /// Uses the 24-hour Hour property, so 2:05:09.007 PM formats as "14:05:09.007"; the date
        /// part is ignored.
        /// </summary>
        public static string GetTimestampString(DateTime timeVal)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(timeVal.Hour.ToString("00") +
                        ":" + timeVal.Minute.ToString("00") +
                        ":" + timeVal.Second.ToString("00") +
                        "." + timeVal.Millisecond.ToString("000"));
            return sb.ToString();
        }
        /// <summary>
        /// Null only if the DNS lookup in the constructor did not complete.
        /// </summary>
        public IPHostEntry HostEntry
        {
            get { return hostEntry; }
        }
        /// <summary>
        /// Resolves the local host entry, starts listeners for Wi-Fi addresses already present,
        /// then arms the 2000 ms timer that later adds listeners for new addresses and sends search
        /// requests.
        /// </summary>
        public ClassGetIPCS()
        {
            hostName = System.Net.Dns.GetHostName();
            hostEntry = Dns.GetHostEntry(hostName);
            createListenerThreads();
            _checkAvailableCamerasTimer.Tick += new EventHandler(checkAvailableCamerasTimerEventProcessor);
            _checkAvailableCamerasTimer.Interval = _timerInterval;
            _checkAvailableCamerasTimer.Start();
        }
        /// <summary>
        /// Stops and detaches the shared timer before stopping listeners, so no further tick can
        /// recreate listeners after the list is cleared.
        /// </summary>
        ~ClassGetIPCS()
        {
            if (_checkAvailableCamerasTimer != null) {
                _checkAvailableCamerasTimer.Stop();
                _checkAvailableCamerasTimer.Tick -= checkAvailableCamerasTimerEventProcessor;
                _checkAvailableCamerasTimer = null;
            }
            StopThreads();
        }

        /// <summary>
        /// Acts as a flag that only ever holds 0 or 1; any non-zero value makes the timer handler
        /// return without doing work.
        /// </summary>
        long _stopRequested = 0;
        /// <summary>
        /// Sets the stop flag first, so a tick arriving during shutdown does nothing. It then stops
        /// each listener under the list lock and empties the list, so later ticks would start from
        /// no listeners.
        /// </summary>
        public void StopThreads()
        {
            _stopRequested = 1;
            lock (_ssdpListenerList) {
                foreach (SSDPListener ssdpListener in _ssdpListenerList) {
                    if (ssdpListener != null) {
                        ssdpListener.StopThread();
                    }
                }
                _ssdpListenerList.Clear();
            }
        }

        /// <summary>
        /// Returns true when ipAddress equals the address one above a DHCP-assigned host address on
        /// any adapter whose DNS suffix contains the marker text. Any exception results in false.
        /// </summary>
        public static bool IsAddressAttachedToGeminiUSBNetworkInterface(string ipAddress)
        {
            bool result = false;
            try {
                IPGlobalProperties adapterProperties1 = IPGlobalProperties.GetIPGlobalProperties();
                NetworkInterface[] fixedNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                if ((fixedNetworkInterfaces == null) || (fixedNetworkInterfaces.Length < 1)) {
                    return result;
                }
                foreach (NetworkInterface adapter in fixedNetworkInterfaces) {
                    IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                    // Only adapters whose DNS suffix contains this text are treated as camera
                    // links; other adapters are skipped entirely.
                    if (adapterProperties.DnsSuffix.Contains("thermography.selmetra.local")) {
                        UnicastIPAddressInformationCollection unicastIPv4AddressCollection = adapterProperties.UnicastAddresses;
                        foreach (UnicastIPAddressInformation ipaddr in unicastIPv4AddressCollection) {
                            // Only addresses leased by DHCP are used, because the camera address
                            // is derived from the lease the camera hands out.
                            if (ipaddr.PrefixOrigin == PrefixOrigin.Dhcp) {

                                byte[] bytes = ipaddr.Address.GetAddressBytes();
                                bytes[3]++;
                                geminiIP = new IPAddress(bytes);

                                string GeminiIPString = geminiIP.ToString().ToUpper();
                                // Both sides are upper-cased before comparing, so letter case in
                                // the input does not matter; the break leaves only the inner
                                // address loop.
                                if (GeminiIPString.CompareTo(ipAddress.ToUpper()) == 0) {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            } catch {
            }
            return result;
        }


        /// <summary>
        /// Returns true when ipAddressParam equals a DHCP server of some Wi-Fi adapter and that
        /// server is the configured camera address. No HTTP probe is made because
        /// forceCommunicationCheck is false. Exceptions yield false.
        /// </summary>
        public static bool IsAddressAttachedToGeminiWifiHotspotNetworkInterface(string ipAddressParam)
        {
            bool result = false;
            try {
                IPGlobalProperties adapterProperties1 = IPGlobalProperties.GetIPGlobalProperties();
                NetworkInterface[] fixedNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                if ((fixedNetworkInterfaces == null) || (fixedNetworkInterfaces.Length < 1)) {

                    return result;
                }
                foreach (NetworkInterface adapter in fixedNetworkInterfaces) {
                    IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) {
                        IPAddressCollection dhcpServers = adapterProperties.DhcpServerAddresses;
                        foreach (IPAddress dhcpServerAddressItem in dhcpServers) {
                            // The server address must first equal GeminiCameraAddress and only
                            // then is compared with the caller's address, so a match requires both
                            // to be the same configured address.
                            if (ClassGetIPCS.isSelmetraCameraDHCPServerAddress(dhcpServerAddressItem.ToString(), false)) {
                                string ipAddress = dhcpServerAddressItem.ToString().ToUpper();
                                if (ipAddress.CompareTo(ipAddressParam.ToUpper()) == 0) {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Leaves the adapter loop too once a match is found, since the inner break
                    // only ends the DHCP server loop.
                    if (result) {
                        break;
                    }
                }
            } catch {

            }
            return result;
        }
        /// <summary>
        /// Builds the full list of reachable cameras from USB-style links, Wi-Fi access-point links
        /// and SSDP-discovered Wi-Fi cameras, in that order. isWiFi is reset to false and set only
        /// when an access-point camera answers. Each probed address can block for seconds because
        /// of the retry loops in the probe methods.
        /// </summary>
        public static Collection<SsdpDevice> GetGeminiNetworkInterfaces(ref bool isWiFi)
        {
            isWiFi = false;
            Collection<SsdpDevice> _geminiSsdpDevices = new Collection<SsdpDevice>();
            List<string> wifiCamerasIpAddressList = new List<string>();
            try {
                IPGlobalProperties adapterProperties1 = IPGlobalProperties.GetIPGlobalProperties();
                NetworkInterface[] fixedNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                // With no adapters, the SSDP-discovered cameras are not appended; the empty
                // collection is returned at once.
                if ((fixedNetworkInterfaces == null) || (fixedNetworkInterfaces.Length < 1)) {
                    ClassGetIPCS.WriteLine("  No network interfaces found.");
                    return _geminiSsdpDevices;
                }

                ClassGetIPCS.WriteLine("  Number of interfaces .................... : {0}", fixedNetworkInterfaces.Length);

                foreach (NetworkInterface adapter in fixedNetworkInterfaces) {
                    IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                    if (adapterProperties.DnsSuffix.Contains("thermography.selmetra.local")) {
                        UnicastIPAddressInformationCollection unicastIPv4AddressCollection = adapterProperties.UnicastAddresses;
                        foreach (UnicastIPAddressInformation ipaddr in unicastIPv4AddressCollection) {
                            if (ipaddr.PrefixOrigin == PrefixOrigin.Dhcp) {

                                byte[] bytes = ipaddr.Address.GetAddressBytes();
                                bytes[3]++;
                                geminiIP = new IPAddress(bytes);
                                // Tries plain HTTP first, which allows up to four 1 s attempts.
                                // Only if that fails is the HTTPS probe tried, which allows up to
                                // four 5 s attempts, so an absent camera here can cost about 24 s.
                                if (!ClassGetIPCS.isCameraConnected(geminiIP.ToString())) {
                                    if (ClassGetIPCS.isCameraConnected_RED(geminiIP.ToString())) {
                                        string cameraSerialNumber = "Non-authenticated";
                                        JsonCameraInfo_Rev3 cameraInfo = null;
                                        // A camera that answered the HTTPS probe is listed even if
                                        // this info request fails, in which case its serial stays
                                        // "Non-authenticated".
                                        if (getCamera_CamInfo("faketokenforthiscall", "https://" + geminiIP.ToString(), ref cameraInfo)) {
                                            cameraSerialNumber = cameraInfo.camera_serial_number;
                                        }
                                        SsdpDevice newDevice = new SsdpDevice();
                                        // An empty serial falls back to the camera address, so
                                        // CameraSerial is not left blank for listing.
                                        newDevice.CameraSerial = cameraSerialNumber != string.Empty ? cameraSerialNumber : geminiIP.ToString();
                                        newDevice.CommChannel = CameraCommChannel.USB;
                                        newDevice.Location = geminiIP.ToString();
                                        _geminiSsdpDevices.Add(newDevice);
                                    }
                                } else {
                                    JsonCameraInfo_Rev3 cameraInfo = null;
                                    // On the plain HTTP path a camera is listed only when its info
                                    // request succeeds; no placeholder serial is used here.
                                    if (getCamera_CamInfo(string.Empty, "http://" + geminiIP.ToString(), ref cameraInfo)) {
                                        string cameraSerialNumber = cameraInfo.camera_serial_number;
                                        SsdpDevice newDevice = new SsdpDevice();
                                        newDevice.CameraSerial = cameraSerialNumber != string.Empty ? cameraSerialNumber : geminiIP.ToString();
                                        newDevice.CommChannel = CameraCommChannel.USB;
                                        newDevice.Location = geminiIP.ToString();
                                        _geminiSsdpDevices.Add(newDevice);
                                    }
                                }
                            }
                        }
                    }
                    // Checked independently of the DNS-suffix branch, so a Wi-Fi adapter with that
                    // suffix is examined by both paths.
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) {
                        IPAddressCollection dhcpServers = adapterProperties.DhcpServerAddresses;
                        foreach (IPAddress dhcpServerAddressItem in dhcpServers) {
                            // Passing true adds a live HTTP probe on top of the address match, so
                            // only a responding access-point camera gets here.
                            if (isSelmetraCameraDHCPServerAddress(dhcpServerAddressItem.ToString(), true)) {
                                string cameraSerialNumber = string.Empty;
                                if (getCameraSerialNumber(string.Empty, "http://" + dhcpServerAddressItem.ToString(), ref cameraSerialNumber)) {
                                    SsdpDevice newDevice = new SsdpDevice();
                                    // An empty serial falls back to the DHCP server address, the
                                    // same rule as the USB path.
                                    newDevice.CameraSerial = cameraSerialNumber != string.Empty ? cameraSerialNumber : dhcpServerAddressItem.ToString();
                                    newDevice.CommChannel = CameraCommChannel.WIFI_AP;
                                    newDevice.Location = dhcpServerAddressItem.ToString();
                                    _geminiSsdpDevices.Add(newDevice);
                                    isWiFi = true;
                                } else {
                                    foreach (UnicastIPAddressInformation ipaddr in adapterProperties.UnicastAddresses) {
                                        if (ipaddr.PrefixOrigin == PrefixOrigin.Dhcp) {
                                            byte[] bytes = ipaddr.Address.GetAddressBytes();
                                            IPAddress cameraIPAddress = new IPAddress(bytes);
                                            wifiCamerasIpAddressList.Add(cameraIPAddress.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (NullReferenceException nrex) {
                // Only NullReferenceException is handled here; any other exception from the
                // adapter queries leaves the method and skips the SSDP merge below.
                ClassGetIPCS.WriteLine("Error: " + nrex.Message);
            }
            // Appends cameras found by the SSDP listeners after the directly probed ones; no
            // de-duplication against the entries above is done here.
            foreach (SsdpDevice newDevice in AvailableWifiCameras.getAvailableWifiCameras()) {
                _geminiSsdpDevices.Add(newDevice);
            }
            return _geminiSsdpDevices;
        }
        /// <summary>
        /// Milliseconds between timer ticks; the handler re-arms the timer only after its work
        /// finishes, so ticks never overlap.
        /// </summary>
        const int _timerInterval = 2000;
        /// <summary>
        /// Used both as the stale-entry age in seconds and as the pause in milliseconds at the
        /// start of each tick.
        /// </summary>
        const int _expiredEntryTime = 10;
        /// <summary>
        /// Periodic maintenance: picks up new Wi-Fi addresses, re-probes Wi-Fi cameras not
        /// refreshed for more than 10 s, then asks every listener to send an SSDP search. The timer
        /// is stopped for the duration and re-enabled at the end, so a slow probe delays the next
        /// tick instead of stacking ticks.
        /// </summary>
        private void checkAvailableCamerasTimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            // After StopThreads the handler returns before touching the timer, so it keeps ticking
            // but does no work.
            if (_stopRequested != 0) {
                return;
            }
            _checkAvailableCamerasTimer.Stop();
            ThreadPriority previousThreadPriority = Thread.CurrentThread.Priority;
            // Runs the probing at lowest priority and restores the previous priority afterwards,
            // so the change does not outlive the tick.
            Thread.CurrentThread.Priority = ThreadPriority.Lowest;

            Thread.Sleep(_expiredEntryTime);
            try {
                createListenerThreads();
                DateTime now = DateTime.Now;

                foreach (SsdpDevice ssdpDevice in AvailableWifiCameras.getAvailableWifiCameras()) {
                    // An entry last stamped 12 s ago gives 12 > 10 and is re-probed; one stamped 8
                    // s ago is left alone.
                    if ((now - ssdpDevice.TimeStamp).TotalSeconds > _expiredEntryTime) {
                        if (!isCameraConnected(ssdpDevice.Location)) {
                            // A camera that fails all four HTTP attempts is dropped; one that
                            // answers gets a fresh timestamp and is not re-probed for another 10
                            // s.
                            AvailableWifiCameras.Remove(ssdpDevice);
                        } else {
                            AvailableWifiCameras.UpdateTimeStamp(ssdpDevice.CameraSerial, DateTime.Now);
                        }
                    }
                }
                // Held so StopThreads cannot clear the list while search requests are being sent.
                lock (_ssdpListenerList) {
                    foreach (SSDPListener ssdpListener in _ssdpListenerList) {
                        if (ssdpListener != null) {
                            ssdpListener.sendSSDPSearchRequest();
                        }
                    }
                }
            } catch (SocketException ) {
            } catch (Exception) {
            }
            // Both catch blocks fall through to here, so the priority is restored and the timer
            // re-enabled even after a failure.
            Thread.CurrentThread.Priority = previousThreadPriority;
            _checkAvailableCamerasTimer.Enabled = true;
        }

        /// <summary>
        /// Adds a listener only for Wi-Fi addresses that have none yet, matched by Wifi_IPAddress.
        /// Repeated calls from each tick therefore start threads only for newly appeared addresses.
        /// </summary>
        private void createListenerThreads()
        {
            foreach (string hostAddr in getListofLocalWiFiNetworkAddresses()) {
                SSDPListener ssdpListener;
                bool doesListenerAlreadyExist = false;
                foreach (SSDPListener existingListener in _ssdpListenerList) {
                    if (existingListener.Wifi_IPAddress == hostAddr) {
                        doesListenerAlreadyExist = true;
                        break;
                    }
                }
                if (!doesListenerAlreadyExist) {
                    try {
                        ssdpListener = new SSDPListener();
                        // The listener is added to the list before its thread starts, so the next
                        // duplicate check already sees it.
                        _ssdpListenerList.Add(ssdpListener);
                        Thread thd = new Thread(() => {
                            ssdpListener.StartListening_Async(hostAddr);
                        });
                        thd.Name = "GeminiPlugIn.ClassGetIPCS.ListenerThread";
                        thd.Start();
                        // Spins until the new thread reports it is alive before moving on to the
                        // next address.
                        while (!thd.IsAlive) {
                        }
                    } catch (Exception) {
                    }
                }
            }
        }
        /// <returns>List<string> containing strings of local IP addresses</returns>
        private List<string> getListofLocalWiFiNetworkAddresses()
        {
            // Returns, as strings, the DHCP-assigned addresses of all Wi-Fi adapters; these are
            // the addresses the SSDP listeners bind to. An exception part-way returns whatever was
            // collected up to that point.
            List<string> localIpAddressList = new List<string>();
            try {
                IPGlobalProperties adapterProperties1 = IPGlobalProperties.GetIPGlobalProperties();
                NetworkInterface[] fixedNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (NetworkInterface adapter in fixedNetworkInterfaces) {
                    IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211) {
                        UnicastIPAddressInformationCollection unicastIPv4AddressCollection = adapterProperties.UnicastAddresses;
                        foreach (UnicastIPAddressInformation ipaddr in unicastIPv4AddressCollection) {
                            if (ipaddr.PrefixOrigin == PrefixOrigin.Dhcp) {
                                IPAddress foundCameraIPaddress = new IPAddress(ipaddr.Address.GetAddressBytes());
                                localIpAddressList.Add(foundCameraIPaddress.ToString());
                            }
                        }
                    }
                }
            } catch (Exception) {
            }
            return localIpAddressList;
        }
        /// <summary>The camera's own address on its USB network (appSetting GeminiCameraIPAddress, default 172.31.32.33).</summary>
        public static string GeminiCameraAddress
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["GeminiCameraIPAddress"] ?? "172.31.32.33"; }
        }
        /// <summary>
        /// Matches only when the upper-cased address equals the configured camera address. With
        /// forceCommunicationCheck true, an HTTP probe is also required; it runs only after the
        /// address matches, because &amp;&amp; short-circuits.
        /// </summary>
        public static bool isSelmetraCameraDHCPServerAddress(string ipAddress, bool forceCommunicationCheck)
        {
            return ((ipAddress.ToUpper().CompareTo(GeminiCameraAddress) == 0) && (!forceCommunicationCheck || isCameraConnected(ipAddress)));
        }
        /// <summary>
        /// Sends up to four GET requests with a 1000 ms timeout each and reports a camera only if a
        /// reply text contains "BTMode". An unreachable address therefore takes up to about 4 s,
        /// and any exception just consumes one attempt.
        /// </summary>
        public static bool isCameraConnected(string ipAddress)
        {
            bool result = false;
            for (int count = 4; count > 0; count--) {
                try {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + ipAddress + "/camera/settings?setting=BTMode");
                    request.ProtocolVersion = HttpVersion.Version10;
                    request.Method = "GET";
                    request.Timeout = 1000;

                    if (SendHttpRequestAndReceiveTextResponse(request).Contains("BTMode")) {
                        result = true;
                        break;
                    }
                } catch {
                }
            }
            return result;
        }
        /// <summary>
        /// Counts a camera as present when the HTTPS endpoint rejects the request as unauthorised.
        /// The 401 reply reaches here as the WebException message, such as "The remote server
        /// returned an error: (401) Unauthorized.", which SendHttpRequestAndReceiveTextResponse
        /// returns instead of a body. Four attempts at 5000 ms each give a worst case of about 20
        /// s.
        /// </summary>
        public static bool isCameraConnected_RED(string ipAddress)
        {
            bool result = false;
            for (int count = 4; count > 0; count--) {
                try {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://" + ipAddress + ":443/camera/settings");

                    request.Method = "POST";
                    request.Timeout = 5000;
                    request.ServerCertificateValidationCallback +=
                        delegate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
                        {
                            return true;
                        };

                    request.Headers.Add("Authenticate", "000000");

                    if (SendHttpRequestAndReceiveTextResponse(request).Contains("(401)")) {
                        result = true;
                        break;
                    }
                } catch {
                }
            }
            return result;
        }
        /// <summary>
        /// Resets the serial to empty first, so a failed call never leaves a stale value. Returns
        /// true only when the info request returned an object, and turns any exception into false.
        /// </summary>
        public static bool getCameraSerialNumber(string token, string ipAddress, ref string cameraSerialNumber)
        {
            bool retVal = false;
            cameraSerialNumber = string.Empty;
            try {
                JsonCameraInfo_Rev3 devInfoJSON = GeminiCamera.GetCameraInfo_Rev3_static(token, ipAddress);

                if (devInfoJSON != null) {
                    retVal = true;
                    cameraSerialNumber = devInfoJSON.camera_serial_number;
                }
            } catch {
            }
            return retVal;
        }
        /// <summary>
        /// Same contract as getCameraSerialNumber but hands back the whole info object; cameraInfo
        /// is null whenever the result is false.
        /// </summary>
        public static bool getCamera_CamInfo(string token, string ipAddress, ref JsonCameraInfo_Rev3 cameraInfo)
        {
            bool retVal = false;
            cameraInfo = null;
            try {
                JsonCameraInfo_Rev3 devInfoJSON = GeminiCamera.GetCameraInfo_Rev3_static(token, ipAddress);

                if (devInfoJSON != null) {
                    retVal = true;
                    cameraInfo = devInfoJSON;
                }
            } catch {
            }
            return retVal;
        }
        /// <summary>Sends a http request, and for receives the response in text format</summary>
        /// <param name="req">The HttpWebRequest to send</param>
        /// <remarks>
        /// Returns the body of the http response. The request must be POST or any other type
        /// that has a response body containing text.
        /// </remarks>
        static string SendHttpRequestAndReceiveTextResponse(HttpWebRequest req)
        {
            try {

                // Asks for JSON, but the body is returned as raw text either way; callers only
                // search it for substrings.
                req.Accept = "application/json";

                string retVal = String.Empty;
                try {
                    // Returns the trimmed body on success. A timeout gives an empty string, and an
                    // HTTP error status gives the exception message, which lets callers detect
                    // codes such as 401. The ArgumentNullException thrown here is caught by the
                    // outer handler, so a null response also gives an empty string.
                    using (WebResponse response = req.GetResponse()) {
                        if (response == null) {
                            throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                        }

                        //read all the text (hopefully UTF8?)
                        using (StreamReader sr = new StreamReader(response.GetResponseStream())) {
                            retVal = sr.ReadToEnd().Trim();
                            response.Close();
                            sr.Close();
                        }
                    }
                } catch (TimeoutException) {
                } catch (WebException wex) {
                    // The message also goes to the console, regardless of whether a writeLine sink
                    // is set.
                    Console.WriteLine(wex.Message);
                    retVal = wex.Message;
                }
                return retVal;
            } catch (Exception) {
            }
            return String.Empty;
        }



        /// <summary>
        /// Forwards to the sink only when both the sink and the text are non-null.
        /// </summary>
        private static void WriteLine(string value)
        {
            if ((writeLine != null) && (value != null)) {
                writeLine(value);
            }
        }
        /// <summary>
        /// With zero arguments the format string is passed through as literal text, so braces in it
        /// are not parsed. A null format or a null argument array drops the line.
        /// </summary>
        private static void WriteLine(string format, params object[] args)
        {
            if ((args != null) && (format != null)) {
                WriteLine((args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args));
            }
        }

        /// <summary>
        /// Emits an empty line, used as a separator between adapter blocks.
        /// </summary>
        private static void WriteLine()
        {
            WriteLine(string.Empty);
        }
        /// <summary>
        /// code from: http://msdn.microsoft.com/en-us/library/system.net.networkinformation.networkinterface.getallnetworkinterfaces.aspx
        /// </summary>
        public static void ShowNetworkInterfaces()
        {
            // Writes a per-adapter report through the writeLine sink. As a side effect it updates
            // the shared GeminiIP for each DHCP address on a matching-suffix adapter, using the
            // same add-one-to-last-byte rule as discovery. Only NullReferenceException is caught.
            try {
                IPGlobalProperties adapterProperties1 = IPGlobalProperties.GetIPGlobalProperties();
                NetworkInterface[] fixedNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                ClassGetIPCS.WriteLine("Interface information for {0}.{1}     ", adapterProperties1.HostName, adapterProperties1.DomainName);
                if ((fixedNetworkInterfaces == null) || (fixedNetworkInterfaces.Length < 1)) {
                    ClassGetIPCS.WriteLine("  No network interfaces found.");
                    return;
                }
                ClassGetIPCS.WriteLine("  Number of interfaces .................... : {0}", fixedNetworkInterfaces.Length);
                foreach (NetworkInterface adapter in fixedNetworkInterfaces) {
                    IPInterfaceProperties adapterProperties = adapter.GetIPProperties();
                    ClassGetIPCS.WriteLine();
                    ClassGetIPCS.WriteLine(adapter.Description);
                    ClassGetIPCS.WriteLine(String.Empty.PadLeft(adapter.Description.Length, '='));
                    ClassGetIPCS.WriteLine("  Interface type .......................... : {0}", adapter.NetworkInterfaceType);
                    ClassGetIPCS.WriteLine("  Physical Address ........................ : {0}", adapter.GetPhysicalAddress().ToString());
                    ClassGetIPCS.WriteLine("  Operational status ...................... : {0}", adapter.OperationalStatus);

                    if (adapterProperties.DnsSuffix.Contains("thermography.selmetra.local")) {

                        UnicastIPAddressInformationCollection unicastIPv4AddressCollection = adapterProperties.UnicastAddresses;
                        foreach (UnicastIPAddressInformation ipaddr in unicastIPv4AddressCollection) {
                            if (ipaddr.PrefixOrigin == PrefixOrigin.Dhcp) {

                                byte[] bytes = ipaddr.Address.GetAddressBytes();
                                bytes[3]++;
                                geminiIP = new IPAddress(bytes);
                                ClassGetIPCS.WriteLine(" ");
                                ClassGetIPCS.WriteLine("--------------------------------------------------");
                                ClassGetIPCS.WriteLine("Found Gemini IP address: " + geminiIP.ToString());
                                ClassGetIPCS.WriteLine("--------------------------------------------------");
                                ClassGetIPCS.WriteLine(" ");
                            }
                        }
                    }

                    // Builds "IPv4", "IPv6" or "IPv4 IPv6" from the supported protocol components;
                    // it stays empty if neither is supported.
                    string versions = String.Empty;
                    if (adapter.Supports(NetworkInterfaceComponent.IPv4)) {
                        versions = "IPv4";
                    }
                    if (adapter.Supports(NetworkInterfaceComponent.IPv6)) {
                        if (versions.Length > 0) {
                            versions += " ";
                        }
                        versions += "IPv6";
                    }
                    ClassGetIPCS.WriteLine("  IP version .............................. : {0}", versions);
                    ClassGetIPCS.ShowIPAddresses(adapterProperties);

                    // The following information is not useful for loopback adapters.
                    if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback) {
                        continue;
                    }
                    ClassGetIPCS.WriteLine("  DNS suffix .............................. : {0}", adapterProperties.DnsSuffix);

                    // IPv4 properties are read only when the adapter supports IPv4, since they do
                    // not apply otherwise.
                    if (adapter.Supports(NetworkInterfaceComponent.IPv4)) {
                        IPv4InterfaceProperties ipv4 = adapterProperties.GetIPv4Properties();
                        if (ipv4 != null) {
                            ClassGetIPCS.WriteLine("  MTU...................................... : {0}", ipv4.Mtu);
                            if (ipv4.UsesWins) {
                                IPAddressCollection winsServers = adapterProperties.WinsServersAddresses;
                                if (winsServers.Count > 0) {
                                    ClassGetIPCS.WriteLine("  WINS Servers ............................ :", winsServers.Count);

                                    IEnumerator<IPAddress> enumerator = winsServers.GetEnumerator();
                                    ClassGetIPCS.WriteLine("IEnumerator: {0}", enumerator.MoveNext());
                                }
                            }
                        }
                    }

                    ClassGetIPCS.WriteLine("  DNS enabled ............................. : {0}", adapterProperties.IsDnsEnabled);
                    ClassGetIPCS.WriteLine("  Dynamically configured DNS .............. : {0}", adapterProperties.IsDynamicDnsEnabled);
                    ClassGetIPCS.WriteLine("  Receive Only ............................ : {0}", adapter.IsReceiveOnly);
                    ClassGetIPCS.WriteLine("  Multicast ............................... : {0}", adapter.SupportsMulticast);
                    ClassGetIPCS.WriteLine();
                }
            }
            catch (NullReferenceException nrex) {
                ClassGetIPCS.WriteLine("Error: " + nrex.Message);
            }
        }

        /// <summary>
        /// Prints DNS servers, then anycast, multicast and unicast addresses, each group guarded
        /// against a null collection and followed by a blank line.
        /// </summary>
        public static void ShowIPAddresses(IPInterfaceProperties adapterProperties)
        {
            IPAddressCollection dnsServers = adapterProperties.DnsAddresses;
            if (dnsServers != null) {
                foreach (IPAddress dns in dnsServers) {
                    ClassGetIPCS.WriteLine("  DNS Servers ............................. : {0}", dns.ToString());
                }
            }

            IPAddressInformationCollection anycastGroup = adapterProperties.AnycastAddresses;
            if (anycastGroup != null) {
                foreach (IPAddressInformation anycast in anycastGroup) {
                    ClassGetIPCS.WriteLine("  Anycast Address .......................... : {0} {1} {2}",
                        anycast.Address,
                        anycast.IsTransient ? "Transient" : string.Empty,
                        anycast.IsDnsEligible ? "DNS Eligible" : string.Empty);
                }
                ClassGetIPCS.WriteLine();
            }

            MulticastIPAddressInformationCollection multicastGroup = adapterProperties.MulticastAddresses;
            if (multicastGroup != null) {
                foreach (IPAddressInformation multicast in multicastGroup) {
                    ClassGetIPCS.WriteLine("  Multicast Address ....................... : {0} {1} {2}",
                        multicast.Address,
                        multicast.IsTransient ? "Transient" : string.Empty,
                        multicast.IsDnsEligible ? "DNS Eligible" : string.Empty);
                }
                ClassGetIPCS.WriteLine();
            }
            UnicastIPAddressInformationCollection unicastGroup = adapterProperties.UnicastAddresses;
            if (unicastGroup != null) {
                // Format used for the lifetime lines below; it prints a long weekday and month
                // date with a 12-hour time, despite the variable name.
                String UTC = "dddd, MMMM dd, yyyy  hh:mm:ss tt";
                foreach (UnicastIPAddressInformation uniCast in unicastGroup) {

                    ClassGetIPCS.WriteLine("  Unicast Address ......................... : {0}", uniCast.Address);
                    ClassGetIPCS.WriteLine("     Prefix Origin ........................ : {0}", uniCast.PrefixOrigin);
                    ClassGetIPCS.WriteLine("     Suffix Origin ........................ : {0}", uniCast.SuffixOrigin);
                    ClassGetIPCS.WriteLine("     Duplicate Address Detection .......... : {0}",
                            uniCast.DuplicateAddressDetectionState);
                    // Lifetimes are seconds remaining, so each is turned into an absolute local
                    // time by adding it to now; a DHCP lease lifetime of 86400 s prints as 24
                    // hours from now.
                    DateTime utcDateTime = DateTime.UtcNow + TimeSpan.FromSeconds(uniCast.AddressValidLifetime);
                    utcDateTime = utcDateTime.ToLocalTime();
                    ClassGetIPCS.WriteLine("     Valid Life Time ...................... : {0}",
                            utcDateTime.ToString(UTC, CultureInfo.CurrentCulture));
                    utcDateTime = DateTime.UtcNow + TimeSpan.FromSeconds(uniCast.AddressPreferredLifetime);
                    utcDateTime = utcDateTime.ToLocalTime();
                    ClassGetIPCS.WriteLine("     Preferred life time .................. : {0}",
                            utcDateTime.ToString(UTC, CultureInfo.CurrentCulture));
                    utcDateTime = DateTime.UtcNow + TimeSpan.FromSeconds(uniCast.DhcpLeaseLifetime);
                    utcDateTime = utcDateTime.ToLocalTime();
                    ClassGetIPCS.WriteLine("     DHCP Leased Life Time ................ : {0}", utcDateTime.ToString(UTC, CultureInfo.CurrentCulture));


                }
                ClassGetIPCS.WriteLine();
            }
        }

        /// <summary>
        /// Numbers entries from 1 and prints every address in AddressList without filtering by
        /// address family. A null entry prints nothing.
        /// </summary>
        internal static void ShowIpv4Address(IPHostEntry hostEntry)
        {
            if (hostEntry != null) {
                int count = 0;
                foreach (IPAddress ipAddr in hostEntry.AddressList) {
                    ClassGetIPCS.WriteLine("IP(IPV4) #" + (++count).ToString() + ": " + ipAddr.ToString());
                }
            }
        }
    }
}
