/*
 * Discovers devices over SSDP on one local address. StartListening_Async binds a UDP socket there,
 * multicasts a search and then blocks while it receives answers, until StopThread is called from
 * another thread and closes the socket. Each datagram goes to ParseResponse, and each device it
 * yields is added to AvailableWifiCameras with its timestamp. The socket is shared through
 * _client, which is how sendSSDPSearchRequest repeats the search and StopThread reaches the
 * socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    /// <summary>
    /// Finds cameras on one local network address with SSDP: sends M-SEARCH requests to
    /// 239.255.255.250:1900 and adds every device that answers with a LOCATION to
    /// AvailableWifiCameras (as a Wi-Fi infrastructure camera).
    /// </summary>
    public class SSDPListener
    {
        private static readonly IPEndPoint MulticastEndPoint = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900);
        private const string SearchRequest = "M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: 3\r\nST: ssdp:all\r\n\r\n";

        private UdpClient _client;
        private volatile bool _stop;

        public string Wifi_IPAddress { get; private set; }

        /// <summary>Listens on the given local address until StopThread; runs on the caller's thread.</summary>
        public void StartListening_Async(string localAddress)
        {
            Wifi_IPAddress = localAddress;
            _stop = false;
            // Port 0 lets the system choose a free port, and answers come back to that port rather
            // than to port 1900.
            using (UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Parse(localAddress), 0)))
            {
                // Set before the first search, because sendSSDPSearchRequest and StopThread reach
                // the socket only through this field.
                _client = client;
                sendSSDPSearchRequest();
                while (!_stop)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] datagram;
                    try
                    {
                        // Blocks until a datagram arrives. Once StopThread closes the socket this
                        // call throws, and either caught exception ends the loop.
                        datagram = client.Receive(ref from);
                    }
                    catch (SocketException)
                    {
                        break;
                    }
                    catch (ObjectDisposedException)
                    {
                        break;
                    }
                    SsdpDevice device = ParseResponse(Encoding.ASCII.GetString(datagram));
                    if (device != null)
                    {
                        AvailableWifiCameras.Add(device);
                        AvailableWifiCameras.UpdateTimeStamp(device.CameraSerial, device.TimeStamp);
                    }
                }
                // Cleared before the using block disposes the socket, so later searches and stops
                // find no client and do nothing.
                _client = null;
            }
        }

        public void sendSSDPSearchRequest()
        {
            // Read once so that the null check and Send act on the same client, even if the
            // listener clears the field meanwhile.
            UdpClient client = _client;
            if (client != null)
            {
                byte[] request = Encoding.ASCII.GetBytes(SearchRequest);
                client.Send(request, request.Length, MulticastEndPoint);
            }
        }

        public void StopThread()
        {
            _stop = true;
            UdpClient client = _client;
            if (client != null)
            {
                client.Close();
            }
        }

        /// <summary>
        /// A device from an SSDP answer: Location is the host of its LOCATION header and the serial
        /// the uuid of its USN header ("uuid:SERIAL::..."); null without a LOCATION.
        /// </summary>
        public static SsdpDevice ParseResponse(string response)
        {
            string location = null, serial = null;
            foreach (string raw in response.Split('\n'))
            {
                string line = raw.Trim();
                int colon = line.IndexOf(':');
                // Skips lines without a header name, such as the status line "HTTP/1.1 200 OK".
                // Trim has already dropped each trailing \r.
                if (colon <= 0)
                {
                    continue;
                }
                string name = line.Substring(0, colon).Trim().ToUpperInvariant();
                string value = line.Substring(colon + 1).Trim();
                if (name == "LOCATION")
                {
                    Uri uri;
                    location = Uri.TryCreate(value, UriKind.Absolute, out uri) ? uri.Host : value;
                }
                else if (name == "USN")
                {
                    // "uuid:ABC123::upnp:rootdevice" becomes "ABC123". A later USN or LOCATION
                    // line overwrites an earlier one.
                    serial = value.StartsWith("uuid:", StringComparison.OrdinalIgnoreCase) ? value.Substring(5) : value;
                    int end = serial.IndexOf("::", StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        serial = serial.Substring(0, end);
                    }
                }
            }
            if (string.IsNullOrEmpty(location))
            {
                return null;
            }
            // Without a USN, the host also serves as the serial.
            return new SsdpDevice
            {
                Location = location,
                CameraSerial = serial ?? location,
                CommChannel = CameraCommChannel.WIFI_INFRASTRUCTURE,
                TimeStamp = DateTime.Now
            };
        }
    }
}
