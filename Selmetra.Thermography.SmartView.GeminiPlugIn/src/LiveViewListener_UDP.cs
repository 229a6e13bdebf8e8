/*
 * Subscribes to a camera's UDP live-view stream, reassembles frames from its datagrams and raises
 * ImageReceived for each decoded image. StartListening finds a local IPv4 address that reaches the
 * camera, binds UDP port 64501, asks the camera by HTTP PUT to stream there, loops until
 * StopThread, then asks it to stop. Asynchronous receive callbacks enqueue only datagrams from the
 * camera's address, and the loop drains that queue into HandlePacket on the listening thread. In
 * _frameBuffer a start datagram creates a frame entry, sequence datagrams fill it, and a stop
 * datagram triggers the integrity check, decoding and pruning.
 */
using Selmetra.Thermography.IRAccess.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Runtime.Serialization.Json;
using System.Linq;
using System.Security.Cryptography;
using System.Net.Http;
using System.Net.NetworkInformation;
using JsonResponse = Selmetra.Thermography.SmartView.GeminiPlugIn.GeminiCamera.JsonResponse;
using BriviFen.Utils;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    /// <summary>
    /// The receive callbacks and the listening thread share _receivingUdpClient and
    /// _incomingDatagramQueue; _frameBuffer and the overlay size cache are touched only from
    /// HandlePacket, on the listening thread.
    /// </summary>
    public class LiveViewListener_UDP : ILiveViewListener
    {
        /// <summary>
        /// Bound in StartListening and set back to null once closed; the receive callback stops
        /// re-arming when it sees null.
        /// </summary>
        private UdpClient _receivingUdpClient;

        /// <summary>
        /// Holds the address StartListening extracted from the engine's URL; IsFromCamera re-parses
        /// it to filter incoming datagrams.
        /// </summary>
        public string RemoteCamera_IPAddress { get; set; }
        public Socket RemoteCamera_Listening_Socket { get; set; }

        private GeminiCamera _engine = null;

        // Member to stop remote camera listening in either multicast or SOAP modes
        private volatile bool _stopThread;

        // Camera mode
        private bool _inRemoteMode = false;
        /// <summary>
        /// While true, the listening loop sends a keep-alive through the engine roughly every 6
        /// seconds.
        /// </summary>
        public bool InRemoteMode { get { return _inRemoteMode; } set { _inRemoteMode = value; } }

        // Size of the GUI overlay bitmap, -1 while unknown
        private int _guiOverlayBitmapWidth = -1;
        private int _guiOverlayBitmapHeight = -1;

        /// <summary>
        /// Hands datagrams from the receive callbacks, which run on thread-pool threads, to the
        /// listening loop, its only consumer.
        /// </summary>
        private ConcurrentQueue<byte[]> _incomingDatagramQueue = new ConcurrentQueue<byte[]>();

        // Configuration states for UDP
        private const string UDP_START_SEQUENCE = "FLUKEGEMINIFRAMESTART";
        private const string UDP_STOP_SEQUENCE = "FLUKEGEMINIFRAMESTOP";
        /// <summary>
        /// Each START/STOP pair brackets a decimal field in the datagram text, read by
        /// TryParseField; the frame start and stop sequences instead tag the first and last
        /// datagram of a frame.
        /// </summary>
        private const string UDP_SEQUENCE_INDEX_START = "SEQUENCESTART";
        private const string UDP_SEQUENCE_INDEX_STOP = "SEQUENCESTOP";
        /// <summary>
        /// The 32 characters after STARTSHA1 in a start datagram are stored as the frame's received
        /// hash.
        /// </summary>
        private const string STARTSHA1 = "STARTSHA1";
        private const string ENDSHA1 = "ENDSHA1";
        private const string UDP_SEQUENCE_FRAME_NUMBER_START = "FRAMENUMBERSTART";
        private const string UDP_SEQUENCE_FRAME_NUMBER_STOP = "FRAMENUMBERSTOP";
        private const string UDP_FRAME_TYPE_START = "FRAMETYPESTART";
        private const string UDP_FRAME_TYPE_STOP = "FRAMETYPESTOP";


        /// <summary>
        /// Frames still being reassembled, keyed by the camera's frame number; a later start
        /// datagram with the same number replaces the entry.
        /// </summary>
        private Dictionary<int, Frame> _frameBuffer = new Dictionary<int, Frame>();
        private int _totalFrameCounter = 0;

        #region ImageReceivedHandler

        /// <summary>
        /// Raised from HandlePacket, so handlers run on the thread that called StartListening.
        /// </summary>
        public event ImageReceivedEventHandler ImageReceived;

        #endregion

        public LiveViewListener_UDP()
        {

        }

        ~LiveViewListener_UDP()
        {
        }

        /// <summary>
        /// Only sets the flag; the loop notices it after its current pass (at most 51 datagrams
        /// plus a 5 ms sleep), then sends the stop request and closes the socket before
        /// StartListening returns.
        /// </summary>
        public void StopThread()
        {
            _stopThread = true;
        }

        /// <summary>
        /// Blocks until StopThread is called, so it needs its own thread. Exceptions from parsing
        /// the address, the DNS lookup or binding the port reach the caller; anything thrown later,
        /// including a failed HTTP request, is written to the console and the UDP client is still
        /// closed.
        /// </summary>
        public void StartListening(GeminiCamera engine)
        {
            _engine = engine;

            #region Subscribe to UDP camera live feed

            string address = _engine.IpAddress;

            // get the string out of the url...
            if (address.ToUpper().StartsWith("HTTP://"))
            {
                string[] splitées = address.Split(':');
                if (splitées.Length > 1)
                {
                    address = splitées[1].TrimStart('/');
                }
            }

            RemoteCamera_IPAddress = address;
            int UDP_BROADCAST_PORT = 64501;
            IPAddress camIpAddress = IPAddress.Parse(address);
            // Only handle IPV4
            IPHostEntry localhost = Dns.GetHostEntry(Dns.GetHostName());

            string[] loopBreakTarget = address.Split('.');

            List<IPAddress> localIpAddress = new List<IPAddress>();
            IPAddress foundIPAddress = null;
            foreach (IPAddress ip in localhost.AddressList)
            {
                if (AddressFamily.InterNetwork == ip.AddressFamily)
                {
                    string[] localIpString = ip.ToString().Split('.');

                    bool fail = true;
                    int i;
                    for (i = 0; i < localIpString.Length; i++)
                    {
                        if (localIpString[i].CompareTo(loopBreakTarget[i]) != 0)
                        {
                            fail = false;
                            break;
                        }
                    }

                    if (fail == false)  // ip check passed
                    {
                        if (localIpString.Length - 1 == i)
                        {

                            foundIPAddress = ip;
                            break;
                        }

                    }
                }
            }
            // Reached when no address shares the camera's first three octets. A connected UDP
            // socket sends no packet, but its LocalEndPoint gives the address used below. If this
            // fails too, foundIPAddress stays null, the ToString call in the try throws, and
            // StartListening ends through its catch without streaming.
            if (foundIPAddress == null)
            {
                // Let the routing table pick the local address that reaches the camera
                try
                {
                    using (Socket routeSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                    {
                        routeSocket.Connect(camIpAddress, UDP_BROADCAST_PORT);
                        foundIPAddress = ((IPEndPoint)routeSocket.LocalEndPoint).Address;
                    }
                }
                catch (SocketException)
                {
                }
            }
            localIpAddress.Add(foundIPAddress);

            #endregion

            // Created before the try, so failing to bind port 64501 propagates to the caller and
            // no request reaches the camera.
            _receivingUdpClient = new UdpClient(UDP_BROADCAST_PORT);
            _receivingUdpClient.Client.ReceiveTimeout = 5000;

            try
            {
                #region Tell camera to start streaming live view

                // Names this host's address and port as the stream destination; the OFF request
                // further down repeats them.
                JsonLiveViewSubscription json_req = new JsonLiveViewSubscription("ON", foundIPAddress.ToString(), UDP_BROADCAST_PORT.ToString(), "0");
                HttpWebRequest startreq = (HttpWebRequest)WebRequest.Create("http://" + camIpAddress.ToString() + "/camera/udp_broadcast");

                string authToken = _engine.CameraCommsToken;
                // With a token the request carries a bearer header and uses HTTP/1.1; without one
                // it falls back to HTTP/1.0.
                if (!string.IsNullOrEmpty(authToken))
                {
                    startreq.Headers.Add("Authorization", String.Format("Bearer {0}", authToken));
                    startreq.ProtocolVersion = HttpVersion.Version11; //Solves 417 Error
                }
                else
                {
                    startreq.ProtocolVersion = HttpVersion.Version10;
                }

                startreq.Method = "PUT";

                // The response text is read but streaming proceeds whatever it says; only an
                // exception, such as an HTTP error status, skips the loop and lands in the catch
                // below.
                SendHttpRequestWithJsonAndReceiveStringResponse(startreq, json_req).ToUpper().Contains("SUCCESS");

                // start receiving async
                try
                {
                    // Arms the first asynchronous receive; each callback re-arms the next, so
                    // datagrams keep arriving while this thread processes them.
                    _receivingUdpClient.BeginReceive(udp_AsyncCallback, this);
                }
                catch (Exception)
                {
                }

                DateTime lastKeepAliveSentTime = DateTime.Now;

                // Begin receiving UDP datagram from the Gemini Infrared camera.
                while (!_stopThread)
                {
                    // Drains at most 51 datagrams per pass (the break fires when loopCount reaches
                    // 51) before sleeping, so the stop flag and keep-alive timer are still checked
                    // under heavy traffic.
                    int loopCount = 0;
                    while (_incomingDatagramQueue.Count > 0)
                    {
                        byte[] datagram = null;

                        // This loop is the only consumer, so with Count above zero TryDequeue
                        // yields a datagram.
                        _incomingDatagramQueue.TryDequeue(out datagram);

                        HandlePacket(datagram);

                        // break to relinquish time slice
                        loopCount++;
                        if (loopCount > 50)
                        {
                            break;
                        }
                    }

                    Thread.Sleep(5);

                    // Keep-alives go out only in remote mode, once more than 6000 ms have passed;
                    // outside it the timestamp stays current, so entering remote mode waits a full
                    // 6 seconds before the first one.
                    if (InRemoteMode)
                    {
                        TimeSpan tsElapsed = DateTime.Now - lastKeepAliveSentTime;
                        if (tsElapsed.TotalMilliseconds > 6000)
                        {
                            _engine.SendKeepAlive();
                            lastKeepAliveSentTime = DateTime.Now;
                        }

                    }
                    else
                    {
                        lastKeepAliveSentTime = DateTime.Now;
                    }
                }

                #endregion

                #region Tell camera to stop streaming live view

                // Sent only after a normal loop exit; if the ON request or the loop threw, no OFF
                // request goes out.
                json_req = new JsonLiveViewSubscription("OFF", foundIPAddress.ToString(), UDP_BROADCAST_PORT.ToString(), "0");
                HttpWebRequest stopreq = (HttpWebRequest)WebRequest.Create("http://" + camIpAddress.ToString() + "/camera/udp_broadcast");
                authToken = _engine.CameraCommsToken;
                if (!string.IsNullOrEmpty(authToken))
                {
                    stopreq.Headers.Add("Authorization", String.Format("Bearer {0}", authToken));
                    stopreq.ProtocolVersion = HttpVersion.Version11; //Solves 417 Error
                }
                else
                {
                    stopreq.ProtocolVersion = HttpVersion.Version10;
                }

                stopreq.Method = "PUT";

                SendHttpRequestWithJsonAndReceiveStringResponse(stopreq, json_req).Contains("SUCCESS");

                #endregion
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                // Nulling the client after closing it is what the receive callback checks before
                // re-arming.
                if (_receivingUdpClient != null)
                {
                    _receivingUdpClient.Close();
                    _receivingUdpClient = null;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each completed receive. It reads the client through the
        /// state object, re-arms the receive before enqueuing so the next datagram can land
        /// meanwhile, and drops empty datagrams, failed receives (datagram stays null) and anything
        /// not sent from the camera's address.
        /// </summary>
        public void udp_AsyncCallback(IAsyncResult ar)
        {
            LiveViewListener_UDP camera = (LiveViewListener_UDP)ar.AsyncState;
            UdpClient client = camera._receivingUdpClient;
            if (client == null)
            {
                return;      // this could happen if the UdpClient client is closed when BeginReceive is pending
            }

            IPEndPoint remoteEP = null;       //IPEndPoint object will allow us to read datagrams sent from any source.
            byte[] datagram = null;

            try
            {
                datagram = client.EndReceive(ar, ref remoteEP);
            }
            catch
            {
            }

            try
            {
                // A throw here, such as on a closed client, is swallowed and ends the receive
                // chain.
                client.BeginReceive(udp_AsyncCallback, camera);
            }
            catch
            {
            }

            if (datagram != null && datagram.Length != 0 && IsFromCamera(remoteEP))
            {
                _incomingDatagramQueue.Enqueue(datagram);
            }
        }

        /// <summary>
        /// True only when the sender's address equals the parsed camera address; a null endpoint or
        /// an unparseable RemoteCamera_IPAddress gives false, and the sender's port is not
        /// compared.
        /// </summary>
        private bool IsFromCamera(IPEndPoint remoteEP)
        {
            IPAddress cameraAddress;
            return remoteEP != null
                && IPAddress.TryParse(RemoteCamera_IPAddress, out cameraAddress)
                && remoteEP.Address.Equals(cameraAddress);
        }

        /// <summary>
        /// Finds the first position where the chars of searchdata match consecutive bytes of
        /// databuffer by numeric value. On a partial match the outer loop restarts one past the
        /// previous start (start = a, then start++). Example: searching "ab" in the bytes of "xaab"
        /// fails at 1, matches at 2 and returns 2. A match cut off by the buffer's end is not
        /// counted.
        /// </summary>
        private int IndexOf(byte[] databuffer, char[] searchdata)
        {
            int index = -1;                    //returns -1 if array is not found in data[] 
            int i = 0;                         //index for sequence of chars to search for
            int a = 0;                         //index for bytes in data[] array
            int datasize = databuffer.Length;
            int searchdatasize = searchdata.Length;

            int start = 0;
            for (; start < datasize; start = a, start++)
            {
                a = start;
                for (; start < datasize && i < searchdatasize && databuffer[start] == searchdata[i]; start++, i++) ;
                if (i == searchdatasize)
                {
                    index = a;                             //return first index of occurence
                    break;
                }
                i = 0;
            }
            return index;
        }

        /// <summary>
        /// Reads the integer between the first occurrence of startMarker and the first occurrence
        /// of stopMarker; "FRAMENUMBERSTART42FRAMENUMBERSTOP" gives 42. Returns false with value 0
        /// when either marker is missing, the stop marker comes before the end of the start marker,
        /// or the text between is not an integer.
        /// </summary>
        private static bool TryParseField(string text, string startMarker, string stopMarker, out int value)
        {
            value = 0;
            int start = text.IndexOf(startMarker);
            int end = text.IndexOf(stopMarker);
            if (start == -1 || end == -1)
            {
                return false;
            }
            start += startMarker.Length;
            if (end < start)
            {
                return false;
            }
            return int.TryParse(text.Substring(start, end - start), out value);
        }

        /// <summary>
        /// Classifies a datagram by its markers, checking frame start first, then frame stop, then
        /// sequence data; a datagram matching none is ignored. Malformed datagrams return before
        /// _frameBuffer is touched.
        /// </summary>
        private void HandlePacket(byte[] datagram)
        {
            string udpString = string.Empty;
            StringBuilder sb = new StringBuilder(datagram.Length);
            // Each byte becomes the char with the same numeric value, so string positions equal
            // byte positions; the payload offset found in the string later indexes the byte array
            // directly.
            foreach (byte b in datagram)
            {
                var c = Convert.ToChar(b);
                sb.Append(c);
            }

            udpString = sb.ToString();

            if (udpString.Contains(UDP_START_SEQUENCE))
            {
                int frameNumber;
                if (!TryParseField(udpString, UDP_SEQUENCE_FRAME_NUMBER_START, UDP_SEQUENCE_FRAME_NUMBER_STOP, out frameNumber))
                {
                    return;   // Discard errant packets
                }

                Frame fr = new Frame();
                fr.FrameNumber = frameNumber;
                fr.FrameIsCompleteAndValid = false;
                // The start datagram itself is kept at index 0 of the reconstruction buffer.
                fr.ReconstructFrameBuffer[0] = datagram;

                // Get the expected datagram count
                int startpoint = udpString.IndexOf('#') + 1;
                // The expected datagram count lies after the first '#' and ends one character
                // before STARTSHA1. Example: "#12#STARTSHA1" gives startpoint 1 and endpoint 3, so
                // Substring(1, 2) is "12". A missing '#' makes startpoint 0 and a missing
                // STARTSHA1 makes endpoint -2, both rejected below.
                int endpoint = udpString.IndexOf(STARTSHA1) - 1;
                int u8ExpectedDatagrams;
                if ((startpoint <= 0) || (endpoint < startpoint) ||
                    !int.TryParse(udpString.Substring(startpoint, endpoint - (startpoint)), out u8ExpectedDatagrams))
                {
                    return;   // Discard errant packets
                }

                fr.ExpectedFrameCount = u8ExpectedDatagrams;

                // Discard errant packets
                int frameType;
                if (!TryParseField(udpString, UDP_FRAME_TYPE_START, UDP_FRAME_TYPE_STOP, out frameType))
                {
                    return;
                }
                fr.FrameType = frameType;

                // Get the sha1
                int sha1indexStart;

                // Fewer than 32 characters after STARTSHA1 drops the datagram.
                sha1indexStart = udpString.IndexOf(STARTSHA1) + STARTSHA1.Length;
                if (sha1indexStart + 32 > udpString.Length)
                {
                    return;   // Discard errant packets
                }
                string hash = udpString.Substring(sha1indexStart, 32);
                fr.ReceivedSha1 = hash;
                _frameBuffer[frameNumber] = fr;
            }
            else if (udpString.Contains(UDP_STOP_SEQUENCE))
            {
                int frameNumber;
                if (!TryParseField(udpString, UDP_SEQUENCE_FRAME_NUMBER_START, UDP_SEQUENCE_FRAME_NUMBER_STOP, out frameNumber))
                {
                    return;   // Discard errant packets
                }

                Frame fr = null;

                // A stop datagram whose frame has no entry (start lost, rejected or already
                // pruned) is dropped.
                bool getFrameSuccess = _frameBuffer.TryGetValue(frameNumber, out fr);
                // The stop datagram is stored one slot past the buffer's current count before the
                // integrity check runs over the collected datagrams.
                if (fr != null)
                {
                    // Save the last received datagram out of order...
                    fr.ReconstructFrameBuffer[(fr.ReconstructFrameBuffer.Count) + 1] = datagram;
                    // do we have all the fragments yet...

                    // Check the frame for integrity and save to the stash
                    byte[] frame = fr.checkDataIntegrityAndSaveFrame(frameNumber);
                    if (frame == null)
                    {
                        // frame not available yet
                        return;
                    }

                    this._totalFrameCounter++;

                    bool gotFrame = false;

                    // Display the complete frame
                    switch (fr.FrameType)
                    {
                        // Only the three listed types are decoded; others leave gotFrame false. A
                        // self-camera frame is decoded by GDI+ from the reassembled bytes; decode
                        // errors and handler exceptions are swallowed, and gotFrame is set only
                        // when a handler is attached.
                        case ((byte)FrameType.FT_SELFCAM):
                            try
                            {
                                // draw the image now and release the stream
                                DateTime bmpStart = DateTime.Now;
                                Bitmap drawMe = (System.Drawing.Bitmap)Image.FromStream(new MemoryStream(frame));
                                TimeSpan bmpElapsed = DateTime.Now - bmpStart;

                                if (this.ImageReceived != null)
                                {
                                    this.ImageReceived(this, fr.FrameNumber, fr.FrameType, drawMe);
                                    gotFrame = true;
                                }
                            }
                            catch
                            {
                            }
                            break;

                        case ((byte)FrameType.FT_OVERLAY_BITMAP):
                            Bitmap overlayDrawMe = null;
                            try
                            {
                                // The overlay size is probed on the first overlay frame: 640x480
                                // first, then 320x240, keeping the first size whose run-length
                                // data exactly fills the bitmap, and the result is cached for
                                // later frames. If neither fits, the size returns to -1, the
                                // decode at the null check throws on the negative size, and the
                                // outer catch tries a GDI+ decode instead.
                                if (-1 == _guiOverlayBitmapWidth)
                                {
                                    try
                                    {
                                        // think we're dealing with VGA...
                                        _guiOverlayBitmapWidth = 640;
                                        _guiOverlayBitmapHeight = 480;
                                        overlayDrawMe = DecodeRLLBitmap(frame, _guiOverlayBitmapWidth, _guiOverlayBitmapHeight);
                                    }
                                    catch
                                    {
                                        // some other camera... hopefully QVGA...
                                        _guiOverlayBitmapWidth = 320;
                                        _guiOverlayBitmapHeight = 240;
                                        try
                                        {
                                            overlayDrawMe = DecodeRLLBitmap(frame, _guiOverlayBitmapWidth, _guiOverlayBitmapHeight);
                                        }
                                        catch
                                        {
                                            // we're in trouble... can't decode either of the possibilities
                                            _guiOverlayBitmapWidth = -1;
                                            _guiOverlayBitmapHeight = -1;
                                            overlayDrawMe = null;
                                        }
                                    }
                                }

                                if (overlayDrawMe == null)
                                {
                                    overlayDrawMe = DecodeRLLBitmap(frame, _guiOverlayBitmapWidth, _guiOverlayBitmapHeight);
                                }
                            }
                            catch
                            {
                                // Fallback when run-length decoding throws; if this fails too,
                                // overlayDrawMe stays null and nothing is raised.
                                try
                                {
                                    overlayDrawMe = (Bitmap)Image.FromStream(new MemoryStream(frame));
                                }
                                catch
                                {
                                }
                            }

                            if (overlayDrawMe != null)
                            {
                                if (this.ImageReceived != null)
                                {
                                    this.ImageReceived(this, fr.FrameNumber, fr.FrameType, overlayDrawMe);
                                    gotFrame = true;
                                }
                            }
                            break;

                        // Overlay images are raised like self-camera frames but never set
                        // gotFrame, so the pruning below keeps the latest one.
                        case ((byte)FrameType.FT_OVERLAY_IMAGE):
                            try
                            {
                                // draw the image now and release the stream
                                Bitmap overlay_draw_image_me = (Bitmap)Image.FromStream(new MemoryStream(frame));

                                if (this.ImageReceived != null)
                                {
                                    this.ImageReceived(this, fr.FrameNumber, fr.FrameType, overlay_draw_image_me);
                                }
                            }
                            catch
                            {
                            }
                            break;
                    }

                    int discardTopFrames = gotFrame ? 0 : 1; // we want to display the last frame of each frame type. Don't clear the last frame of each type
                    // Removes buffered frames of this type numbered up to frameNumber, or only
                    // below it when nothing was shown; other types stay. Example: with same-type
                    // entries 7 to 10 buffered, completing 10 removes 7 to 10 when shown but only
                    // 7 to 9 otherwise. Keys are copied to an array first because entries are
                    // removed while iterating.
                    int[] orderedKeys = _frameBuffer.Keys.OrderBy(k => k).ToArray();
                    foreach (int k in orderedKeys)
                    {
                        if ((fr.FrameType == _frameBuffer[k].FrameType) && (k <= (frameNumber - discardTopFrames)))
                        {
                            _frameBuffer.Remove(k);
                        }
                    }
                }
            }
            else if (udpString.Contains(UDP_SEQUENCE_INDEX_START))
            {
                // Discard errant packets
                int frameNumber;
                if (!TryParseField(udpString, UDP_SEQUENCE_FRAME_NUMBER_START, UDP_SEQUENCE_FRAME_NUMBER_STOP, out frameNumber))
                {
                    return;
                }

                int idx;
                if (!TryParseField(udpString, UDP_SEQUENCE_INDEX_START, UDP_SEQUENCE_INDEX_STOP, out idx))
                {
                    return;
                }

                // The payload starts right after the first FRAMENUMBERSTOP; with chars mapped
                // one-to-one to bytes, this string index is also the byte offset into the
                // datagram.
                int rawDataStartIndex = udpString.IndexOf(UDP_SEQUENCE_FRAME_NUMBER_STOP) + UDP_SEQUENCE_FRAME_NUMBER_STOP.Length;

                byte[] rawData = new byte[(datagram.Length - rawDataStartIndex)];
                Array.Copy(datagram, rawDataStartIndex, rawData, 0, rawData.Length);

                Frame fr = null;
                // Sequence data for a frame with no start entry is dropped, so data arriving
                // before its start datagram is lost.
                bool getFrameSuccess = _frameBuffer.TryGetValue(frameNumber, out fr);
                if (fr != null)
                {
                    fr.ReconstructFrameBuffer[idx] = rawData;
                }
            }
        }

        /// <summary>
        /// Decodes run-length data into a 32-bit ARGB bitmap of the given size. Each record is a
        /// skipped 32-bit value, a 32-bit colour and a one-byte run length; runs fill consecutive
        /// pixels left to right, row by row, and are cut off at the bitmap's end. It succeeds only
        /// when the records fill all width*height pixels and consume every byte, which is the test
        /// the overlay probe in HandlePacket relies on.
        /// </summary>
        private Bitmap DecodeRLLBitmap(byte[] bodyContent, int width, int height)
        {
            Bitmap bmp = null;

            // this is... very... slow and should be in a shader on the GPU...
            var rllDataStream = new EndianBinaryReader(new MemoryStream(bodyContent));
            bool usedAllData = false;
            int bitmapRow = 0;
            int bitmapCol = 0;

            bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData bmpData = null;
            try
            {

                bool doneDecoding = false;
                bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, bmp.PixelFormat);
                unsafe
                {
                    int* rgbValues = (int*)bmpData.Scan0;

                    while (!doneDecoding)
                    {
                        rllDataStream.ReadUInt32();
                        uint pixelColor = rllDataStream.ReadUInt32();
                        int red, green, blue;
                        byte runLength = rllDataStream.ReadByte();

                        // Colour bytes of the value read: highest byte blue, then green, then red,
                        // lowest alpha.
                        blue = (int)(pixelColor >> 24) & 0xFF;
                        green = (int)(pixelColor >> 16) & 0xFF;
                        red = (int)(pixelColor >> 8) & 0xFF;
                        int alpha = (int)(pixelColor & 0xFF);

                        Color cColor = Color.FromArgb(alpha, red, green, blue);
                        int nColor = cColor.ToArgb();

                        while (runLength > 0 && bitmapCol < width && bitmapRow < height)
                        {
                            *rgbValues = nColor;
                            rgbValues++;

                            bitmapCol++;
                            runLength--;

                            if (bitmapCol >= width)
                            {
                                bitmapRow++;
                                bitmapCol = 0;
                            }
                        }

                        if (bitmapRow >= height)
                        {
                            doneDecoding = true;
                        }
                        else if ((bitmapRow >= height - 1) && (bitmapCol >= width))
                        {
                            doneDecoding = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // usedAllData is set when the stream ended before the bitmap was full; any other
                // exception is swallowed and left to the position check below.
                if (ex is EndOfStreamException || ex.Message.Contains("Unable to read beyond the end of the stream."))
                {
                    usedAllData = true;
                }
            }
            finally
            {
                if (bmpData != null)
                {
                    bmp.UnlockBits(bmpData);
                }
            }

            // Example: for 640x480, data encoding fewer than 307200 pixels ends the stream early,
            // and extra records after the bitmap is full leave bytes unread; both throw.
            if (usedAllData || (rllDataStream.BaseStream.Position < bodyContent.Length))
            {
                throw new Exception("didn't use all the data");
            }

            return bmp;
        }

        /// <summary>
        /// Serialises body to JSON in memory first so ContentLength is known before the request
        /// stream is written. Failures while writing the body propagate; any failure getting or
        /// parsing the response gives null.
        /// </summary>
        private JsonResponse SendHttpRequestWithJsonAndReceiveJsonResponse(HttpWebRequest req, object body)
        {
            req.ContentType = "application/json";

            MemoryStream mswrite = new MemoryStream();

            DataContractJsonSerializer serial_write = new DataContractJsonSerializer(body.GetType());
            serial_write.WriteObject(mswrite, body);
            req.ContentLength = mswrite.Length;
            req.GetRequestStream().Write(mswrite.ToArray(), 0, (int)(mswrite.Length));

            return SendHttpRequestAndReceiveJsonResponse(req);
        }

        private JsonResponse SendHttpRequestAndReceiveJsonResponse(HttpWebRequest req)
        {
            req.Accept = "application/json";

            try
            {
                using (WebResponse resp = req.GetResponse())
                {
                    if (resp == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }

                    using (StreamReader streamReader = new StreamReader(resp.GetResponseStream()))
                    {
                        string jsonText = streamReader.ReadToEnd().Trim();

                        System.Runtime.Serialization.Json.DataContractJsonSerializer dataContractJsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(JsonResponse));
                        MemoryStream jsonReadStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonText));
                        resp.Close();
                        streamReader.Close();

                        return (JsonResponse)dataContractJsonSerializer.ReadObject(jsonReadStream);
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Same body handling as the JSON variant, but returns the raw trimmed response text and
        /// lets exceptions, including error statuses thrown by GetResponse, reach the caller.
        /// </summary>
        private string SendHttpRequestWithJsonAndReceiveStringResponse(HttpWebRequest req, object body)
        {
            req.ContentType = "application/json";

            MemoryStream mswrite = new MemoryStream();

            DataContractJsonSerializer serial_write = new DataContractJsonSerializer(body.GetType());
            serial_write.WriteObject(mswrite, body);
            req.ContentLength = mswrite.Length;
            req.GetRequestStream().Write(mswrite.ToArray(), 0, (int)(mswrite.Length));

            return SendHttpRequestAndReceiveTextResponse(req);
        }

        private string SendHttpRequestAndReceiveTextResponse(HttpWebRequest req)
        {
            req.Accept = "application/json";
            WebResponse resp = req.GetResponse();
            if (resp == null)
            {
                throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
            }

            using (StreamReader rdr = new StreamReader(resp.GetResponseStream()))
            {
                string jsonTxt = rdr.ReadToEnd().Trim();
                resp.Close();
                return jsonTxt;
            }

        }

        public void sendSSDPSearchRequest() { }
    }
}
