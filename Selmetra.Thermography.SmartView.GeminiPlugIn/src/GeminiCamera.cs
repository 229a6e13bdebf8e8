using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.IO;
using System.Net.Security;
using Selmetra.Thermography.IRAccess;
using Microsoft.Win32;
using System.Diagnostics;
using Selmetra.Thermography.IRAccess.Utilities;
using Selmetra.Thermography.SmartView.GeminiPlugIn.Devices.Mir320Engine;
using System.Security.Cryptography;
using BriviFen.Models.Default;
using BriviFen.Utils;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    ////////////////////////////////////////////////////////////
    //
    //  class GeminiCamera
    //     hides all the cameras protocols and handles for the 
    //     caller as if it was a local camera to minimize 
    //     changes required to the existing DLL.
    //
    ////////////////////////////////////////////////////////////

    /// <summary>
    /// Communication class that representatives camera functions on gemini  camera.
    /// </summary>
    public class GeminiCamera : IrCameraEngine
    {
        /// <summary>
        /// Password used if the camera requires body encryption
        /// </summary>
        private const string SELMETRA_PASSWORD = ("CAMERA_PASSWORD_PLACEHOLDER");

        private string m_ipAddress;
        /// <summary>
        /// Set false by TestBeforeOpen when the camera answers a mode query over plain HTTP, and
        /// true when it falls back to the HTTPS address instead.
        /// </summary>
        private bool m_REDFirmwareLevel;

        /// <summary>
        /// Null means the mode is not known; the CameraMode getter fills it on demand, and the
        /// setter stores the new mode when the camera reports "Success" and clears it on any other
        /// outcome so the next read asks the camera again.
        /// </summary>
        private System.Nullable<GeminiCamera.CameraCommunicationMode> _cachedCameraMode;
        /// <summary>
        /// Filled by GetCameraInfo_usesparingly on its first successful lookup and not cleared
        /// anywhere in this class, so later calls return that first result without any network
        /// traffic.
        /// </summary>
        private CameraInfo_Gemini _cachedCamInfo;
        /// <summary>
        /// Backing field for EngineState; Ping, GetGUIScreenshotBuffer, GetGUIOverlay and
        /// GetGUIStreamingImage do nothing on the network while it holds EngineNotStarted.
        /// </summary>
        private EngineState _engineState;
        /// <summary>
        /// Becomes true once DeviceType obtains a value other than Unknown; nothing here sets it
        /// back to false, so the type is detected once per instance.
        /// </summary>
        private bool _deviceTypeIsKnown;
        private GeminiCamera.CoreLibrary_DeviceType _deviceType;
        /// <summary>
        /// Engine information cached by HWConfig; a null result is not cached, so HWConfig asks
        /// again on its next read.
        /// </summary>
        private CameraInfo_Mir _engineCamInfo;
        /// <summary>
        /// Cache behind GetCameraInfo_Rev3; it is refreshed whenever that method is given an
        /// explicit address.
        /// </summary>
        private JsonCameraInfo_Rev3 _cachedCameraInfo;

        /// <summary>
        /// Upper bound for the startBlock argument of FlashProgram: 64 itself passes the check and
        /// 65 throws ArgumentOutOfRangeException.
        /// </summary>
        private const int NUM_MIR320_FLASH_BLOCKS = 64;
        private const int MaxRetriesForReadBytes = 5;
        /// <summary>
        /// Ten-second limit used by ShowLCDImage, GetGUIScreenshotBuffer and
        /// GetStreamingDataBuffer.
        /// </summary>
        private const int RequestTimeoutMS = 10000;
        private const int ReadBytesTimeoutMS = 10000;
        /// <summary>
        /// Size of a 320 by 240 frame; GetGUIStreamingImage treats a streaming buffer of 320 * 240
        /// * 2 = 153,600 bytes as this size and also uses it for the black pdata placeholder.
        /// </summary>
        private const int ActivePixelsCols = 320;
        private const int ActivePixelsRows = 240;
        /// <summary>
        /// Geometry walked by GetSingleFrameBuffer, which reads 241 rows and takes every second
        /// column of the 640 starting at its offset, giving 320 values per row. The 640 width is
        /// also reused as the width of 640 by 480 visible-light frames.
        /// </summary>
        private const int RawPdataInterlacedColumns = 640;
        private const int RawPdataInterlacedRows = 241;

        /// <summary>
        /// Static, so consecutive-failure counts are shared by every instance; each is reset to
        /// zero after a successful transfer or when its limit is passed and the exception is
        /// rethrown.
        /// </summary>
        private static int retryGUIScreenshotCounter = 0;
        private static int retryStreamingDataCounter = 0;
        /// <summary>
        /// Static frame size written by GetGUIStreamingImage and read by GetGUIOverlay as the size
        /// to decode overlays at; it starts at 0 by 0.
        /// </summary>
        private static Size _mostRecentImageSize = new Size(0, 0);

        /// <summary>
        /// True whenever a non-empty token is held; Authenticate is what stores one, and the token
        /// is not re-checked with the camera here.
        /// </summary>
        public bool PIN_Is_Valid
        {
            get
            {
                bool returnValue = false;
                returnValue = !string.IsNullOrEmpty(this.CameraCommsToken);

                return returnValue;
            }
        }

        /// <summary>
        /// IP address of the camera we are communicating with directly
        /// </summary>
        public string IpAddress
        {
            get
            {
                return m_ipAddress;
            }
        }

        public bool REDFirmwareLevel
        {
            set { m_REDFirmwareLevel = value; }
            get { return m_REDFirmwareLevel; }
        }

        /// <summary>
        /// The setter copies CameraSerial, CommChannel and Location into the instance this object
        /// owns instead of keeping the caller's object, so other members of that instance, such as
        /// the CameraFirmwareVersion cached on it by GetCameraVersion, keep their earlier values.
        /// Passing null throws NullReferenceException.
        /// </summary>
        public SsdpDevice CurrentConnectedDevice
        {
            set
            {
                _currentConnectedDevice.CameraSerial = value.CameraSerial;
                _currentConnectedDevice.CommChannel = value.CommChannel;
                _currentConnectedDevice.Location = value.Location;
            }
            get
            {
                return _currentConnectedDevice;
            }
        }

        #region Private Memebers

        /// <summary>
        /// Pool of 62 letters and digits that RandomString draws from to build multipart boundary
        /// tokens.
        /// </summary>
        private const string _chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private readonly Random _rng = new Random();

        /// <summary>
        /// Builds a string of size characters, each picked from _chars with _rng; size 0 returns an
        /// empty string.
        /// </summary>
        private string RandomString(int size)
        {
            char[] buffer = new char[size];

            for (int i = 0; i < size; i++)
            {
                buffer[i] = _chars[_rng.Next(_chars.Length)];
            }

            return new string(buffer);
        }

        /// <summary>
        /// Get a password salt string.
        /// </summary>
        private string HashSaltString
        {
            // Each read sends a fresh GET to /camera/hash_salt, with no caching, and returns the
            // salt member of the reply. The JSON helper returns null when the request fails, and
            // reading salt from it then throws NullReferenceException, which is how a failure
            // surfaces to GenerateKeyForMultipartMixedRequest.
            get
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(this.IpAddress + "/camera/hash_salt");

                String token = CameraCommsToken;
                // With a token the request carries it as a Bearer header, accepts any certificate
                // the camera presents and uses HTTP/1.1; without one it goes out as HTTP/1.0 with
                // no Authorization header. The same branch is repeated before nearly every request
                // in this class.
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";

                JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

                return resp.salt;
            }
        }

        /// <summary>
        /// Derives the key sent in the JSON part of flash and firmware uploads: it fetches a new
        /// salt (one extra request), appends SELMETRA_PASSWORD, hashes the UTF-8 bytes with SHA-1
        /// and returns the digest as hex text.
        /// </summary>
        private string GenerateKeyForMultipartMixedRequest()
        {
            string hash_salt_string = this.HashSaltString + GeminiCamera.SELMETRA_PASSWORD;

            SHA1CryptoServiceProvider sha1CSP = new SHA1CryptoServiceProvider();

            byte[] composite_bytes = sha1CSP.ComputeHash(System.Text.Encoding.UTF8.GetBytes(hash_salt_string));

            // BitConverter.ToString gives pairs joined by dashes, such as bytes 0x0A and 0xFF
            // giving "0A-FF", and removing the dashes leaves "0AFF"; a 20-byte SHA-1 digest
            // therefore becomes 40 upper-case hex digits. FlashProgram and FlashProgram_Cinder640
            // lower-case it, UpdateOsImage sends it as returned.
            return BitConverter.ToString(composite_bytes).Replace("-", "");
        }

        /// <summary>
        /// Request shape with every member a DataMember; DataContractJsonSerializer writes each
        /// field under its own name, and null strings are written as JSON null.
        /// </summary>
        [DataContract]
        internal class JsonGeneralRequest
        {
            [DataMember]
            internal string function = null;

            [DataMember]
            internal uint id = 0;

            [DataMember]
            internal uint address = 0;

            [DataMember]
            internal uint length = 0;

            [DataMember]
            internal uint value = 0;

            [DataMember]
            internal string key = null;
        }

        /// <summary>
        /// Reply shape read by the engine calls: returnString is the reply line handed to the
        /// ParseLine helpers or IsReturnStringAnAck, and salt is what HashSaltString reads. Members
        /// missing from the reply stay null.
        /// </summary>
        [DataContract]
        internal class JsonResponse
        {
            [DataMember]
            internal string returnString = null;

            [DataMember]
            internal string salt = null;

        }

        /// <summary>
        /// Body for Poke. With no Order set, DataContractJsonSerializer writes members
        /// alphabetically, so the text is {"address":A,"value":V} with both numbers in decimal.
        /// </summary>
        [DataContract]
        internal class JsonWriteRequest
        {
            [DataMember]
            internal uint address;

            [DataMember]
            internal uint value;
        }

        /// <summary>
        /// Body for SetVariable, written as {"function":name,"value":V}.
        /// </summary>
        [DataContract]
        internal class JsonSetVarRequest
        {
            [DataMember]
            internal string function;

            [DataMember]
            internal uint value;
        }

        /// <summary>
        /// Body for the CameraMode setter, such as {"mode":"remote"}, since the enum name is what
        /// gets stored in mode.
        /// </summary>
        [DataContract]
        internal class JsonCameraMode
        {
            [DataMember]
            internal string mode;
        }

        /// <summary>
        /// The names local and remote travel as text in both directions; GetCameraModeDirect
        /// recognizes only those two, and CAMERAMODE_NONE and CAMERAMODE_SLOW take the implicit
        /// values 2 and 3.
        /// </summary>
        public enum CameraCommunicationMode { local = 0, remote = 1, CAMERAMODE_NONE, CAMERAMODE_SLOW };
        /// <summary>
        /// SetLogoMode sends the numeric value as a string, so CUSTOM goes out as "2".
        /// </summary>
        public enum CameraLogoMode { OFF = 0, ON = 1, CUSTOM = 2 };

        /// <summary>
        /// EnableRadio sends ToString of the value as the radio name, so these spellings are the
        /// wire format; they match the literal names used by the other radio methods.
        /// </summary>
        public enum CameraRadioType { wifi = 0, bluetooth = 1, cnx = 2, cnxbt = 3 };


        /// <summary>
        /// Sent as the Authenticate request header by Authenticate and not used by any other
        /// request.
        /// </summary>
        private string m_CameraPIN = string.Empty;
        /// <summary>
        /// Empty until Authenticate stores a token; nearly every request reads it to decide between
        /// the Bearer/HTTPS-tolerant branch and plain HTTP/1.0.
        /// </summary>
        private string m_cameraCommsToken = string.Empty;
        /// <summary>
        /// Created once and never replaced; the CurrentConnectedDevice setter copies into it, and
        /// GetCameraVersion caches firmware versions on it.
        /// </summary>
        private SsdpDevice _currentConnectedDevice = new SsdpDevice();
        /// <summary>
        /// Filled the first time GetAuthorizationString runs and reused afterwards.
        /// </summary>
        private string m_cachedAuthorizationString = string.Empty;


        /// <summary>
        /// Builds the request, sends and reads the response from the http request to get a response
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private JsonResponse SendHttpRequestAndReceiveJsonResponse(HttpWebRequest req)
        {
            // Sends the prepared request, reads the whole body, trims it and deserializes it as a
            // JsonResponse. Any exception, including a connection failure, an HTTP error status
            // (which GetResponse raises as WebException) or malformed JSON, is swallowed and null
            // returned, so callers that read returnString straight away throw
            // NullReferenceException instead. This method takes no lock itself; the WithJson
            // wrappers hold _communicationsLock around it.
            req.Accept = "application/json";

            // send and receive
            try
            {
                using (WebResponse webResp = req.GetResponse())
                {
                    if (webResp == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }
                    using (StreamReader reader = new StreamReader(webResp.GetResponseStream()))
                    {
                        string jsonText = reader.ReadToEnd().Trim();

                        // The text is copied into a separate memory stream so the response and
                        // reader can be closed before deserialization.
                        var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonText));
                        DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(JsonResponse));

                        webResp.Close();
                        reader.Close();

                        return (JsonResponse)deserializer.ReadObject(ms);
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        private static string SendHttpRequestAndReceiveTextResponse(HttpWebRequest req)
        {
            // Static so the static camera-info and connection checks can use it. It holds the
            // static lock for the whole exchange and returns the trimmed body, or an empty string
            // on any failure, so callers cannot tell an empty reply from a failed request. C# lock
            // is re-entrant on one thread, so calling this from the WithJson wrappers that already
            // hold the same lock does not deadlock.
            string theResponse = string.Empty;

            lock (_communicationsLock)
            {
                // send and receive
                try
                {
                    // Accept is set to JSON here even for endpoints whose reply is read as plain
                    // text or a dictionary.
                    req.Accept = "application/json";

                    string theString = string.Empty;

                    using (WebResponse webResp = req.GetResponse())
                    {

                        if (webResp == null)
                        {
                            throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                        }
                        using (StreamReader reader = new StreamReader(webResp.GetResponseStream()))
                        {
                            theString = reader.ReadToEnd().Trim();

                            webResp.Close();
                            reader.Close();
                        }
                    }

                    theResponse = theString;
                }
                catch (Exception)
                {

                }
            }
            return theResponse;
        }

        /// <summary>
        /// Assembles a request that has a JSON body
        /// </summary>
        /// <param name="req"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        private JsonResponse SendHttpRequestWithJsonAndReceiveJsonResponse(HttpWebRequest req, object body)
        {
            // Serializes body with DataContractJsonSerializer for its runtime type and sets
            // ContentLength to the exact serialized size before opening the request stream.
            // Opening that stream connects to the camera and is not inside any catch here, so
            // connection errors reach the caller, while errors in the reply become null through
            // the receiving helper.
            lock (_communicationsLock)
            {
                req.ContentType = "application/json";

                // write body
                MemoryStream ms = new MemoryStream();
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(body.GetType());
                serializer.WriteObject(ms, body);
                req.ContentLength = ms.Length;
                req.GetRequestStream().Write(ms.ToArray(), 0, (int)ms.Length);

                // send and receive
                return SendHttpRequestAndReceiveJsonResponse(req);
            }
        }

        /// <summary>
        /// Assembles a request that has a JSON body
        /// </summary>
        /// <param name="req"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        private string SendHttpRequestWithJsonAndReceiveStringResponse(HttpWebRequest req, object body)
        {
            // Same as the JSON-reply wrapper, but the reply comes back as trimmed text, empty on
            // failure; the lock is held across both writing the body and reading the reply.
            lock (_communicationsLock)
            {
                req.ContentType = "application/json";

                // write body
                MemoryStream ms = new MemoryStream();
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(body.GetType());
                serializer.WriteObject(ms, body);
                req.ContentLength = ms.Length;
                req.GetRequestStream().Write(ms.ToArray(), 0, (int)ms.Length);

                // send and receive
                return SendHttpRequestAndReceiveTextResponse(req);
            }
        }

        /// <summary>
        /// This is to handle special data without using a DataContractJsonSerializer.
        /// </summary>
        /// <param name="req"></param>
        /// <param name="jsonText"></param>
        /// <returns></returns>
        private string SendHttpRequestWithJsonAndReceiveStringResponse(HttpWebRequest req, string jsonText)
        {
            // A string argument binds to this overload rather than the object one, because string
            // is the more specific parameter type. BinaryWriter.Write(char[]) writes the
            // characters as UTF-8 with no length prefix, unlike Write(string), so the body is
            // exactly the JSON text; an empty string sends a zero-length body.
            lock (_communicationsLock)
            {
                req.ContentType = "application/json";

                // write body
                MemoryStream ms = new MemoryStream();

                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write(jsonText.ToCharArray());

                req.ContentLength = ms.Length;
                req.GetRequestStream().Write(ms.ToArray(), 0, (int)ms.Length);

                // send and receive
                return SendHttpRequestAndReceiveTextResponse(req);
            }
        }

        /// <summary>
        /// For sending a request that has a multipart / mixed contents
        /// </summary>
        /// <param name="url"></param>
        /// <param name="msJson"></param>
        /// <param name="data"></param>
        /// <param name="formDataName"></param>
        /// <returns></returns>
        private JsonResponse SendMultipartMixedRequestAndReceiveJsonResponse(String url, MemoryStream msJson, byte[] data, String formDataName = null)
        {
            // to overcome a closed connection error after the first FFTP call
            ServicePointManager.MaxServicePointIdleTime = 10000;

            // Posts a two-part multipart/mixed body, a JSON part followed by a binary part named
            // formDataName (default "binaryData"), and parses the reply as a JsonResponse. The
            // line above changes MaxServicePointIdleTime process-wide. Only WebException is caught
            // and turned into null; a null data array, a reply that is not JSON or other errors
            // propagate to the caller.
            if (String.IsNullOrEmpty(formDataName))
            {
                formDataName = "binaryData";
            }

            lock (_communicationsLock)
            {
                try
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }
                    req.Method = "POST";

                    // The token is 15 fixed characters, 14 random, "==" and 24 random, 55
                    // characters in all, freshly drawn for each request.
                    String boundaryStr = "boundary_.oOo._" + RandomString(14) + "==" + RandomString(24);
                    req.ContentType = "multipart/mixed; " + boundaryStr;
                    // Timeout grows by 10 ms per byte: a 200,000-byte payload gives 50,000 +
                    // 2,000,000 = 2,050,000 ms, about 34 minutes.
                    req.Timeout = 50000 + data.Length * 10; //Large files on the camera are very slow
                    // Payloads above 500,000 bytes are streamed to the socket as written instead
                    // of being buffered by HttpWebRequest first; smaller ones are buffered.
                    if (data.Length > 500000) //above 500000 bytes no caching to avoid memory alloc issues on low ram systems
                    {
                        req.AllowWriteStreamBuffering = false;
                    }
                    else //Buffering for speed benifit.
                    {
                        req.AllowWriteStreamBuffering = true;
                    }
                    req.KeepAlive = false;   //support Multiplefilesend

                    // ASCII encodings of the part delimiters; the trailer adds a CRLF before the
                    // final boundary and "--" after it to close the body.
                    byte[] boundary = System.Text.Encoding.ASCII.GetBytes("--" + boundaryStr + "\r\n");
                    byte[] headerjso = System.Text.Encoding.ASCII.GetBytes("Content-Type: application/json\r\n\r\n");
                    byte[] headerbin = System.Text.Encoding.ASCII.GetBytes("Content-Type: application/octet-stream\r\n");
                    byte[] headerdisp = System.Text.Encoding.ASCII.GetBytes("Content-Disposition: form-data; name=\"" + formDataName + "\"\r\n\r\n");
                    byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundaryStr + "--");

                    byte[] json = msJson.ToArray();
                    byte[] postcrlf = System.Text.Encoding.ASCII.GetBytes("\r\n");

                    // ContentLength must equal the bytes written below exactly, or HttpWebRequest
                    // fails the request. With the 55-character token and the default form name the
                    // fixed pieces come to 59 + 34 + 2 + 59 + 40 + 53 + 61 = 308 bytes, so 40
                    // bytes of JSON and 1,000 bytes of data give 1,348; "data.bin" is two
                    // characters shorter than "binaryData", making the fixed part 306.
                    Int64 dataLength = boundary.Length + headerjso.Length + json.Length + postcrlf.Length + boundary.Length + headerbin.Length + headerdisp.Length
                        + data.Length + trailer.Length;
                    req.ContentLength = dataLength;

                    string theResponse = string.Empty;

                    // Write order: boundary, JSON content type, JSON, CRLF, boundary, octet-stream
                    // content type, disposition, data, trailer; this must match the sum above
                    // piece for piece.
                    using (Stream theStream = req.GetRequestStream())
                    {
                        theStream.Write(boundary, 0, boundary.Length);
                        theStream.Write(headerjso, 0, headerjso.Length);
                        theStream.Write(json, 0, json.Length);
                        theStream.Write(postcrlf, 0, postcrlf.Length);

                        theStream.Write(boundary, 0, boundary.Length);
                        theStream.Write(headerbin, 0, headerbin.Length);
                        theStream.Write(headerdisp, 0, headerdisp.Length);
                        theStream.Write(data, 0, data.Length);
                        theStream.Write(trailer, 0, trailer.Length);
                    }

                    using (WebResponse webResp = req.GetResponse())
                    {
                        if (webResp == null)
                        {
                            throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                        }

                        StreamReader reader = new StreamReader(webResp.GetResponseStream());

                        theResponse = reader.ReadToEnd().Trim();

                        webResp.Close();
                    }


                    // The reply text is decoded as UTF-8 and deserialized as a JsonResponse; a
                    // reply that is not JSON throws here and is not caught, since only
                    // WebException is handled.
                    var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(theResponse));

                    DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(JsonResponse));

                    return (JsonResponse)deserializer.ReadObject(ms);


                }
                catch (WebException)
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Same two-part layout as the JSON-reply variant with the form name fixed to "binaryData",
        /// but returns the trimmed reply text, or an empty string on WebException. Buffering is
        /// always off and the timeout is 20,000 ms plus 10 ms per byte, so a 30,000-byte image gets
        /// 320,000 ms.
        /// </summary>
        private string SendMultipartMixedRequestAndReceiveTextResponse(String url, MemoryStream msJson, byte[] data)
        {
            lock (_communicationsLock)
            {
                try
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }
                    req.Method = "POST";

                    String boundaryStr = "boundary_.oOo._" + RandomString(14) + "==" + RandomString(24);
                    req.ContentType = "multipart/mixed; " + boundaryStr;
                    req.Timeout = 20000 + data.Length * 10; //Large files on the camera are very slow
                    req.AllowWriteStreamBuffering = false;
                    req.KeepAlive = false;

                    byte[] boundary = System.Text.Encoding.ASCII.GetBytes("--" + boundaryStr + "\r\n");
                    byte[] headerjso = System.Text.Encoding.ASCII.GetBytes("Content-Type: application/json\r\n\r\n");
                    byte[] headerbin = System.Text.Encoding.ASCII.GetBytes("Content-Type: application/octet-stream\r\n");
                    byte[] headerdisp = System.Text.Encoding.ASCII.GetBytes("Content-Disposition: form-data; name=\"binaryData\"\r\n\r\n");
                    byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundaryStr + "--");

                    // The 2 counts the CRLF after the JSON part. MemoryStream.ToArray returns a
                    // new copy on each call, so the JSON bytes are copied again wherever it is
                    // called below, each copy with the same length.
                    Int64 dataLength = boundary.Length + headerjso.Length + msJson.ToArray().Length + 2
                        + boundary.Length + headerbin.Length + headerdisp.Length + data.Length + trailer.Length;
                    req.ContentLength = dataLength;

                    using (Stream theStream = req.GetRequestStream())
                    {
                        theStream.Write(boundary, 0, boundary.Length);
                        theStream.Write(headerjso, 0, headerjso.Length);
                        theStream.Write(msJson.ToArray(), 0, msJson.ToArray().Length);
                        theStream.Write(System.Text.Encoding.ASCII.GetBytes("\r\n"), 0, 2);

                        theStream.Write(boundary, 0, boundary.Length);
                        theStream.Write(headerbin, 0, headerbin.Length);
                        theStream.Write(headerdisp, 0, headerdisp.Length);
                        theStream.Write(data, 0, data.Length);
                        theStream.Write(trailer, 0, trailer.Length);
                    }

                    // The reply is read outside a using block; the response is closed explicitly
                    // after the text is read.
                    WebResponse webResp = req.GetResponse();

                    if (webResp == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }
                    StreamReader reader = new StreamReader(webResp.GetResponseStream());

                    string theResponse = reader.ReadToEnd().Trim();
                    webResp.Close();

                    return theResponse;
                }
                catch (WebException)
                {

                }
            }
            return string.Empty;

        }
        /// <summary>
        /// Posts a multipart body whose first part is empty (a boundary followed directly by CRLF)
        /// and whose second part carries data as "binaryData"; SendFile uses it. Returns the
        /// trimmed reply text, or an empty string on WebException.
        /// </summary>
        private string SendMultipartMixedRequestAndReceiveTextResponse(String url, byte[] data)
        {
            lock (_communicationsLock)
            {
                try
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    // 600,000 ms is ten minutes, fixed regardless of payload size.
                    req.Timeout = 600000;                 //Long timeout long file uploads to slow cameras
                    req.Method = "POST";
                    // Set after the token branch, so this request always goes out as HTTP/1.0,
                    // keeping the Bearer header when a token exists.
                    req.ProtocolVersion = HttpVersion.Version10;
                    req.AllowWriteStreamBuffering = false;
                    req.KeepAlive = false;

                    String boundaryStr = "boundary_.oOo._" + RandomString(14) + "==" + RandomString(24);
                    req.ContentType = "multipart/mixed; " + boundaryStr;

                    // write the source file
                    byte[] boundary = System.Text.Encoding.ASCII.GetBytes("--" + boundaryStr + "\r\n");

                    byte[] headerbin = System.Text.Encoding.ASCII.GetBytes("Content-Type: application/octet-stream\r\n");
                    byte[] headerdisp = System.Text.Encoding.ASCII.GetBytes("Content-Disposition: form-data; name=\"binaryData\"\r\n\r\n");

                    byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundaryStr + "--");

                    // With the 55-character token this is 59 + 2 + 59 + 40 + 53 + 61 = 274 bytes
                    // plus the data, so a 1,000-byte file gives 1,274.
                    Int64 dataLength =  boundary.Length + 2                                 /* hdr+crlf */
                        + boundary.Length + headerbin.Length + headerdisp.Length            /* hdr */
                        + data.Length + trailer.Length;

                    req.ContentLength = dataLength;

                    using (Stream theStream = req.GetRequestStream())
                    {
                        // write the header for this part
                        theStream.Write(boundary, 0, boundary.Length);
                        theStream.Write(System.Text.Encoding.ASCII.GetBytes("\r\n"), 0, 2);

                        // write the actual source file.
                        theStream.Write(boundary, 0, boundary.Length);
                        theStream.Write(headerbin, 0, headerbin.Length);
                        theStream.Write(headerdisp, 0, headerdisp.Length);
                        theStream.Write(data, 0, data.Length);
                        theStream.Write(trailer, 0, trailer.Length);
                    }

                    WebResponse webResp = req.GetResponse();

                    if (webResp == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }

                    StreamReader reader = new StreamReader(webResp.GetResponseStream());

                    string theResponse = reader.ReadToEnd().Trim();
                    webResp.Close();

                    return theResponse;
                }
                catch (WebException)
                {

                }

            }
            return string.Empty;
        }

        private bool IsReturnStringAnAck(string s)
        {
            // Only trailing CR and LF are removed and the comparison is exact and case-sensitive:
            // "ACK\r\n" is an ACK, while "ACK 0x0", " ACK" and "ack" are not. A null string throws
            // NullReferenceException, which is what happens when a caller passes returnString from
            // a failed request.
            if (s.TrimEnd('\r', '\n').Equals("ACK"))
            {
                return true;
            }
            else
            {
                return false; // NAK or Garbage
            }
        }

        #endregion Private Memebers


        /// <summary>
        /// This is used during normal operations
        /// </summary>
        /// <param name="device"></param>
        public void Open(SsdpDevice device)
        {
            // Points this object at the device over plain HTTP on port 80 without probing it;
            // REDFirmwareLevel and the token are left as they are.
            m_ipAddress = "http://" + device.Location + ":80";
            CurrentConnectedDevice = device;
        }




        /// <summary>
        /// This is used during discovery
        /// </summary>
        /// <param name="device"></param>
        public void TestBeforeOpen(SsdpDevice device)
        {
            // Discovery probe: asks the camera for its mode over plain HTTP and, if it answers,
            // keeps that address with REDFirmwareLevel false. Otherwise it switches to HTTPS on
            // port 443 without testing that address and sets REDFirmwareLevel true. Any token
            // already held goes with the plain-HTTP probe as a Bearer header.
            string SECUREm_ipAddress = "https://" + device.Location + ":443";
            string INSECUREm_ipAddress = "http://" + device.Location + ":80";
            m_ipAddress = string.Empty;   //this is how we can test to determine if we should be talking secure or insecure
            //let's first try in the clear
            try
            {
                // see if we can get a cameramode... legacy cameras will not support a secure connection.
                if (GetCameraModeDirect(INSECUREm_ipAddress).HasValue)
                {
                    // A mode came back, so plain HTTP works and is kept for later requests.
                    m_ipAddress = INSECUREm_ipAddress;
                    REDFirmwareLevel = false;
                    CurrentConnectedDevice = device;
                }
            }
            catch
            {

            }

            //we did not succeed
            if (String.IsNullOrEmpty(m_ipAddress))
            {
                try
                {
                    // Reached whenever the plain-HTTP probe gave no mode, whatever the reason;
                    // later requests then use HTTPS.
                    m_ipAddress = SECUREm_ipAddress;
                    REDFirmwareLevel = true;
                    CurrentConnectedDevice = device;
                }
                catch
                {

                }
            }

        }

        /// <summary>
        /// This is used during discovery
        /// </summary>
        /// <param name="device"></param>
        public bool PIN_Required(SsdpDevice device)
        {
            // Returns false only when the plain-HTTP mode query answers, true otherwise. As a side
            // effect m_ipAddress is left empty, so Open or TestBeforeOpen has to run after this
            // before any request that builds its URL from that field.
            bool bRequires = true;
            string SECUREm_ipAddress = "https://" + device.Location + ":443";
            string INSECUREm_ipAddress = "http://" + device.Location + ":80";
            m_ipAddress = string.Empty;   //this is how we can test to determine if we should be talking secure or insecure
            //let's first try in the clear
            try
            {
                // see if we can get a cameramode... legacy cameras will not support a secure connection.
                System.Nullable<GeminiCamera.CameraCommunicationMode> mode = GetCameraModeDirect(INSECUREm_ipAddress);
                if (mode.HasValue)
                {
                    bRequires = false;
                }
            }
            catch
            {

            }

            return bRequires;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public virtual uint PeekUInt32(int address)
        {
            // Nexus requests a read like this
            // curl -v --upload-file read.json  --header "Content-Type:application/json" http://localhost:8080/engine/:rd?address=102
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:rd?address=" + address.ToString("x"));

            // The address goes into the query in lower-case hex with no prefix, so 258 becomes
            // "102" as in the curl example above, and a negative value such as -1 becomes
            // "ffffffff". The reply line is passed to ParseLineUInt32 with the tag "Read"; a
            // failed request yields null and reading returnString then throws.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";

            JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

            return this.ParseLineUInt32(resp.returnString, "Read");
        }

        public virtual int PeekInt32(int address)
        {
            // Reinterprets the 32-bit pattern, so a register holding 0xFFFFFFFF comes back as -1
            // in the default unchecked context.
            return (int)this.PeekUInt32(address);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="address"></param>
        /// <param name="value"></param>
        public virtual void Poke(int address, uint value)
        {
            // curl -v --upload-file write.json --request PUT --header "Content-Type:application/json" http://localhost:8080/engine/:wr

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:wr");

            // PUT /engine/:wr with {"address":A,"value":V}; the reply line is passed to
            // ParseLineUInt32 with the tag "Write" and the parsed value is discarded.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonWriteRequest bodyInfo = new JsonWriteRequest();
            bodyInfo.address = (uint)address;
            bodyInfo.value = value;

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, bodyInfo);

            this.ParseLineUInt32(resp.returnString, "Write");
        }

        public virtual void Poke(int address, int value)
        {
            // Casting reinterprets the bits, so -1 is written as 4294967295.
            this.Poke(address, (uint)value);
        }     

        public string GetVariableString(string name)
        {
            // These three wrappers pass null as the expected tag to the ParseLine helpers, unlike
            // Peek and SetVariable which pass a tag.
            return this.ParseLineString(this.GetVariable(name), null);
        }

        public int GetVariableInt32(string name)
        {
            return this.ParseLineInt32(this.GetVariable(name), null);
        }

        public uint GetVariableUInt32(string name)
        {
            return this.ParseLineUInt32(this.GetVariable(name), null);
        }

        public string GetVariable(string name)
        {
            // curl -v --upload-file get.json --header "Content-Type:application/json" http://localhost:8080/engine/:get
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:get?variable=" + name.TrimEnd('\r', '\n'));

            // Trailing CR and LF are removed from the name before it is appended to the query; the
            // reply's returnString is returned as it came, and a failed request throws
            // NullReferenceException when returnString is read from the null result.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";

            JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

            return resp.returnString;
        }

        public void SetVariable(string name, uint value)
        {
            // curl -v --upload-file set.json --request PUT --header "Content-Type:application/json" http://localhost:8080/engine/:set
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:set");

            // PUT /engine/:set with {"function":name,"value":V}; the reply is then checked through
            // ParseLineUInt32 against the upper-cased name.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonSetVarRequest body = new JsonSetVarRequest();
            body.function = name;
            body.value = value;

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, body);

            this.ParseLineUInt32(resp.returnString, name.ToUpper()); // if name is "hello" then respBody should contain "HELLO 0x1234 {MAYBE_SOME_STRING}"
        }

        public void SetVariable(string name, int value)
        {
            // Casting reinterprets the bits, so -2 is sent as 4294967294.
            this.SetVariable(name, (uint)value);
        }


        ///////////////////////
        // IrCameraEngine - Engine Methods

        public override bool Shutter
        {
            get
            {
                // Reads the NUC flag position: 1 (NUC_Close) gives true, 2 (NUC_Open) gives false,
                // and any other value also gives false.
                bool bRetValue = false;

                switch ((GeminiCamera.SFE_ShutterPosition)this.GetShutter(GeminiCamera.SFE_Shutter.NUC_Flag))
                {
                    case SFE_ShutterPosition.NUC_Close: bRetValue = true; break;
                    case SFE_ShutterPosition.NUC_Open: bRetValue = false; break;
                }

                return bRetValue;
            }
            set
            {
                // true closes the NUC flag and false opens it; SetShutter throws
                // InvalidDataException when the camera does not ACK.
                this.SetShutter(GeminiCamera.SFE_Shutter.NUC_Flag, value == true ? GeminiCamera.SFE_ShutterPosition.NUC_Close : GeminiCamera.SFE_ShutterPosition.NUC_Open);
            }
        }

        public override ushort DspRev
        {
            get
            {
                // Nexus requests a read like this
                // curl -v -X GET http://localhost:8080/engine/V?device=0
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/V?device=0");

                // GET /engine/V?device=0; the parsed 32-bit value is narrowed to ushort, keeping
                // the low 16 bits, so 0x00012345 becomes 0x2345.
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";

                JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

                return ((ushort)this.ParseLineUInt32(resp.returnString, "V"));
            }
        }

        public uint FpgaRev32
        {
            get
            {
                // Nexus requests a read like this
                // curl -v http://localhost:8080/engine/V?device=1
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/V?device=1");

                // GET /engine/V?device=1; unlike DspRev the full 32-bit value is returned, and
                // FpgaRevString formats it.
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";

                JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

                return (this.ParseLineUInt32(resp.returnString, "V"));
            }
        }

        public override string DspRevString
        {
            get { return (new FirmwareRevUInt16(this.DspRev)).ToString(); }
        }

        public override string FpgaRevString
        {
            get { return (new FirmwareRevUInt32(this.FpgaRev32)).ToString(); }
        }

        public override void Reset()
        {
            //curl - v -X POST http://localhost:8080/camera/factory_reset
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/factory_reset");

            // POST /camera/factory_reset with no body; the reply is read but not checked and
            // errors are ignored. Reading CameraMode can itself send a request when the cache is
            // empty, and the setter caches the new mode only on "Success"; if that write fails the
            // cache is null, so the check after the request queries the camera again before
            // deciding whether to restore.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "POST";

            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            // The request object is already built at this point; switching to remote and back are
            // separate PUTs to /camera/mode.
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                SendHttpRequestAndReceiveTextResponse(req);
            }
            catch
            {

            }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }
        }

        public virtual void Reboot()
        {
            //curl - v -X PUT http://localhost:8080/camera/reboot
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/reboot");

            // PUT /camera/reboot with a 5-second timeout and no body; the reply and errors are
            // ignored, and the mode restore afterwards sends another request to the camera.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Timeout = 5000;
            req.Method = "PUT";

            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                SendHttpRequestAndReceiveTextResponse(req);
            }
            catch
            {

            }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }

        }

        /// <summary>
        /// Switches one radio on or off, temporarily in remote mode like Reset. For radio cnxbt and
        /// enable false the body text is {"radio":"cnxbt","state":"OFF",} exactly as assembled
        /// below; the reply is not checked and all errors are swallowed.
        /// </summary>
        public virtual void EnableRadio(GeminiCamera.CameraRadioType radio, bool enable)
        {
            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                String jsonString = null;
                StringBuilder body = new StringBuilder();
                body.Append("{\"radio\":\"" + radio.ToString() + "\",");
                body.Append("\"state\":\"");
                body.Append(enable ? "ON" : "OFF");
                body.Append("\",");
                body.Append("}");
                jsonString = body.ToString();
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/radio_enable");

                // add authorization header only if the token is not empty so the
                // request will go through compatibility check
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "PUT";

                // The string overload is chosen because jsonString is a string, so the text above
                // is sent byte for byte as UTF-8.
                this.SendHttpRequestWithJsonAndReceiveStringResponse(req, jsonString);
            }
            catch { }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }
        }


        /// <summary>
        /// Sends two PUTs, wifi then bluetooth, with the same state; because the catch surrounds
        /// the whole loop, an exception while building or sending the first stops the second.
        /// </summary>
        public virtual void EnableRadios_WifiBluetooth_old(bool enable)
        {
            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                String[] radios = { "wifi", "bluetooth" };
                foreach (string radio in radios)
                {
                    String jsonString = null;
                    StringBuilder body = new StringBuilder();
                    body.Append("{\"radio\":\"" + radio + "\",");
                    body.Append("\"state\":\"");
                    body.Append(enable ? "ON" : "OFF");
                    body.Append("\",");
                    body.Append("}");
                    jsonString = body.ToString();
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/radio_enable");

                    // add authorization header only if the token is not empty so the
                    // request will go through compatibility check
                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    req.Method = "PUT";

                    this.SendHttpRequestWithJsonAndReceiveStringResponse(req, jsonString);
                }
            }
            catch { }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }
        }

        /// <summary>
        /// Maps the form's choice to one radio name and always sends "ON"; this overload never
        /// switches a radio off.
        /// </summary>
        public virtual void EnableRadio(EnableRadioForm.EnableType radioType)
        {
            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                String[] radios = null;
                Boolean enabled = false;

                // Any EnableType outside these four cases leaves radios null, the foreach below
                // then throws inside the try, the empty catch absorbs it and nothing is sent,
                // although the mode switch and restore still happen.
                switch (radioType)
                {
                    case EnableRadioForm.EnableType.WiFi:
                        radios = new string[] { "wifi" };
                        enabled = true;
                        break;
                    case EnableRadioForm.EnableType.BluetoothClassic:
                        radios = new string[] { "bluetooth" };
                        enabled = true;
                        break;

                    case EnableRadioForm.EnableType.BluetoothLowEnergy:
                        radios = new string[] { "cnxbt" };
                        enabled = true;
                        break;
                    case EnableRadioForm.EnableType.CNX:
                        radios = new string[] { "cnx" };
                        enabled = true;
                        break;

                }

                foreach (string radio in radios)
                {
                    String jsonString = null;
                    StringBuilder body = new StringBuilder();
                    body.Append("{\"radio\":\"" + radio + "\",");
                    body.Append("\"state\":\"");
                    body.Append(enabled ? "ON" : "OFF");
                    body.Append("\",");
                    body.Append("}");
                    jsonString = body.ToString();
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/radio_enable");

                    // add authorization header only if the token is not empty so the
                    // request will go through compatibility check
                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    req.Method = "PUT";

                    this.SendHttpRequestWithJsonAndReceiveStringResponse(req, jsonString);
                }
            }
            catch { }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }
        }

        /// <summary>
        /// Single-radio version of the loop pattern, always for "cnx"; the state follows enable.
        /// </summary>
        public virtual void EnableRadios_CNX_old(bool enable)
        {
            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                String[] radios = { "cnx" };
                foreach (string radio in radios)
                {
                    String jsonString = null;
                    StringBuilder body = new StringBuilder();
                    body.Append("{\"radio\":\"" + radio + "\",");
                    body.Append("\"state\":\"");
                    body.Append(enable ? "ON" : "OFF");
                    body.Append("\",");
                    body.Append("}");
                    jsonString = body.ToString();
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/radio_enable");

                    // add authorization header only if the token is not empty so the
                    // request will go through compatibility check
                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    req.Method = "PUT";

                    this.SendHttpRequestWithJsonAndReceiveStringResponse(req, jsonString);
                }
            }
            catch { }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }
        }

        /// <summary>
        /// PUT /camera/boot_immediate with {"boot_immediate":"SET"} or {"boot_immediate":"UNSET"},
        /// in remote mode for the duration; reply and errors are ignored.
        /// </summary>
        public virtual void EnableBootImmediate(bool enable)
        {
            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                String jsonString = null;
                String bootFlag = enable ? "SET" : "UNSET";

                StringBuilder body = new StringBuilder();
                body.Append("{\"boot_immediate\":\"" + bootFlag + "\"");
                body.Append("}");

                jsonString = body.ToString();
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/boot_immediate");

                // add authorization header only if the token is not empty so the
                // request will go through compatibility check
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "PUT";

                this.SendHttpRequestWithJsonAndReceiveStringResponse(req, jsonString);
            }
            catch { }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }
        }



        /// <summary>
        /// Reads the radio states as a string-to-string dictionary, trying up to five times with
        /// SHORT_TIMEOUT and no pause between attempts; it returns the first reply that parses, or
        /// null after five failures.
        /// </summary>
        public Dictionary<String, String> GetRadioEnabled()
        {
            Dictionary<string, string> theResult = null; 
            for (int iTryCount = 0; iTryCount < 5; iTryCount++)
            {
                try
                {

                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/radio_enable");

                    // add authorization header only if the token is not empty so the
                    // request will go through compatibility check
                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    req.Method = "GET";
                    req.Timeout = SHORT_TIMEOUT;

                    // The text helper returns an empty string on failure and Json.NET returns null
                    // for it, so a failed request leaves theResult null and the loop tries again;
                    // text that is not a flat JSON object throws and is also retried.
                    theResult = JsonConvert.DeserializeObject<Dictionary<String, String>>(SendHttpRequestAndReceiveTextResponse(req));

                    if (null != theResult)
                    {
                        break;
                    }

                }
                catch { }
            }

            return theResult;
        }

        /// <summary>
        /// PUT /camera/settings in remote mode; for CUSTOM the body is
        /// {"setting":"logoMode","value":"2", "type":"int"}, the value quoted as text with its type
        /// named separately.
        /// </summary>
        public virtual void SetLogoMode(GeminiCamera.CameraLogoMode logoMode)
        {
            //force remote temporarily
            GeminiCamera.CameraCommunicationMode prevMode = this.CameraMode;
            if (GeminiCamera.CameraCommunicationMode.remote != this.CameraMode)
            {
                this.CameraMode = GeminiCamera.CameraCommunicationMode.remote;
            }

            try
            {
                String jsonString = null;

                StringBuilder body = new StringBuilder();
                body.Append("{\"setting\":\"logoMode\",\"value\":\"" + ((int)logoMode).ToString() + "\", \"type\":\"int\"}");

                jsonString = body.ToString();
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/settings");

                // add authorization header only if the token is not empty so the
                // request will go through compatibility check
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "PUT";

                this.SendHttpRequestWithJsonAndReceiveStringResponse(req, jsonString);
            }
            catch { }

            // switch the mode back
            if (prevMode != this.CameraMode)
            {
                this.CameraMode = prevMode;
            }
        }

        public override void FineOffsets()
        {
            // curl -v --upload-file fineOffset.json --header "Content-Type:application/json" http://localhost:8080/engine/F
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/F");

            // PUT /engine/F with no body; the reply line must be an ACK or InvalidDataException is
            // thrown. A failed request yields null, and reading returnString then throws
            // NullReferenceException instead.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

            if (this.IsReturnStringAnAck(resp.returnString) == false)
            {
                throw new InvalidDataException("Unexpected result (time out?) or NAK for fine offsets");
            }
        }

        // MemoryRead
        public byte[] MemoryRead(int startAddress, int numBytes)
        {
            //curl - v http://localhost:8080/engine/:mem read?address=a0000000&length=10 -o out.bin

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:mem read?address=" + startAddress.ToString("x") + "&length=" + numBytes.ToString("x"));

            // Address and length both go in lower-case hex, so address 0xA0000000 (negative as an
            // int) prints as "a0000000" and a 16-byte read as "10"; the space in ":mem read" is
            // escaped to %20 when the Uri is parsed. Nothing here catches errors, and a reply
            // without Content-Length throws IOException.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";
            req.Accept = "application/octet-stream"; // This is required

            byte[] theData = null;
            using (WebResponse webResp = req.GetResponse())
            {

                if (webResp == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }

                if (webResp.ContentLength == -1)
                {
                    throw new IOException("The ContentLength in the response is -1.");
                }
                using (BinaryReader reader = new BinaryReader(webResp.GetResponseStream()))
                {
                    // BinaryReader.ReadBytes returns fewer bytes than requested if the stream ends
                    // early, so the array can be shorter than ContentLength.
                    theData = reader.ReadBytes((int)webResp.ContentLength);

                    webResp.Close();
                    reader.Close();
                }
            }

            return theData;
        }

        // FileFineOffset
        public byte[] FileFineOffset()
        {
            // Downloads the fine-offset file with the same flow as MemoryRead: octet-stream
            // Accept, IOException when Content-Length is missing, and errors propagating to the
            // caller.
            var url = m_ipAddress + "/engine/:file?type=fine";

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";
            req.Accept = "application/octet-stream"; // This is required

            byte[] theData = null;
            using (WebResponse webResp = req.GetResponse())
            {

                if (webResp == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }

                if (webResp.ContentLength == -1)
                {
                    throw new IOException("The ContentLength in the response is -1.");
                }
                using (BinaryReader reader = new BinaryReader(webResp.GetResponseStream()))
                {
                    theData = reader.ReadBytes((int)webResp.ContentLength);

                    webResp.Close();
                    reader.Close();
                }
            }

            return theData;
        }

        ///////////////
        // Camera

        public GeminiCamera.CameraCommunicationMode CameraMode
        {
            get
            {
                // One request when the cache is empty; a failed or unrecognized answer returns
                // local without caching it, so the next read asks the camera again.
                if (false == this._cachedCameraMode.HasValue)
                {
                    this._cachedCameraMode = this.GetCameraModeDirect();
                }

                if (false == this._cachedCameraMode.HasValue)
                {
                    // this is a failsafe that might not be accurate
                    // but the main cachedvalue should be returned
                    return GeminiCamera.CameraCommunicationMode.local;
                }

                // we have a result to return.
                return (GeminiCamera.CameraCommunicationMode)this._cachedCameraMode;

            }

            set
            {
                // PUT /camera/mode with the enum name, such as {"mode":"remote"}, under
                // SD_OPERATION_TIMEOUT. Connection errors while writing the body throw here and
                // are caught below, which also clears the cache.
                try
                {
                    // curl -v --upload-file mode.json --request PUT --header "Content-Type:application/json" http://localhost:8080/camera/mode
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/mode");

                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    req.Method = "PUT";
                    req.Timeout = SD_OPERATION_TIMEOUT;

                    JsonCameraMode body = new JsonCameraMode();
                    body.mode = value.ToString();

                    String resp = this.SendHttpRequestWithJsonAndReceiveStringResponse(req, body);

                    // the cached value has been seen not matching the real value, so check the result for success 
                    if (resp.Contains("Success"))
                    {
                        this._cachedCameraMode = value;
                    }
                    else
                    {
                        this._cachedCameraMode = null;
                    }
                }

                catch
                {
                    // this is to prevent cachedvalue from being set to the wrong value in the event that the write failes.
                    this._cachedCameraMode = null;
                }
            }
        }

        public Nullable<GeminiCamera.CameraCommunicationMode> GetCameraModeDirect()
        {
            // Uses whatever m_ipAddress currently holds, which is empty right after PIN_Required.
            return this.GetCameraModeDirect(m_ipAddress);
        }

        public Nullable<GeminiCamera.CameraCommunicationMode> GetCameraModeDirect(string ipaddress)
        {
            Nullable<GeminiCamera.CameraCommunicationMode> returnValue;
            returnValue = null;

            try
            {
                // GET /camera/mode under RADIO_TIMEOUT at the given address. The "mode" member
                // must be exactly "local" or "remote" (case-sensitive), so "Remote",
                // "CAMERAMODE_SLOW", a missing member or any failure all return null; the cached
                // mode is not updated.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ipaddress + "/camera/mode");

                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";
                req.Timeout = RADIO_TIMEOUT;

                var resp = JsonConvert.DeserializeObject<Dictionary<String, Object>>(SendHttpRequestAndReceiveTextResponse(req));
                if (null != resp)
                {
                    Object rawMode = null;
                    if (resp.TryGetValue("mode", out rawMode))
                    {
                        string value = (string)rawMode;
                        if (String.Compare(value, GeminiCamera.CameraCommunicationMode.local.ToString(), false) == 0)
                        {
                            returnValue = GeminiCamera.CameraCommunicationMode.local;
                        }
                        else if (String.Compare(value, GeminiCamera.CameraCommunicationMode.remote.ToString(), false) == 0)
                        {
                            returnValue = GeminiCamera.CameraCommunicationMode.remote;
                        }
                    }
                }
            }
            catch { }

            return returnValue;
        }         

        public override bool Ping()
        {
            // No network traffic while the engine is not started; otherwise every call sends one
            // mode query and ignores the cache.
            if (this.EngineState == EngineState.EngineNotStarted)
            {
                return false;
            }

            return this.GetCameraModeDirect().HasValue;
        }

        public CameraInfo_Gemini GetCameraInfo_usesparingly(string cameraIpAddress = null, Action<String> writeLine = null)
        {
            // make this into an object that can be set and initalized only if it needs to be needs persist
            if (this._cachedCamInfo == null)
            {

                // Returns the cached info after the first success. The /camera/ping request is
                // built from m_ipAddress while the /camera/caminfo fallback uses cameraIpAddress,
                // which defaults to m_ipAddress. SendHttpCamInfoAndReceiveResponse returns null
                // when DeviceType is none of the types it lists, which triggers the fallback; a
                // failed request throws out of this method instead.
                if (String.IsNullOrEmpty(cameraIpAddress))
                {
                    cameraIpAddress = this.m_ipAddress;
                }

                if (cameraIpAddress != null)
                {
                    HttpWebRequest req;

                    // //curl - v - X POST http://localhost:8080/camera/ping
                    req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/ping");

                    String token = CameraCommsToken;
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    req.Method = "GET";

                    JsonCameraInfo_Rev3 resp = this.SendHttpCamInfoAndReceiveResponse(req);

                    if (null == resp) // if old camera will not respond to this ping method
                    {
                        // Get camera info.
                        // curl - v - X GET http://localhost:8080/camera/caminfo
                        req = (HttpWebRequest)WebRequest.Create(cameraIpAddress + "/camera/caminfo");

                        if (!String.IsNullOrEmpty(token))
                        {
                            req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                            //Accept all certs (rough)
                            req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                            // Http/2 is not supported at this time.
                            req.ProtocolVersion = HttpVersion.Version11;
                        }
                        else
                        {
                            req.ProtocolVersion = HttpVersion.Version10;
                        }

                        req.Method = "GET";

                        resp = this.SendHttpCamInfoAndReceiveResponse(req);
                    }
                    // A null result is not cached, so the next call repeats both requests.
                    if( null != resp) this._cachedCamInfo = new CameraInfo_Gemini(resp);
                }
            }

            return this._cachedCamInfo;
        }

        public CameraInfo_Mir GetEngineInfo(string cameraIpAddress = null, Action<String> writeLine = null)
        {
            CameraInfo_Mir retValue = null;

            // GET /engine/caminfo at cameraIpAddress (default m_ipAddress), then a second request
            // for the hwconfig text from m_ipAddress to fill the configuration number and flash
            // description. Request errors are not caught here; null is returned only when no
            // address is available.
            if (String.IsNullOrEmpty(cameraIpAddress))
            {
                cameraIpAddress = this.m_ipAddress;
            }

            if (false == String.IsNullOrEmpty(cameraIpAddress))
            {
                HttpWebRequest req;

                req = (HttpWebRequest)WebRequest.Create(cameraIpAddress + "/engine/caminfo");

                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";

                JsonEngineInfoResponse resp = this.SendHttpEngineInfoAndReceiveResponse(req);

                if (resp != null)
                {
                    // Example: "hwconfig = 12, flash = mt25ql" splits into "hwconfig = 12" and "
                    // flash = mt25ql", giving configuration number 12 and hwConfigFlash " flash =
                    // mt25ql". Text with no comma gives a single piece and is skipped entirely.
                    String[] splits = this.GetHWConfigFullString().Split(',');
                    string hwConfigFlash = string.Empty;
                    if (splits.Length > 1)
                    {
                        const string configNumber = "hwconfig = ";
                        const string flashModel = "flash = ";

                        foreach (string str in splits)
                        {
                            // Matching uses the lower-cased piece while Substring cuts the
                            // original; the indexes agree because lower-casing ASCII text keeps
                            // its length.
                            if (str.ToLower().Contains(configNumber) == true)
                            {
                                int idx = str.ToLower().IndexOf(configNumber);
                                string substr = str.Substring(idx + configNumber.Length);

                                UInt32 result = 0;
                                // TryParse failure leaves 0; surrounding whitespace is accepted by
                                // the default integer style, so "12\n" still parses to 12.
                                UInt32.TryParse(substr, out result);
                                resp.engine_hardware_configuration_number = result;
                            }

                            if (str.ToLower().Contains(flashModel) == true)
                            {
                                hwConfigFlash = str;
                            }
                        }
                    }

                    // hwConfigFlash stays empty when no piece contains "flash = ".
                    retValue = new CameraInfo_Mir(resp, hwConfigFlash);
                }
            }

            return retValue;
        }

        private JsonCameraInfo_Rev3 SendHttpCamInfoAndReceiveResponse(HttpWebRequest req)
        {
            // Sends the prepared request and converts the reply to JsonCameraInfo_Rev3 with a
            // contract chosen by DeviceType, which may itself send requests the first time it is
            // read. Request and parse errors are not caught here; device types not listed below
            // yield null after the reply has been read.
            JsonCameraInfo_Rev3 theResp = null;
            if (null != req)
            {
                req.Accept = "application/json";

                // Get camera info for MIR_320
                // curl -v http://localhost:8080/camera/caminfo
                /*
                 Output:
                 {
                     "returnString": "{\"sensor\" : \"MIR 320x240\", \"camera_media_id\": \"0x582041730n\", \"camera_serial_number\" : \"R001442W\",
                     \"camera_hardware_config\" : 1, \"camera_frame_rate\" : 27, \"imager_bspversion\" : \"0.10.18\",
                     \"camera_config_version\" : \"CalibDB0001.0001\", \"engine_serial_number\" : \"P151447X10029161348560\",
                     \"engine_hardware_inventory_number\" : \"ENM0632-016-002 - E3\",  \"engine_hardware_configuration_number - E3\",
                     \"engine_hardware_platform\" : \"P3.0.09.27\", \"engine_calibration_version\" : \"U\",
                     \"engine_media_id\" : \"0x582046530n\"}"
                 }
                 * Gemini Camera will not implement this call.
                 */

                using (WebResponse resp = req.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        string jsonText = reader.ReadToEnd().Trim();

                        var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonText));

                        // see if request is for Aurora or Gemini / Cinder
                        Type resultType = null;
                        // AuroraEngine replies use the Aurora contract and the listed Gemini and
                        // Cinder types share the Gemini contract; each is converted to the common
                        // shape below.
                        switch (this.DeviceType)
                        {
                            case GeminiCamera.CoreLibrary_DeviceType.AuroraEngine:
                                resultType = typeof(JsonCameraInfoRequest_Aurora_Rev3);
                                break;
                            case GeminiCamera.CoreLibrary_DeviceType.GeminiCamera:
                            case GeminiCamera.CoreLibrary_DeviceType.CinderCamera:
                            case GeminiCamera.CoreLibrary_DeviceType.Cinder640BaeCamera:
                            case GeminiCamera.CoreLibrary_DeviceType.SecureCinder320Camera:
                            case GeminiCamera.CoreLibrary_DeviceType.Cinder640UlisCamera:
                                resultType = typeof(JsonCameraInfoRequest_Gemini_Rev3);
                                break;
                        }

                        if (null != resultType)
                        {
                            DataContractJsonSerializer deserializer = new DataContractJsonSerializer(resultType);
                            object result = deserializer.ReadObject(ms);

                            switch (this.DeviceType)
                            {
                                case GeminiCamera.CoreLibrary_DeviceType.AuroraEngine:
                                    theResp = ((JsonCameraInfoRequest_Aurora_Rev3)result).ToJsonCameraInfo_Rev3();
                                    break;
                                case GeminiCamera.CoreLibrary_DeviceType.GeminiCamera:
                                case GeminiCamera.CoreLibrary_DeviceType.CinderCamera:
                                case GeminiCamera.CoreLibrary_DeviceType.Cinder640BaeCamera:
                                case GeminiCamera.CoreLibrary_DeviceType.SecureCinder320Camera:
                                case GeminiCamera.CoreLibrary_DeviceType.Cinder640UlisCamera:
                                    theResp = ((JsonCameraInfoRequest_Gemini_Rev3)result).ToJsonCameraInfo_Rev3();
                                    break;
                                default: break;
                            }
                        }

                        resp.Close();
                        reader.Close();
                    }
                }
            }

            return theResp;
        }

        private JsonEngineInfoResponse SendHttpEngineInfoAndReceiveResponse(HttpWebRequest req)
        {
            // Sends the prepared request and deserializes the body as JsonEngineInfoResponse;
            // errors propagate to GetEngineInfo's caller.
            JsonEngineInfoResponse theResp = null;

            if (null != req)
            {
                req.Accept = "application/json";

                using (WebResponse resp = req.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        string jsonText = reader.ReadToEnd().Trim();

                        var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonText));
                        DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(JsonEngineInfoResponse));

                        theResp = (JsonEngineInfoResponse)deserializer.ReadObject(ms);

                        resp.Close();
                        reader.Close();
                    }
                }
            }

            return theResp;
        }

        public EngineState EngineState
        {
            get
            {
                return _engineState;
            }
            set
            {
                _engineState = value;
            }
        }

        public GeminiCamera.CoreLibrary_DeviceType DeviceType
        {
            get
            {
                {
                    // Detection sends up to six GetEngineType queries, the first plus five retries
                    // spaced by 100 ms sleeps, stopping at the first non-Unknown answer. An
                    // Unknown result is returned but not cached, so the next read of DeviceType
                    // repeats the whole sequence.
                    if (!_deviceTypeIsKnown)
                    {
                        this._deviceType = this.GetEngineType();

                        int retry = 5;
                        while (retry > 0 && this._deviceType == CoreLibrary_DeviceType.Unknown)
                        {
                            Thread.Sleep(100);
                            this._deviceType = this.GetEngineType();
                            retry--;
                        }

                        if (this._deviceType != CoreLibrary_DeviceType.Unknown)
                        {
                            _deviceTypeIsKnown = true;
                        }
                    }
                }
                return this._deviceType;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string HWConfig
        {
            get
            {
                string serValue = String.Empty;

                // A null engine info is not cached, so each read repeats the request until one
                // succeeds.
                if (null == this._engineCamInfo)
                {
                    this._engineCamInfo = this.GetEngineInfo();
                }

                if (null != this._engineCamInfo)
                {
                    // The number is returned as decimal text; without engine info the result is an
                    // empty string.
                    serValue = this._engineCamInfo.EngineHardwareConfigurationNumber.ToString();
                }

                return serValue;
            }
        }

        /// <summary>
        /// PIN used to authenticate with the camera.
        /// </summary>
        public string CameraPIN
        {
            get
            {
                return m_CameraPIN;
            }
            set
            {
                m_CameraPIN = value;
            }
        }

        public string CameraCommsToken
        {
            get
            {
                return m_cameraCommsToken;
            }
            set
            {
                // Changing the token after GetAuthorizationString has run does not update
                // m_cachedAuthorizationString, which keeps the text built from the earlier token.
                m_cameraCommsToken = value;
            }
        }

        public virtual GeminiCamera.CoreLibrary_DeviceType GetEngineType(string cameraIpAddress = null, Action<String> writeLine = null)
        {
            // Classifies the device from the lower-cased "platform" variable and, for Cinder
            // platforms, from the sensor text and hwconfig text. The values it can return are
            // Unknown, Mir320Engine, AuroraEngine, SecureCinder320Engine, Cinder640BaeCamera,
            // CinderEngine and Cinder640UlisCamera. Before any address is set, m_ipAddress is null
            // and Unknown is returned without a request.
            GeminiCamera.CoreLibrary_DeviceType deviceType = CoreLibrary_DeviceType.Unknown;

            if (String.IsNullOrEmpty(cameraIpAddress))
            {
                cameraIpAddress = this.m_ipAddress;
            }

            if (cameraIpAddress != null)
            {
                // Nexus request a type likw this
                // curl - v - X GET http://localhost:8080/engine/:get%20platform
                // OR
                // curl -v http://localhost:8080/engine/:get platform
                HttpWebRequest req = null;
                // The URL always uses m_ipAddress; cameraIpAddress only decides whether a request
                // is made at all.
                req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:get platform");

                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";

                // Lower-cased so the patterns below can be written in lower case; a failed request
                // gives an empty string, which matches nothing and yields Unknown.
                string platformString = SendHttpRequestAndReceiveTextResponse(req).ToLower();

                if (StringUtilities.StringMatchesRegularExpression(platformString, new string[] { "m.r320 eng.ne" }) == true)
                {
                    deviceType = CoreLibrary_DeviceType.Mir320Engine;
                }
                else if (-1 != platformString.IndexOf("aurora", 0, StringComparison.InvariantCultureIgnoreCase))
                {
                    //           "engine_platform": "MAurora560-R1.0p4 v1.2.1\n"   
                    deviceType = CoreLibrary_DeviceType.AuroraEngine;
                }
                else if (StringUtilities.StringMatchesRegularExpression(platformString, new string[] { "c.nder\\-secure" }) == true)
                {
                    // The secure pattern is tested before the plain Cinder pattern so that
                    // platform text matching it is classified as SecureCinder320Engine before the
                    // broader test is reached.
                    deviceType = CoreLibrary_DeviceType.SecureCinder320Engine;
                }
                else if (StringUtilities.StringMatchesRegularExpression(platformString, new string[] { "c.nder" }) == true)
                {
                    // let see what sensor that camera has?
                    string sensorString = this.GetSensor().ToLower();

                    // "sensor": "Cinder 640x512"
                    if (-1 != sensorString.IndexOf("bae athena2", 0, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Cinder platforms cost a second request for the sensor text and, for BAE
                        // and ULIS sensors, a third for hwconfig; both flash outcomes in each
                        // branch currently return the same device type.
                        string hwConfigString = this.GetHWConfigFullString().ToLower();

                        if (-1 != hwConfigString.IndexOf("flash = mt25ql", 0, StringComparison.InvariantCultureIgnoreCase))
                        {
                            deviceType = CoreLibrary_DeviceType.Cinder640BaeCamera; // 640BAE cameras are now sold with this flash part
                        }
                        else
                        {
                            deviceType = CoreLibrary_DeviceType.Cinder640BaeCamera;
                        }
                    }
                    else if (-1 != sensorString.IndexOf("l3 320x256", 0, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // "sensor": "L3 320x256"   
                        deviceType = CoreLibrary_DeviceType.CinderEngine;
                    }
                    else if (-1 != sensorString.IndexOf("ulis atto640d", 0, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // "sensor": "ULIS ATTO640D"
                        string hwConfigString = this.GetHWConfigFullString().ToLower();

                        if (-1 != hwConfigString.IndexOf("flash = mt25ql", 0, StringComparison.InvariantCultureIgnoreCase))
                        {
                            deviceType = CoreLibrary_DeviceType.Cinder640UlisCamera; // 640ulis cameras are now sold with this flash part
                        }
                        else
                        {

                            deviceType = CoreLibrary_DeviceType.Cinder640UlisCamera;
                        }
                    }

                    else
                    {
                        // Unknown sensors leave the type undetected, so DeviceType retries and
                        // does not cache it.
                        deviceType = CoreLibrary_DeviceType.Unknown;
                    }
                }

            }

            return deviceType;
        }

        public string GetSensor()
        {
            // Returns the raw sensor text, such as "Cinder 640x512", or an empty string when the
            // request fails.
            try
            {
                // curl -v http://localhost:8080/engine/:get sensor
                HttpWebRequest req = null;
                req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:get sensor");

                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";

                return SendHttpRequestAndReceiveTextResponse(req);
            }
            catch
            {
            }

            return string.Empty;
        }
        public string GetHWConfigFullString()
        {
            // Returns the raw hwconfig text, or an empty string on failure; GetEngineInfo splits
            // it on commas and GetEngineType searches it for "flash = mt25ql".
            try
            {
                // curl -v http://localhost:8080/engine/:get hwconfig
                HttpWebRequest req = null;
                req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:get hwconfig");

                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";

                return SendHttpRequestAndReceiveTextResponse(req);
            }
            catch
            {
            }

            return string.Empty;
        }

        private void ShowDebugMessageBox(string mbCaption, string dataLabel, string camSerial)
        {
            // Shows the text followed by each UTF-16 code unit as four upper-case hex digits, so
            // "AB" adds "0041 0042 "; the WPF MessageBox is modal and blocks the calling thread
            // until it is closed.
            StringBuilder sb = new StringBuilder();
            sb.Append(dataLabel + " string: '" + camSerial + "'");
            sb.AppendLine();
            sb.Append("Bytes: ");
            string testString = camSerial;
            for (int i = 0; i < testString.Length; i++)
            {
                int charCode = testString[i];
                string hexVal = charCode.ToString("X4");
                sb.Append(hexVal + " ");
            }

            System.Windows.MessageBox.Show(sb.ToString(), mbCaption);

        }
        public virtual JsonCameraInfo_Rev3 GetCameraInfo_Rev3(string cameraIpAddress = null, Action<String> writeLine = null)
        {
            // With an explicit address the info is always fetched again and the cache overwritten;
            // without one m_ipAddress is used and the cache is reused once filled.
            bool setInCachedValue = true;
            if (String.IsNullOrEmpty(cameraIpAddress))
            {
                cameraIpAddress = this.m_ipAddress;
                setInCachedValue = false;
            }

            // make this into an object that can be set and initalized only if it needs to be needs persist
            if (setInCachedValue || _cachedCameraInfo == null)
            {
                // The token is passed explicitly because the static method has no access to
                // instance state.
                _cachedCameraInfo = GeminiCamera.GetCameraInfo_Rev3_static(CameraCommsToken, cameraIpAddress, writeLine);
                if (null != _cachedCameraInfo)
                {
                    // Serials are stored upper-case whatever the camera reports, so "ab12" is kept
                    // as "AB12".
                    _cachedCameraInfo.camera_serial_number = _cachedCameraInfo.camera_serial_number.ToUpperInvariant();
                }
            }

            return _cachedCameraInfo;
        }

        /// <summary>
        /// Returns the results of the cammera info response
        /// </summary>
        /// <param name="token"></param>
        /// <param name="cameraIpAddress"></param>
        /// <param name="writeLine"></param>
        /// <returns></returns>
        public static JsonCameraInfo_Rev3 GetCameraInfo_Rev3_static(string token, string cameraIpAddress = null, Action<String> writeLine = null)
        {
            // Tries GET /camera/ping and, if that gives no text, GET /camera/caminfo, then reads
            // the reply as a string dictionary. A failure or empty reply on both leaves Json.NET
            // returning null and this method returns null. A reply missing camera_serial_number,
            // camera_hardware_config or both engine serial keys throws KeyNotFoundException, and
            // non-numeric text throws FormatException, neither caught here.
            JsonCameraInfo_Rev3 jci = null;

            if (cameraIpAddress != null)
            {
                HttpWebRequest req;
                req = (HttpWebRequest)WebRequest.Create(cameraIpAddress + "/camera/ping");
                req.Method = "GET"; // GET, not POST

                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                string responseText = GeminiCamera.SendHttpRequestAndReceiveTextResponse(req);

                // An empty string is also what the text helper returns on failure, so a failed
                // ping falls through to caminfo.
                if (String.IsNullOrEmpty(responseText))
                {
                    // Get camera info.
                    req = (HttpWebRequest)WebRequest.Create(cameraIpAddress + "/camera/caminfo");

                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    //curl - v - X GET http://localhost:8080/camera/caminfo
                    req.Method = "GET";


                    responseText = GeminiCamera.SendHttpRequestAndReceiveTextResponse(req);
                }

                Dictionary<String, String> result = GeminiCamera.deserializeVersionsToDictionary(responseText);
                if (null != result)
                {
                    jci = new JsonCameraInfo_Rev3();

                    jci.camera_serial_number = result["camera_serial_number"];

                    string forthdigits = result["camera_hardware_config"];

                    // Must be decimal text, so "1" becomes 1 and "0x1" throws FormatException.
                    jci.camera_hardware_config = int.Parse(forthdigits);

                    string camera_frame_rate = string.Empty;
                    // Frame rate is optional: a missing key leaves camera_frame_rate at its
                    // default.
                    result.TryGetValue("camera_frame_rate", out camera_frame_rate);
                    if (!string.IsNullOrEmpty(camera_frame_rate))
                    {
                        jci.camera_frame_rate = int.Parse(camera_frame_rate);
                    }

                    if (result.ContainsKey("aurora_serial_number")) // Aurora Engine SN in backdoor
                    {
                        jci.engine_serial_number = result["aurora_serial_number"];
                    }
                    else // for Gemini/Cinder base camera
                    {
                        // Without aurora_serial_number this key is required; its absence throws
                        // KeyNotFoundException.
                        jci.engine_serial_number = result["gemini_serial_number"];
                    }
                }
            }

            return jci;
        }

        /// <summary>
        /// Here to set the PIN number for the camera to aquire a token.
        /// </summary>
        /// <returns></returns>
        public string Authenticate()

        {
            // Makes up to four POSTs to /camera/authenticate, each with a 10-second timeout and
            // the PIN in a request header named "Authenticate", accepting any certificate. The
            // first reply containing "token" ends the loop; a parsed token is stored in
            // CameraCommsToken, which makes PIN_Is_Valid true and adds Bearer headers to later
            // requests. After four failures an empty string is returned and the stored token is
            // unchanged.
            string responseResult = String.Empty;

            for (int nCount = 4; nCount > 0; nCount--)
            {
                try
                {


                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(this.IpAddress + "/camera/authenticate");

                    req.Method = "POST";
                    req.Timeout = 10000;

                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;

                    req.Headers.Add("Authenticate", CameraPIN);

                    string jsonResponse = SendHttpRequestAndReceiveTextResponse(req);
                    if (jsonResponse.Contains("token"))
                    {
                        Dictionary<String, Object> resp = JsonConvert.DeserializeObject<Dictionary<String, Object>>(jsonResponse);
                        if (null != resp)
                        {
                            Object obj = null;
                            if (resp.TryGetValue("token", out obj))
                            {
                                // A token member that is not a string throws InvalidCastException
                                // before the break; the empty catch absorbs it and the loop tries
                                // again.
                                responseResult = (string)obj;
                                this.CameraCommsToken = responseResult;
                            }
                        }
                        // The loop ends once "token" appears in the reply, even if no usable token
                        // member was parsed, in which case the result stays empty.
                        break;
                    }
                }
                catch { }
            }
            return responseResult;
        }

        #region Video File Transfers


        /// <summary>
        /// Directory entry information - see GetDirectoryContents_Rev3() - JsonCameraInfo_Rev3
        /// </summary>
        [DataContract]
        public class CameraDirEntry
        {
            //Static parser///////////////////////////
            public CameraDirEntry()
            {

            }

            /// <summary>
            /// Builds an entry from one listing object; size is hex text, so "1a2b" becomes 6699,
            /// and a missing size member throws because UInt32.Parse rejects null.
            /// </summary>
            public CameraDirEntry(JContainer data)
            {
                filename = (String)data["filename"];
                type = (String)data["type"];
                moddate = (String)data["moddate"];
                modtime = (String)data["modtime"];
                size = UInt32.Parse((String)data["size"], System.Globalization.NumberStyles.HexNumber);
            }


            //start members

            [DataMember]
            internal string filename;

            [DataMember(Name = "type")]
            internal string type;

            [DataMember(Name = "moddate")]
            internal string moddate;

            [DataMember(Name = "modtime")]
            internal string modtime;

            [DataMember(Name = "size")]
            internal UInt32 size;


            //end members

            private System.Nullable<System.DateTime> _parsedDateTime = null;

            //begin helper methods


            public string Filename
            {
                get
                {
                    return this.filename;
                }
            }
            public GeminiCamera.DirectoryEntryType Type
            {
                get
                {
                    // Comparison ignores case, so "DIR" and "File" are recognized; any other type
                    // string gives Unknown, and such entries are skipped by the recursive listing.
                    if (String.Compare("dir", this.type, true) == 0)
                    {
                        return DirectoryEntryType.DirectoryEntry;
                    }
                    else if (String.Compare("file", this.type, true) == 0)
                    {
                        return DirectoryEntryType.FileEntry;
                    }

                    return DirectoryEntryType.Unknown;
                }
            }
            public String ModDate
            {
                get
                {
                    return this.moddate;
                }
            }
            public String ModTime
            {
                get
                {
                    return this.modtime;
                }
            }
            public System.DateTime ModifiedTimestamp
            {
                get
                {
                    // Parsed once with the en-US culture from moddate and modtime joined by a
                    // space, then cached; text that does not parse throws FormatException on every
                    // read, because nothing is cached in that case.
                    if (false == this._parsedDateTime.HasValue)
                    {
                        // such a string mm/dd/yyyy
                        IFormatProvider provider = new System.Globalization.CultureInfo("en-US", true);

                        this._parsedDateTime = System.DateTime.Parse(this.moddate + " " + this.modtime, provider, System.Globalization.DateTimeStyles.AllowInnerWhite);
                    }

                    return this._parsedDateTime.Value;
                }
            }

            public UInt32 Size
            {
                get
                {
                    return this.size;
                }
            }

            //end members

        };


        /// <summary>
        /// Values returned by CameraDirEntry.Type; Unknown covers any type string other than "dir"
        /// and "file".
        /// </summary>
        public enum DirectoryEntryType { Unknown = 0, DirectoryEntry = 1, FileEntry = 2 };
        // this is the camera param for the folders.
        public enum FilesystemRoot { eMMC, USB, SD, SELMETRA_ROOT };
        public enum ImageType { PDATA = 0, VL = 1, BLENDED = 2, Unknown = 99 };

        /// <summary>
        /// Arguments are the file path, the total Content-Length and the bytes already written
        /// before the current chunk.
        /// </summary>
        public delegate void FileTransferProgressHandler(String filename, long fileSize, long transferredByteCount);
        /// <summary>
        /// Raised by GetFileContents_ToTempFile on the calling thread once per chunk read.
        /// </summary>
        public event FileTransferProgressHandler FileTransferProgress;

        /// <summary>
        /// Returns a directory listing in the form of a dictionary
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        public virtual Dictionary<String, CameraDirEntry> GetDirectoryContents(FilesystemRoot root, string dirpath)
        {
            // Lists one directory: the root name and path form the URL, such as
            // /camera/filesystem/SD/DCIM. A failed request makes the text helper return an empty
            // string, which deserializes to no entries, so the result is an empty dictionary
            // rather than an exception.
            if (dirpath.StartsWith("/") == false)
            {
                dirpath = "/" + dirpath;
            }

            Dictionary<String, CameraDirEntry> entries = new Dictionary<string, CameraDirEntry>();
            // curl - v - X GET http://localhost:8080/camera/filesystem/SD
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/filesystem/" + root.ToString() + dirpath);

            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            // 600,000 ms is ten minutes.
            req.Timeout = 600000;  //This can take a very long time, so very long timeout.
            req.Method = "GET";

            String resptext = null;
            try
            {
                resptext = SendHttpRequestAndReceiveTextResponse(req);
            }
            catch (Exception)
            {
            }

            if (resptext != null)
            {
                entries = deserializeToDictionary(resptext);
            }

            return entries;
        }

        /// <summary>
        /// Returns a list of files on the camera, recursive listing with path information in the case of files.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="dirpath"></param>
        /// <param name="recurse"></param>
        /// <param name="flattenResults"></param>
        /// <returns></returns>
        public virtual Dictionary<String, Object> GetDirectoryContents(GeminiCamera.FilesystemRoot root, string dirpath, bool recurse, bool flattenResults)
        {
            // Walks the listing and descends into every directory entry with one request per
            // directory. Flattened results map paths such as "SD/DCIM/a.jpg" to file entries;
            // otherwise each directory's entries become a nested dictionary stored under that
            // directory's key. An exception anywhere stops the walk and returns what was collected
            // so far.
            Dictionary<String, Object> entries = new Dictionary<string, Object>();
            Dictionary<String, CameraDirEntry> unsortedEntries;

            try
            {
                unsortedEntries = GetDirectoryContents(root, dirpath);
                foreach (String nameKey in unsortedEntries.Keys)
                {
                    GeminiCamera.CameraDirEntry dirEntry;

                    dirEntry = unsortedEntries[nameKey];

                    if (null != dirEntry)
                    {
                        String key = string.Empty;

                        // Example: root SD, dirpath "/DCIM" and file "a.jpg" give "SD" + "/DCIM" +
                        // "/" + "a.jpg" = "SD/DCIM/a.jpg"; dirpath "DCIM" without a leading slash
                        // gets one inserted and ends the same way.
                        if (flattenResults)
                        {
                            key = root.ToString();
                            if (false == key.EndsWith("/") && false == dirpath.StartsWith("/"))
                            {
                                key += "/";
                            }
                            key += dirpath;
                            if (false == key.EndsWith("/"))
                            {
                                key += "/";
                            }
                            key += dirEntry.Filename;
                        }
                        else
                        {
                            key = nameKey;
                        }

                        if (dirEntry.Type == DirectoryEntryType.FileEntry)
                        {
                            entries[key] = dirEntry;
                        }
                        else if (dirEntry.Type == DirectoryEntryType.DirectoryEntry)
                        {
                            String nextDir = dirpath;
                            if (false == nextDir.EndsWith("/"))
                            {
                                nextDir += "/";
                            }

                            nextDir += dirEntry.Filename;

                            // The recursion gets the joined path, such as "/DCIM/100"; keys from
                            // deeper levels are merged into this dictionary when flattening.
                            Dictionary<String, Object> result = GetDirectoryContents(root, nextDir, recurse, flattenResults);
                            if (flattenResults)
                            {
                                foreach (String resKey in result.Keys)
                                {
                                    entries[resKey] = result[resKey];
                                }
                            }
                            else
                            {
                                entries[key] = result;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return entries;
        }


        /// <summary>
        /// De serializes a string to a dictionary.
        /// </summary>
        /// <param name="st"></param>
        /// <returns></returns>
        private Dictionary<String, CameraDirEntry> deserializeToDictionary(String st)
        {
            // Each top-level member of the reply must be a JSON object, cast to JContainer for the
            // entry constructor; a primitive member throws. Null or empty text returns an empty
            // dictionary.
            Dictionary<String, CameraDirEntry> stuff = new Dictionary<string, CameraDirEntry>();
            Dictionary<String, Object> resp = JsonConvert.DeserializeObject<Dictionary<String, Object>>(st);


            if (null != resp)
            {
                foreach (String key in resp.Keys)
                {
                    GeminiCamera.CameraDirEntry ent = new GeminiCamera.CameraDirEntry((JContainer)resp[key]);
                    stuff[key] = ent;

                }
            }

            return stuff;
        }

        string PortNumberForFileTransfer
        {
            get
            {
                // Chooses the plain-HTTP port from the SOC version: 3.99.55 and later builds of
                // 3.99, any 3.x with a middle part above 99 and any major above 3 use ":8080", so
                // 3.99.54 gives ":80", 3.100.0 gives ":8080" and 4.0.0 gives ":8080". A missing
                // version or any exception leaves ":80". The first read can send a version request
                // through GetCameraVersion.
                string portNum = ":80"; // default
                try
                {
                    bool requires8080 = false;
                    var versions = this.GetCameraVersion(_currentConnectedDevice);
                    if (versions != null)
                    {
                        var socVersion = versions.SOCVersion;
                        if (socVersion.Major == 3)
                        {
                            // check for build number
                            if (socVersion.Mid == 99 && socVersion.Minor >= 55) // had to deal with spbranch SOC version tagget as this: v3.99.55.el6
                            {
                                requires8080 = true;
                            }

                            if (socVersion.Mid > 99)
                            {
                                requires8080 = true;
                            }
                        }

                        if (socVersion.Major > 3)
                        {
                            requires8080 = true;
                        }

                        if (requires8080)
                        {
                            portNum = ":8080";
                        }
                    }
                }
                catch
                {
                }

                return portNum;
            }
        }

        /// <summary>
        /// Retrieves the contents of the specified file on the gemini camera.
        /// </summary>
        /// <param name="dirpath">MUST start with a /</param>
        /// <param name="offset"></param>
        /// <param name="byteCount"></param>
        /// <returns></returns>
        public virtual byte[] GetFileContents(String dirpath, int offset, int byteCount)
        {
            // Downloads a file or a byte range. With a token the request goes to IpAddress;
            // without one it goes to plain HTTP at the device location on the port from
            // PortNumberForFileTransfer. Request errors propagate; a reply without a positive
            // Content-Length returns null.
            byte[] bytes = null;

            var token = CameraCommsToken;
            if (dirpath.StartsWith("/") == false)
            {
                dirpath = "/" + dirpath;
            }

            string ipAddr = string.Empty;
            if (!string.IsNullOrEmpty(token))
            {
                ipAddr = IpAddress;
            }
            else
            {
                ipAddr = "http://" + this.CurrentConnectedDevice.Location + PortNumberForFileTransfer;
            }

            String url = ipAddr + "/camera/filesystem" + dirpath;
            // The range is added only when both values differ from -1, so offset 0 and byteCount
            // 4096 give "?offset=0&size=4096", while -1 for either fetches the whole file.
            if ((-1 != offset) && (-1 != byteCount))
            {
                url += "?offset=" + offset.ToString();
                url += "&size=" + byteCount.ToString();
            }
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

            if (!string.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            // Both the connect and read/write limits are 5 seconds, fixed regardless of size.
            req.Timeout = 5000; // 5 seconds
            req.ReadWriteTimeout = 5000;
            req.Method = "GET";
            req.Accept = "application/octet-stream"; // this is required

            using (HttpWebResponse fileresponse = (HttpWebResponse)req.GetResponse())
            {
                if (fileresponse == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }
                if (fileresponse.ContentLength > 0)
                {
                    using (BinaryReader reader = new BinaryReader(fileresponse.GetResponseStream()))
                    {
                        bytes = reader.ReadBytes((int)fileresponse.ContentLength);
                        fileresponse.Close();
                        reader.Close();
                    }
                }
            }

            return bytes;


        }

        /// <summary>
        /// Retrieves the contents of the specified file on the gemini camera.
        /// </summary>
        /// <param name="dirpath">MUST start with a /</param>
        /// <param name="offset"></param>
        /// <param name="byteCount"></param>
        /// <returns></returns>
        public virtual Boolean GetFileContents_ToTempFile(String dirpath, int offset, int byteCount, String tempFilename)
        {
            // Streams a file or byte range to tempFilename in chunks of at most 1,000,000 bytes,
            // raising FileTransferProgress per chunk. Returns true once every byte of
            // Content-Length has been written; a reply with no positive Content-Length, or an
            // exception while creating the file or reading, returns false. Errors opening the
            // request propagate to the caller.
            Boolean retValue = false;
            String token = CameraCommsToken;
            if (dirpath.StartsWith("/") == false)
            {
                dirpath = "/" + dirpath;
            }
            string ipAddr = string.Empty;
            if (!string.IsNullOrEmpty(token))
            {
                ipAddr = IpAddress;
            }
            else
            {
                ipAddr = "http://" + this.CurrentConnectedDevice.Location + PortNumberForFileTransfer;
            }

            String url = ipAddr + "/camera/filesystem" + dirpath;
            if ((-1 != offset) && (-1 != byteCount))
            {
                url += "?offset=" + offset.ToString();
                url += "&size=" + byteCount.ToString();
            }

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            if (!string.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            // Example: 2,000,000 bytes give 5,000 + 2,000 = 7,000 ms; byteCount -1 for a whole
            // file gives 5,000 + 0 because integer division of -1 by 1000 is 0.
            req.Timeout = 5000 + (byteCount / 1000); // This should allow about 1 KByte/ms, faster than the connection itself, so it will time out if the camera doesnt start talking quickly
            req.ReadWriteTimeout = 5000 + (byteCount / 1000);
            req.Method = "GET";
            req.Accept = "application/octet-stream"; // this is required

            using (HttpWebResponse fileresponse = (HttpWebResponse)req.GetResponse())
            {
                if (fileresponse == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }
                if (fileresponse.ContentLength > 0)
                {
                    try
                    {
                        FileStream outstream = File.Create(tempFilename);

                        using (BinaryReader reader = new BinaryReader(fileresponse.GetResponseStream()))
                        {
                            Int64 totalByteCount = 0;
                            Int64 originalContentLength = fileresponse.ContentLength;

                            // Example for 2,500,000 bytes: chunks of 1,000,000, 1,000,000 and
                            // 500,000, the last size set when the remainder drops below maxRead.
                            Int64 maxRead = originalContentLength;
                            if (maxRead > (1000 * 1000))
                            {
                                maxRead = 1000 * 1000;
                            }

                            while (originalContentLength > 0)
                            {
                                byte[] bytes = reader.ReadBytes((int)maxRead);
                                outstream.Write(bytes, 0, bytes.Length);
                                if (null != FileTransferProgress)
                                {
                                    // Reported before the chunk is added, so for 2,500,000 bytes
                                    // the events carry 0, 1,000,000 and 2,000,000.
                                    FileTransferProgress(dirpath, fileresponse.ContentLength, totalByteCount);
                                }

                                originalContentLength -= bytes.Length;

                                totalByteCount += bytes.Length;


                                if (originalContentLength < maxRead)
                                {
                                    maxRead = originalContentLength;
                                }

                            }

                            outstream.Close();
                            fileresponse.Close();
                            reader.Close();
                            retValue = true;

                        }
                    }
                    catch
                    {
                        retValue = false;
                    }
                }
            }

            return retValue;


        }

        /// <summary>
        /// Deletes the specified file from the camera.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="dirpath">MUST start with a /</param>
        public void DeleteFile(FilesystemRoot root, String dirpath)
        {
            // DELETE on /camera/filesystem/{root}{path}; the reply is ignored and a failure is
            // silent, because the text helper swallows errors.
            if (dirpath.StartsWith("/") == false)
            {
                dirpath = "/" + dirpath;
            }
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/filesystem" + "/" + root.ToString() + dirpath);

            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "DELETE";
            SendHttpRequestAndReceiveTextResponse(req);
        }

        /// <summary>
        /// Sends a file on the camera, suspends calling thread until send is complete
        /// </summary>
        /// <param name="root"></param>
        /// <param name="dirpath">MUST start with a /</param>
        /// <param name="data"></param>
        public void SendFile(FilesystemRoot root, String dirpath, byte[] data)
        {
            // Uploads data to /camera/filesystem/{root}{path} through the multipart helper with an
            // empty first part and a ten-minute timeout. The upload URL always uses IpAddress,
            // unlike GetFileContents. The trimmed reply must end with "OK" or "successfully!",
            // otherwise InvalidDataException is thrown; a failed request returns an empty string
            // and therefore throws too.
            if (dirpath.StartsWith("/") == false)
            {
                dirpath = "/" + dirpath;
            }

            // curl - v - X POST --data-binary @testlogo_new.png http://localhost:8080/camera/filesystem/eMMC/hello.png

            String url = IpAddress + "/camera/filesystem" + "/" + root.ToString() + dirpath;

            String theResponse = this.SendMultipartMixedRequestAndReceiveTextResponse(url, data).TrimEnd('\r', '\n');


            if (theResponse.EndsWith("OK") == false && theResponse.EndsWith("successfully!") == false)
            {
                throw new InvalidDataException("Unexpected result (time out?) or NAK for fine offsets");
            }
        }
        #endregion




        #region FFTP and flashing

        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        public void FlashProgram(FlashType flashType, UInt32 startBlock, byte[] data)
        {
            //Lock during the whole flashing procedure..
            //only one flash operation at a time..
            //probably not necesseary but adds some safety.
            lock (_communicationsLock)
            {

                // The lock is held for the whole procedure, including every sleep, so other
                // requests from any instance wait until flashing ends. Block 64 is accepted and 65
                // or more is rejected.
                if (startBlock > NUM_MIR320_FLASH_BLOCKS)
                {
                    throw new ArgumentOutOfRangeException("start block > number of blocks.");
                }

                String jsonString = string.Empty;
                // Up to four attempts; each sleeps SHORT_TIMEOUT, fetches a new salt for the key,
                // uploads, then waits one second before checking the reply, and a failed attempt
                // waits one more second.
                int nRetry = 4;
                while (nRetry > 0)
                {
                    try
                    {


                        System.Threading.Thread.Sleep(SHORT_TIMEOUT);

                        String url = string.Empty;

                        String key = this.GenerateKeyForMultipartMixedRequest();
                        MemoryStream msJson = new MemoryStream();

                        url = m_ipAddress + "/engine/:flash prog";

                        JsonFlashProgramRequest bodyInfo = new JsonFlashProgramRequest();
                        // The JSON part is written alphabetically as
                        // {"address":startBlock,"id":flashType,"key":"..."} with the hex key
                        // lower-cased.
                        bodyInfo.key = key.ToLower();
                        bodyInfo.id = (uint)flashType;
                        bodyInfo.address = startBlock;
                        DataContractJsonSerializer sz = new DataContractJsonSerializer(typeof(JsonFlashProgramRequest));
                        sz.WriteObject(msJson, bodyInfo);

                        JsonResponse resp = this.SendMultipartMixedRequestAndReceiveJsonResponse(url, msJson, data, null);

                        // I see no reason to DOS join the camera by asking for status so quickly, wait a second and then look...
                        Thread.Sleep(1000);

                        // A null reply makes this line throw NullReferenceException, which the
                        // catch below absorbs, so the attempt counts as failed and the loop tries
                        // again.
                        jsonString = resp.returnString.TrimEnd('\r', '\n');

                        if (jsonString.CompareTo("ACK") == 0)
                        {
                            break;
                        }

                    }
                    catch (Exception) { }
                    nRetry--;

                    Thread.Sleep(1000);
                }

                // After the loop an empty string means no attempt produced a reply line, while any
                // other non-ACK text means the camera answered but did not accept the block.
                if (String.IsNullOrEmpty(jsonString))
                {
                    throw new InvalidDataException("JSON returns EMPTY string!");
                }

                if (jsonString.CompareTo("ACK") != 0)
                {
                    throw new InvalidDataException("Unexpected result (time out?) or NAK for fine offsets");
                }
            }
        }



        /// <summary>
        /// not implemented for mir320, used for BAE camera
        /// </summary>
        /// <param name="target"></param>
        /// <param name="data"></param>
        public void FlashProgram_Cinder640(GeminiCamera.FirmwareTarget target, Byte[] data)
        {
            // Only the Cinder 640 BAE and ULIS engine and camera types are accepted; any other
            // DeviceType throws ArgumentOutOfRangeException before anything is sent.
            switch (this.DeviceType)
            {
                case GeminiCamera.CoreLibrary_DeviceType.Cinder640BaeEngine:
                case GeminiCamera.CoreLibrary_DeviceType.Cinder640BaeCamera:
                case GeminiCamera.CoreLibrary_DeviceType.Cinder640UlisEngine:
                case GeminiCamera.CoreLibrary_DeviceType.Cinder640UlisCamera:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("wrong camera type");

            }

            String jsonString = string.Empty;
            int nRetry = 4;
            // The camera's reply is read as a hex delay in milliseconds; a positive value is the
            // success signal.
            int flashDelayMs = 0;

            while (nRetry > 0)
            {
                try
                {


                    System.Threading.Thread.Sleep(SHORT_TIMEOUT);

                    String url = string.Empty;

                    String key = this.GenerateKeyForMultipartMixedRequest();
                    MemoryStream msJson = new MemoryStream();


                    url = m_ipAddress + "/engine/fftp_xfer";

                    JsonFlashProgramRequest_Cinder640 bodyInfo = new JsonFlashProgramRequest_Cinder640();
                    bodyInfo.key = key.ToLower();

                    string fftpID = string.Empty;

                    // Unknown and CameraMainBoard throw inside the try; the catch swallows it, so
                    // all four attempts fail the same way, each after a salt request, and the
                    // method ends with the "JSON returns EMPTY string!" exception.
                    switch (target)
                    {
                        case FirmwareTarget.VLCM:
                            fftpID = "E";
                            break;
                        case FirmwareTarget.Aptina:
                            fftpID = "C";
                            break;
                        case FirmwareTarget.Engine:
                            fftpID = "0";
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("unknown firmware type for this camera");
                    }

                    bodyInfo.fftp_id = fftpID;
                    // For VLCM these become ":nvfile write E 0" and ":nvfile close E 1"; the body
                    // is written alphabetically with fftp_id, key, post_cmd and pre_cmd.
                    bodyInfo.pre_cmd = ":nvfile write " + fftpID + " 0";
                    bodyInfo.post_cmd = ":nvfile close " + fftpID + " 1";

                    DataContractJsonSerializer sz = new DataContractJsonSerializer(typeof(JsonFlashProgramRequest_Cinder640));
                    sz.WriteObject(msJson, bodyInfo);

                    // The binary part is named "data.bin" here instead of the default
                    // "binaryData".
                    JsonResponse resp = this.SendMultipartMixedRequestAndReceiveJsonResponse(url, msJson, data, "data.bin");

                    jsonString = resp.returnString.TrimEnd('\r', '\n');
                    try
                    {
                        // Example: "1F40" gives 8,000 ms and the loop then sleeps 2,000 ms, a
                        // quarter of it. Text that is not hex, such as "ACK", fails to parse and
                        // leaves 0, so the attempt counts as failed.
                        flashDelayMs = int.Parse(jsonString, System.Globalization.NumberStyles.HexNumber);
                    }
                    catch { }

                    if (flashDelayMs > 0)
                    {
                        Thread.Sleep(flashDelayMs / 4);
                        break;
                    }

                }
                catch (Exception) { }
                nRetry--;

                Thread.Sleep(1000);
            }

            if (String.IsNullOrEmpty(jsonString))
            {
                throw new InvalidDataException("JSON returns EMPTY string!");
            }

            // A reply was received but gave no positive delay.
            if (flashDelayMs <= 0)
            {
                throw new InvalidDataException("Unexpected result (time out?) or NAK for flash write");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="osImage"></param>
        public string UpdateOsImage(byte[] osImage)
        {

            // Builds {"key":"..."} with the upper-case hex key and posts the image to
            // /camera/firmware. Returns the camera's trimmed reply, or "Failed" when SendOsImage
            // throws or rejects its inputs. The key is computed before the try, so a failure
            // fetching the salt propagates to the caller instead of becoming "Failed".
            String url = this.IpAddress + "/camera/firmware";
            JsonUpdateOsImage bodyInfo = new JsonUpdateOsImage();
            bodyInfo.key = this.GenerateKeyForMultipartMixedRequest();
            MemoryStream msJson = new MemoryStream();
            DataContractJsonSerializer sz = new DataContractJsonSerializer(typeof(JsonUpdateOsImage));
            sz.WriteObject(msJson, bodyInfo);
            String returnResp = "Passed";
            try
            {
                returnResp = this.SendOsImage(url, msJson, osImage);
            }
            catch (Exception)
            {
                returnResp = "Failed";
            }

            return returnResp;
        }

        private string SendOsImage(String url, MemoryStream msJson, byte[] data)
        {
            lock (_communicationsLock)
            {


                // Invalid arguments return the text "Failed" rather than throwing, matching what
                // UpdateOsImage returns for exceptions.
                if (null == data || String.IsNullOrEmpty(url) || msJson == null)
                {
                    return "Failed";
                }



                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);


                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "POST";
                // Math.Max never yields less than Int32.MaxValue - 100 ms: a 10,000,000-byte image
                // gives 100,000 + 200,000,000 = 200,100,000, which is smaller, so Int32.MaxValue -
                // 100 is used.
                req.Timeout = Math.Max(Int32.MaxValue - 100, 100000 + (data.Length * 20)); // supports small OS files

                // Without buffering the image is sent straight from the array as it is written,
                // rather than being copied again inside HttpWebRequest.
                req.AllowWriteStreamBuffering = false;
                req.KeepAlive = false;   //support Multiplefilesend

                String boundaryStr = "boundary_.oOo._" + RandomString(14) + "==" + RandomString(24);
                req.ContentType = "multipart/mixed; " + boundaryStr;

                byte[] boundary = System.Text.Encoding.ASCII.GetBytes("--" + boundaryStr + "\r\n");
                byte[] headerjso = System.Text.Encoding.ASCII.GetBytes("Content-Type: application/json\r\n\r\n");
                byte[] headerbin = System.Text.Encoding.ASCII.GetBytes("Content-Type: application/octet-stream\r\n");
                byte[] headerdisp = System.Text.Encoding.ASCII.GetBytes("Content-Disposition: form-data; name=\"firmware.bin\"\r\n\r\n");
                byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundaryStr + "--");


                string postcrlf = "\r\n";
                byte[] postcrlfBs = System.Text.Encoding.ASCII.GetBytes(postcrlf);


                // The multipart headers are collected into one array; the firmware image is written separately.
                List<byte> listTemp = new List<byte>();
                listTemp.AddRange(boundary);
                listTemp.AddRange(headerjso);
                listTemp.AddRange(msJson.ToArray());
                listTemp.AddRange(postcrlfBs);
                listTemp.AddRange(boundary);
                listTemp.AddRange(headerbin);
                listTemp.AddRange(headerdisp);

                // ContentLength is the header bytes plus image plus trailer, so it matches the
                // three writes below exactly.
                Int64 dataLength = listTemp.Count + data.Length + trailer.Length;
                req.ContentLength = dataLength;

                // Collects generation 0, waits for the heap to settle and pauses one second before
                // the large write starts.
                GC.Collect(0, GCCollectionMode.Forced);
                GC.GetTotalMemory(true);
                Thread.Sleep(1000);

                using (Stream theStream = req.GetRequestStream())
                {
                    theStream.Write(listTemp.ToArray(), 0, listTemp.Count);
                    theStream.Write(data, 0, data.Length);
                    theStream.Write(trailer, 0, trailer.Length);
                }

                // clean up memory on these support objects that dont have a chunking methodology
                listTemp = null;
                GC.Collect(0, GCCollectionMode.Forced);
                GC.GetTotalMemory(true);

                string theResponse = string.Empty;
                using (WebResponse webResp = req.GetResponse())
                {
                    if (webResp == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }

                    using (StreamReader reader = new StreamReader(webResp.GetResponseStream()))
                    {
                        theResponse = reader.ReadToEnd();
                        theResponse = theResponse.Trim();
                        webResp.Close();
                        reader.Close();
                    }
                }

                // clean up memory on these support objects that dont have a chunking methodology
                GC.Collect(0, GCCollectionMode.Forced);
                GC.GetTotalMemory(true);

                return theResponse;
            }
        }

        #endregion FFTP and flashing


        public void PressAndReleaseKey(GeminiCamera.Qt_Keymapping key, int msToHold)
        {
            // Press and release are separate posts separated by a blocking sleep on the calling
            // thread; a failed press is swallowed, so the release is still sent.
            PostGUIEvent_Key(GUIAction.press, key);
            Thread.Sleep(msToHold);
            PostGUIEvent_Key(GUIAction.release, key);
        }

        public void PostGUIEvent_Key(GUIAction action, GeminiCamera.Qt_Keymapping key, bool autorepeat = false)
        {
            // curl -v --upload-file guievent.json --header "Content-Type:application/json" http://localhost:8080/camera/GUI_event
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/GUI_event");

            // POST /camera/GUI_event with a one-second timeout. For Qt_Key_Escape and press the
            // body is {"event":"keypress","type":"press","key":"0x01000000","autorepeat":"false"};
            // the reply is ignored and errors are swallowed.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Timeout = 1000;
            req.Method = "POST";

            StringBuilder body = new StringBuilder();
            body.Append("{\"event\":\"keypress\",");
            body.Append("\"type\":\"");
            body.Append(action.ToString());
            body.Append("\",");
            body.Append("\"key\":\"0x");
            // Formatting an enum with "x" pads to two hex digits per byte of its int type, so
            // Qt_Key_A (65) is written as "00000041" after the "0x".
            body.Append(key.ToString("x"));
            body.Append("\",");
            body.Append("\"autorepeat\":\"");
            // bool.ToString gives "True" or "False", lower-cased here and sent as a quoted string.
            body.Append(autorepeat.ToString().ToLower());
            body.Append("\"");
            body.Append("}");

            string theResponse = string.Empty;

            String response = body.ToString();

            try
            {
                theResponse = this.SendHttpRequestWithJsonAndReceiveStringResponse(req, response);
            }
            catch { }
        }

        public void PostGUIEvent_Mouse(GUIAction action, MouseEventArgs e)
        {
            //we are only postingg the left mouse button events only as the Camera WZ
            if (MouseButtons.Left == e.Button)
            {
                // curl -v --upload-file guievent.json --header "Content-Type:application/json" http://localhost:8080/camera/GUI_event
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/GUI_event");

                // Left-button events only; other buttons send nothing. X and Y go out as quoted
                // decimal text, such as "globalX":"120", with a one-second timeout and errors
                // swallowed.
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }
                req.Timeout = 1000;
                req.Method = "POST";

                StringBuilder body = new StringBuilder();
                body.Append("{\"event\":\"mouse\",");
                body.Append("\"type\":\"");
                body.Append(action.ToString());
                body.Append("\",");
                body.Append("\"globalX\":\"");
                body.Append(e.X.ToString("0"));
                body.Append("\",");
                body.Append("\"globalY\":\"");
                body.Append(e.Y.ToString("0"));
                body.Append("\"");
                body.Append("}");

                String response = body.ToString();
                string theResponse = string.Empty;
                try
                {
                    theResponse = this.SendHttpRequestWithJsonAndReceiveStringResponse(req, response);
                }
                catch { }
            }
        }

        public void PostGUIEvent_ResetGUI()
        {
            // curl -v --upload-file guievent.json --header "Content-Type:application/json" http://localhost:8080/camera/GUI_event
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/GUI_event");

            // POST /camera/GUI_event with the fixed resetGUI body; the reply is ignored and errors
            // are swallowed.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "POST";

            String body = "{\"event\":\"resetGUI\"}";

            string theResponse = string.Empty;
            try
            {
                theResponse = this.SendHttpRequestWithJsonAndReceiveStringResponse(req, body);
            }
            catch { }
        }

        public string PopLCDImage()
        {
            try
            {
                // curl -v --request PUT --header "Content-Type:application/json" http://localhost:8080/camera/pop_image
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/pop_image");

                // PUT /camera/pop_image with an empty body; returns the reply text, or the
                // exception message if writing the request throws.
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "PUT";

                return this.SendHttpRequestWithJsonAndReceiveStringResponse(req, "");

            }

            catch (Exception e)
            {
                return e.Message;

            }
        }

        public string ShowLCDImage(System.IO.Stream colorStream, string imageFileName)
        {
            try
            {

                // curl -v --request PUT --header "Content-Type:application/json" http://localhost:8080/camera/pop_image
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/pop_image");

                // Sends pop_image first and then, after a one-second pause, pushes the image with
                // a JSON part {"file":imageFileName} as a multipart upload. Returns the push reply
                // text, empty on a failed upload, or "Exception:" followed by the message;
                // colorStream is closed only when no exception occurs.
                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.AllowWriteStreamBuffering = false;
                req.Timeout = RequestTimeoutMS;             //Statndard timeout, this actually just sends the data to the camera, so it should be quick...
                req.Method = "PUT";
                this.SendHttpRequestWithJsonAndReceiveStringResponse(req, "");


                // without this sleep, camrea firmware tends to crash..
                System.Threading.Thread.Sleep(1000);

                // curl -v --upload-file image.jpg --request PUT --header "Content-Type:application/json" http://localhost:8080/camera/push_image
                String url = m_ipAddress + "/camera/push_image";


                JsonLCDImage bodyInfo = new JsonLCDImage();
                bodyInfo.file = imageFileName;
                MemoryStream msJson = new MemoryStream();
                DataContractJsonSerializer sz = new DataContractJsonSerializer(typeof(JsonLCDImage));
                sz.WriteObject(msJson, bodyInfo);

                // The buffer is sized to the whole stream length and read from its current
                // position, so the stream should be positioned at its start.
                byte[] image = new byte[colorStream.Length];
                colorStream.Read(image, 0, image.Length);

                string result = this.SendMultipartMixedRequestAndReceiveTextResponse(url, msJson, image);


                colorStream.Close();

                return result;
            }
            catch (Exception e)
            {
                return "Exception:" + e.Message;
            }
        }

        /// <summary>
        /// Used to request data from a battery via gui command. 
        /// valid values for the camera are the first 8 hex digits of the BIOS_CONF_CMD constant.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public ushort GetBattery(uint number)
        {
            // The command goes in lower-case hex, so 0x90000291 becomes "90000291" as in the curl
            // example. The reply is split on spaces and double quotes, and the last token starting
            // with "0x" is parsed as hex and narrowed to 16 bits: "0x1A2B" gives 6699 and
            // "0x12345" gives 0x2345. With no such token the result is 0.
            ushort battResult = 0;

            // curl -v http://localhost:8080/camera/battery?command=90000291
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/battery?command=" + number.ToString("x"));

            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";

            String result = SendHttpRequestAndReceiveTextResponse(req);


            string[] splitString = result.Split(new char[] { ' ', '"' }); // Splits the response into the Value returned and the rest of the headers

            for (int i = 0; i < splitString.Length; i++)
            {
                if (splitString[i].StartsWith("0x") == true)
                {
                    battResult = (ushort)UInt32.Parse(splitString[i].Split('x')[1], System.Globalization.NumberStyles.HexNumber);
                }
            }
            return battResult;
        }

        private static ushort ReverseBytes(ushort value)
        {
            // Swaps the two bytes, so 0x1234 becomes 0x3412.
            return (ushort)((value & 0xFFU) << 8 | (value & 0xFF00U) >> 8);
        }

        private static ushort[] GetSingleFrameBuffer(Convert1Dto2DArray<UInt16> temp2d, Size singleFrameSize, int offSet)
        {
            // De-interlaces one field: for each of the 241 rows it takes every second column from
            // offSet, 320 values per row, until the output is full. For a 320 by 240 size the
            // buffer of 76,800 values fills after 240 rows and the last row is skipped; a larger
            // size leaves the tail as zeros.
            int bufferLen = singleFrameSize.Width * singleFrameSize.Height;
            UInt16[] theBuff = new UInt16[bufferLen];
            try
            {
                if (temp2d != null && bufferLen > 0)
                {
                    int outCntr = 0;
                    for (int inRow = 0; inRow < GeminiCamera.RawPdataInterlacedRows; inRow++)
                    {
                        for (int inCols = offSet; inCols < GeminiCamera.RawPdataInterlacedColumns; inCols += 2)
                        {
                            // This break leaves only the column loop, so each remaining row enters
                            // and exits at once.
                            if (outCntr >= bufferLen)
                            {
                                break;
                            }
                            theBuff[outCntr] = temp2d[inRow, inCols];
                            outCntr++;
                        }
                    }

                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // An index error from the source array is written to the trace and whatever was
                // copied so far is returned.
                StringBuilder strMsg = new StringBuilder();
                strMsg.AppendLine("GetSingleFrameBuffer Error");
                if (ex != null)
                {
                    strMsg.AppendLine(ex.Message);
                    strMsg.AppendLine((ex.InnerException != null) ? ex.InnerException.Message : string.Empty);
                }
                System.Diagnostics.Trace.WriteLine(strMsg.ToString());
            }
            return theBuff;
        }

        private UInt16[] ConvertToUnsignedShortArray(byte[] input, Size arraySize)
        {
            // Reads the input as big-endian 16-bit values: bytes 0x12, 0x34 give 0x1234, because
            // BitConverter reads little-endian and ReverseBytes swaps the result. The output has
            // input.Length / 2 values and expects an even byte count; null input gives an empty
            // array.
            List<UInt16> tempList = new List<UInt16>();

            if (null != input)
            {
                for (int x = 0; x < input.Length; x += 2)
                {
                    UInt16 value = ReverseBytes(BitConverter.ToUInt16(input, x));
                    tempList.Add(value);
                }
            }

            return tempList.ToArray();
        }

        /// <summary>
        /// Returns the bytearray that represents the currently displayed screen for the specified OverlayType.
        /// </summary>
        /// <returns></returns>
        public Byte[] GetGUIScreenshotBuffer(GUIOverlayType selectedType)
        {
            // GET /camera/GUI_overlay for the chosen overlay, read fully into a byte array. A
            // failure with the camera still answering returns null for two consecutive calls; the
            // third consecutive failure, or a failure while the camera does not answer, resets the
            // static counter and rethrows. Nothing is sent while the engine is not started.
            Byte[] screenshotBytes = null;

            String token = CameraCommsToken;
            if (this.EngineState != EngineState.EngineNotStarted)
            {
                // The enum value indexes _guiOverlayStrings, so GUI, graphics and all map to
                // "GUI", "graphics" and "all"; the two lists must stay in the same order.
                String theURL = m_ipAddress + "/camera/GUI_overlay?type=" + _guiOverlayStrings[(int)selectedType];

                try
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(theURL);
                    if (!String.IsNullOrEmpty(token))
                    {
                        req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                        //Accept all certs (rough)
                        req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                        // Http/2 is not supported at this time.
                        req.ProtocolVersion = HttpVersion.Version11;
                    }
                    else
                    {
                        req.ProtocolVersion = HttpVersion.Version10;
                    }

                    req.Timeout = RequestTimeoutMS; //10 second timeout.
                    req.Method = "GET";
                    req.Accept = "application/octet-stream";

                    //Default value for type is monochrome (GUI). At this time, the valid values are GUI, graphics, all

                    req.Proxy = null; //required to speed up further webrequests
                    using (HttpWebResponse guiContent = (HttpWebResponse)req.GetResponse())
                    {
                        if (guiContent == null)
                        {
                            throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                        }

                        // A reply without Content-Length is treated as a failure and goes through
                        // the retry rule below.
                        if (guiContent.ContentLength == -1)
                        {
                            throw new ArgumentException("content length is -1");
                        }

                        using (Stream stream = guiContent.GetResponseStream())
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // The body is read in 4 KB pieces until the stream ends, not up to
                                // Content-Length.
                                byte[] buffer = new byte[4096];
                                int bytesRead;
                                while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    ms.Write(buffer, 0, bytesRead);
                                }
                                screenshotBytes = ms.ToArray();
                                retryGUIScreenshotCounter = 0;
                            }
                        }
                    }
                }

                catch (Exception exce)
                {
                    // Trace: counter 0 fails and becomes 1, counter 1 fails and becomes 2, both
                    // returning null; at 2 the condition fails, so the counter resets and the
                    // exception is rethrown. isCameraConnected sends one extra request each time.
                    if (retryGUIScreenshotCounter <= 1 && isCameraConnected(token, m_ipAddress))
                    {
                        retryGUIScreenshotCounter++;
                    }
                    else
                    {
                        retryGUIScreenshotCounter = 0;
                        throw exce;
                    }
                }

            }

            return screenshotBytes;
        }

        /// <summary>
        /// Returns the bitmap that represents the currently displayed screen for the specified OverlayType.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetGUIOverlay(GeminiCamera.GUIOverlayType selectedGUIOverlayType)
        {
            // Decodes the overlay at the static _mostRecentImageSize, which only
            // GetGUIStreamingImage sets; until a streaming frame has set it the size is 0 by 0 and
            // the Bitmap constructor in DecodeRLLBitmap throws ArgumentException.
            System.Drawing.Bitmap returnBitmap = null;

            if (this.EngineState != EngineState.EngineNotStarted)
            {
                Byte[] theScreenshotData = GetGUIScreenshotBuffer(selectedType: selectedGUIOverlayType);

                if (theScreenshotData != null)
                {
                    int width = _mostRecentImageSize.Width;
                    int height = _mostRecentImageSize.Height;

                    returnBitmap = DecodeRLLBitmap(theScreenshotData, width, height);
                }
            }

            return returnBitmap;
        }


        /// <summary>
        /// Formats a time of day as hours:minutes:seconds.milliseconds with fixed widths, so 9 h 5
        /// min 3 s 7 ms gives "09:05:03.007".
        /// </summary>
        private String MakeTimeString(System.DateTime t)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(t.Hour.ToString("00") + ":");
            sb.Append(t.Minute.ToString("00") + ":");
            sb.Append(t.Second.ToString("00") + ".");
            sb.Append(t.Millisecond.ToString("000"));
            return sb.ToString();
        }

        /// <summary>
        /// Used for either the GUI or the Graphics portions of the screen overlay
        /// </summary>
        /// <param name="bodyContent"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private unsafe Bitmap DecodeRLLBitmap(Byte[] bodyContent, int width, int height)
        {
            // Decodes a run-length stream into a 32-bit bitmap. Each run is nine bytes: a 4-byte
            // word that is skipped, a 4-byte colour word and a 1-byte pixel count (0 to 255).
            // Pixels are written left to right and wrap to the next row at width; the stream
            // ending early raises an exception that the empty catch absorbs, leaving the rest of
            // the bitmap as it was created.
            EndianBinaryReader ebr = new EndianBinaryReader(new MemoryStream(bodyContent));

            int row = 0;
            int col = 0;

            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            System.Drawing.Imaging.BitmapData data = null;

            try
            {
                bool bDone = false;   //don't like 'break' let's go the return path
                // Format32bppArgb rows are width * 4 bytes with no padding, so one pointer
                // advancing linearly walks the rows in order.
                data = bmp.LockBits(new System.Drawing.Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);
                int* argb = (int*)data.Scan0;

                while (!bDone)
                {
                    // skip the leading word of each run
                    ebr.ReadUInt32();

                    UInt32 ARGB = ebr.ReadUInt32();
                    Byte pixCount = ebr.ReadByte();
                    int b, g, r, a;
                    // Bytes are taken from highest to lowest and passed to Color.FromArgb, whose
                    // order is alpha, red, green, blue, as (b, g, r, a): the lowest byte becomes
                    // alpha and the highest becomes blue.
                    a = (int)((ARGB & 0xFF000000) >> 24);
                    r = (int)((ARGB & 0x00FF0000) >> 16);
                    g = (int)((ARGB & 0x0000FF00) >> 8);
                    b = (int)(ARGB & 0x000000FF);

                    Color theColor = Color.FromArgb(b, g, r, a);

                    // peel off the pixelcount a reader at a time
                    while (pixCount > 0 && col < width && row < height)
                    {
                        *argb = theColor.ToArgb();    //this is the fastest method I can come up with, seems fast btw.
                        argb++;
                        col++;
                        pixCount--;
                        // Example with width 4: a run of 6 starting at row 0, column 3 writes one
                        // pixel there, all four of row 1 and column 0 of row 2, ending at row 2,
                        // column 1.
                        if (col >= width)
                        {
                            row++;
                            col = 0;
                        }
                    }
                    // Decoding stops when a run still has pixels left after the last row is
                    // filled, or when the row counter has reached the height.
                    if (pixCount > 0 || row >= height)
                    {
                        bDone = true;  //we rendered the entire image
                    }
                    else if ((row >= height - 1) && (col >= width))
                    {
                        bDone = true;  //we rendered the entire image
                    }
                }


            }
            catch (Exception) //corrupted stream, ignore
            {
            }
            finally
            {
                // UnlockBits runs even after a decode error so the returned bitmap stays usable.
                if (null != data)
                {
                    bmp.UnlockBits(data);
                }
            }

            return bmp;
        }

        /// <summary>
        /// Used for either the GUI or the Graphics portions of the screen overlay
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="colorARGB"></param>
        /// <param name="pixelCount"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="r"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private Byte SetPixels(Bitmap bmp, UInt32 colorARGB, Byte pixelCount, int width, int height, ref int r, ref int c)
        {
            // Same colour byte mapping as DecodeRLLBitmap, written with SetPixel. Returns the
            // count not written: pixels run across rows, and a write past the last row makes
            // SetPixel throw, which the catch absorbs, returning the count left at that point.
            Byte pixCount = pixelCount;

            UInt32 xb = colorARGB & 0x000000FF;
            int b = (int)xb;
            int xa = (int)((colorARGB & 0xFF000000) >> 24);
            int xr = (int)((colorARGB & 0x00FF0000) >> 16);
            int xg = (int)((colorARGB & 0x0000FF00) >> 8);
            Color theColor = Color.FromArgb(b, xg, xr, xa);

            try
            {
                while (pixCount > 0 && c < width)    //somehow remote session omits some pixels and there seems to be too many pixels...
                {
                    bmp.SetPixel(c, r, theColor);
                    c++;
                    pixCount--;
                    if (c >= width)
                    {
                        r++;
                        c = 0;
                    }
                }
                if (pixCount > 0 || r >= height)
                {
                    return pixCount;  //drop if out of boundary
                }
            }
            catch (Exception)
            {
                //corrupted stream, ignore
            }



            return pixCount;
        }

        private string GetAuthorizationString()
        {
            // Builds "Bearer " plus the current token on the first call and returns the same text
            // afterwards; it is rebuilt only while the cached text is empty.
            if (string.IsNullOrEmpty(this.m_cachedAuthorizationString))
            {
                string token = this.CameraCommsToken;

                m_cachedAuthorizationString = String.Format("Bearer {0}", token);
            }

            return this.m_cachedAuthorizationString;
        }

        /// <summary>
        /// Returns the bytearray that represents the last image captured by the camera and sent on the UDP stream.
        /// </summary>
        /// <returns></returns>
        public Byte[] GetStreamingDataBuffer(CameraStreamingDataType selectedType)
        {
            // GET /camera/streaming_data for the chosen type with a ten-second timeout, read fully
            // into a byte array. While the camera still answers, up to six consecutive failures
            // return null (the counter goes from 0 to 6); the seventh, or any failure while the
            // camera does not answer, resets the static counter and rethrows.
            Byte[] frameBytes = null;
            // The enum value indexes _streamingDataBufferStrings, so blended, pdata and vl map to
            // names in the same order.
            String url = m_ipAddress + "/camera/streaming_data?type=" + _streamingDataBufferStrings[(int)selectedType];
            try
            {
                // The header value comes from GetAuthorizationString, which already includes
                // "Bearer ", so it is added as is below.
                string token = GetAuthorizationString();

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", token);

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Timeout = RequestTimeoutMS; //10 second timeout.
                req.Method = "GET";
                req.Accept = "application/octet-stream";
                using (HttpWebResponse streamingResp = (HttpWebResponse)req.GetResponse())
                {
                    if (streamingResp == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }

                    if (streamingResp.ContentLength == -1)
                    {
                        throw new ArgumentException("content length is -1");
                    }

                    using (Stream stream = streamingResp.GetResponseStream())
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            byte[] buffer = new byte[4096];
                            int bytesRead;
                            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                ms.Write(buffer, 0, bytesRead);
                            }
                            frameBytes = ms.ToArray();
                            retryStreamingDataCounter = 0;
                        }
                    }
                }

            }

            catch (Exception exce)
            {
                string token = CameraCommsToken;

                if (retryStreamingDataCounter <= 5 && isCameraConnected(token, m_ipAddress))
                {
                    // the retry logic handles what's next when data capture fails
                    retryStreamingDataCounter++;
                }
                else
                {
                    retryStreamingDataCounter = 0;
                    throw exce;
                }
            }


            return frameBytes;
        }
        // if a pool is passed in it will be used in this class
        public BitmapPool BitmapPool
        {
            // Must be assigned before GetGUIStreamingImage is called, since every decoded frame
            // takes its bitmap from this pool.
            get
            {
                return m_bitmapPool;
            }
            set
            {
                m_bitmapPool = value;
            }
        }
        private BitmapPool m_bitmapPool;
        /// <summary>
        /// Returns the bitmap that represents the last image captured by the camera and sent on the UDP stream.
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetGUIStreamingImage(CameraStreamingDataType selectedGUIStreamingType)
        {
            // Turns the latest streaming buffer into a bitmap by its length and type: pdata gives
            // a black 320 by 240 bitmap without decoding the data, and blended or vl is decoded by
            // the rules below. A buffer of any other length, or no buffer, gives null; nothing is
            // fetched while the engine is not started.
            System.Drawing.Bitmap returnBitmap = null;


            if (this.EngineState != EngineState.EngineNotStarted)
            {
                Byte[] theFrameData = GetStreamingDataBuffer(selectedType: selectedGUIStreamingType);
                if (null != theFrameData)
                {
                    switch (selectedGUIStreamingType)
                    {
                        // The pdata frame is not decoded; a pooled 320 by 240 bitmap is cleared to
                        // black and _mostRecentImageSize is left unchanged.
                        case CameraStreamingDataType.pdata:
                            // return a pooled image instead to avoid creating a memory leak
                            returnBitmap = BitmapPool.GetBitmap(new Size(GeminiCamera.ActivePixelsCols, GeminiCamera.ActivePixelsRows));
                            using (Graphics grfx = Graphics.FromImage(returnBitmap))
                            {
                                grfx.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.Rectangle(0, 0, returnBitmap.Width, returnBitmap.Height));
                            }

                            break;

                        case CameraStreamingDataType.blended:
                        case CameraStreamingDataType.vl:

                            //  We need an if here that determines if its a Provi camera and should be 480x640 or
                            //  x & y swapped.
                            if (this.StreamingVideoIsRotatedYUV)
                            {
                                // Rotated frames are decoded as 480 wide by 640 high, then turned
                                // 90 degrees, so the result is 640 by 480, the size recorded for
                                // overlays.
                                returnBitmap = BitmapPool.GetBitmap(new Size(width: 480, height: GeminiCamera.RawPdataInterlacedColumns));
                                BitmapGenerator.YUVY422_to_ARGB32(theFrameData, 480, GeminiCamera.RawPdataInterlacedColumns, ref returnBitmap);
                                returnBitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                _mostRecentImageSize = new Size(width: GeminiCamera.RawPdataInterlacedColumns, height: 480);
                            }
                            else if (theFrameData.Length == (GeminiCamera.RawPdataInterlacedColumns * 480 * 2)) //  it's an yuvy422 of 640x480 for rev 4 protocol
                            {
                                // 640 * 480 * 2 = 614,400 bytes, two bytes per pixel, is decoded
                                // by the RGB565 converter at 640 by 480.
                                if (_mostRecentImageSize.Width != GeminiCamera.RawPdataInterlacedColumns ||
                                    _mostRecentImageSize.Height != 480)
                                {
                                    _mostRecentImageSize = new Size(width: GeminiCamera.RawPdataInterlacedColumns, height: 480);
                                }

                                returnBitmap = BitmapPool.GetBitmap(_mostRecentImageSize);
                                BitmapUtilities.RGB565_to_ARGB32(theFrameData, _mostRecentImageSize.Width, _mostRecentImageSize.Height, ref returnBitmap);
                            }
                            else if (theFrameData.Length == (GeminiCamera.ActivePixelsCols * GeminiCamera.ActivePixelsRows * 2))        // else it's raw14.. type; VL is shown using pdata modes
                            {
                                // 320 * 240 * 2 = 153,600 bytes is decoded at 320 by 240.
                                if (_mostRecentImageSize.Width != GeminiCamera.ActivePixelsCols ||
                                  _mostRecentImageSize.Height != GeminiCamera.ActivePixelsRows)
                                {
                                    _mostRecentImageSize = new Size(width: GeminiCamera.ActivePixelsCols, height: GeminiCamera.ActivePixelsRows);
                                }

                                returnBitmap = BitmapPool.GetBitmap(_mostRecentImageSize);
                                BitmapGenerator.ARGB_to_Bitmap(theFrameData, _mostRecentImageSize.Width, _mostRecentImageSize.Height, ref returnBitmap);

                            }
                            break;

                        default: break;

                    }
                }
            }

            return returnBitmap;
        }

        public static bool isCameraConnected(string token, string ipAddress)
        {
            bool isConnected = false;
            try
            {
                // Static connection check: GET /camera/settings?setting=BTMode under
                // RADIO_TIMEOUT, true when the reply contains "BTMode". A failure gives an empty
                // string and therefore false.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ipAddress + "/camera/settings?setting=BTMode");

                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "GET";
                req.Timeout = GeminiCamera.RADIO_TIMEOUT;

                String result = GeminiCamera.SendHttpRequestAndReceiveTextResponse(req);

                if (result.Contains("BTMode"))
                {
                    isConnected = true;
                }

            }
            catch { }

            return isConnected;




        }

        public bool SendKeepAlive()
        {
            bool isSuccess = false;
            try
            {
                // PUT /camera/keep_remote_mode_alive with SHORT_TIMEOUT; true when the reply
                // contains "OK" anywhere, false on failure.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/keep_remote_mode_alive");

                String token = CameraCommsToken;
                if (!String.IsNullOrEmpty(token))
                {
                    req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                    //Accept all certs (rough)
                    req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                    // Http/2 is not supported at this time.
                    req.ProtocolVersion = HttpVersion.Version11;
                }
                else
                {
                    req.ProtocolVersion = HttpVersion.Version10;
                }

                req.Method = "PUT";
                req.Timeout = GeminiCamera.SHORT_TIMEOUT;

                String result = SendHttpRequestAndReceiveTextResponse(req);

                if (result.Contains("OK") == true)
                {
                    isSuccess = true;
                }

            }
            catch { }

            return isSuccess;
        }

        public UInt32 GetShutter(SFE_Shutter shutter)
        {
            // This gets a response with a return string attached to it. In the list the return string is only shown for writes, but here it does 
            // include a return string which we need to read

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:shutter?function=position&index=" + shutter.ToString("x"));

            // The shutter index is formatted from the enum and padded to eight digits, so NUC_Flag
            // goes out as "00000001". The reply after the SHUTTER tag has its first two characters
            // removed and the rest parsed as decimal, so "0x2" gives 2.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";

            JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

            return (UInt32.Parse(this.ParseLineString(resp.returnString, "SHUTTER").Substring(2)));   // We have to remove the beginning of the return value since it is a hex value represented in a non hex value so "0x2" is the return value of shutter closed


        }

        public void SetShutter(SFE_Shutter shutter, SFE_ShutterPosition position)
        {
            //curl -v --upload-file setShutter.json --header "Content-Type:application/json" http://localhost:8080/engine/:shutter
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:shutter");

            // PUT /engine/:shutter with {"function":"move","id":shutter,"value":position}; any
            // reply other than an ACK throws InvalidDataException.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonShutterMoveRequest body = new JsonShutterMoveRequest();
            body.function = "move";
            body.id = (uint)shutter;
            body.value = (uint)position;

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, body);

            if (this.IsReturnStringAnAck(resp.returnString) == false)
            {
                throw new InvalidDataException("Unexpected result (time out?) or NAK for fine offsets");
            }
        }

        public UInt32 SetShutterAndTimeIt(SFE_Shutter shutter, SFE_ShutterPosition position)
        {
            //curl -v --upload-file setShutter.json --header "Content-Type:application/json" http://localhost:8080/engine/:shutter
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:shutter");

            // Same request as SetShutter with "move_time"; the reply line is parsed through
            // ParseLineUInt32 with the tag "shutter_time" and returned.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonShutterMoveRequest body = new JsonShutterMoveRequest();
            body.function = "move_time";
            body.id = (uint)shutter;
            body.value = (uint)position;

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, body);

            return this.ParseLineUInt32(resp.returnString, "shutter_time");
        }

        public Boolean MotorHome()
        {
            //curl -v --upload-file motorHome.json --header "Content-Type:application/json" http://localhost:8080/engine/:motor
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:motor");

            // PUT /engine/:motor with {"function":"home"}; returns whether the reply is an ACK,
            // and a failed request throws when returnString is read from the null result.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonMotorHomeRequest body = new JsonMotorHomeRequest();
            body.function = "home";

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, body);

            return this.IsReturnStringAnAck(resp.returnString);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public Boolean MotorMove(float position)
        {
            //curl -v --upload-file MotorMove.json --header "Content-Type:application/json" http://localhost:8080/engine/:motor
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:motor");

            // PUT /engine/:motor with {"function":"move","value":...}, the position converted by
            // ConvertFloatParameterToHex; returns whether the reply is an ACK.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonMotorMoveRequest body = new JsonMotorMoveRequest();
            body.function = "move";
            body.value = ConvertFloatParameterToHex(position);

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, body);

            return this.IsReturnStringAnAck(resp.returnString);
        }

        public UInt32 MoveMotorAndTimeIt(float position)
        {
            //curl -v --upload-file MotorMove.json --header "Content-Type:application/json" http://localhost:8080/engine/:motor
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:motor");

            // Same request as MotorMove with "move_time"; the reply is parsed through
            // ParseLineUInt32 with the tag "motor_time" and returned.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";

            JsonMotorMoveRequest body = new JsonMotorMoveRequest();
            body.function = "move_time";
            body.value = ConvertFloatParameterToHex(position);

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, body);

            return this.ParseLineUInt32(resp.returnString, "motor_time");
        }

        public float MotorReport(UInt32 variable)
        {
            //curl -v --upload-file MotorReport.json --header "Content-Type:application/json" http://localhost:8080/engine/:motor
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:motor?function=report&variable=" + variable.ToString("x"));

            // The variable number goes into the query in lower-case hex, so 10 becomes "a"; the
            // reply line is parsed by ParseLineFloat.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";

            JsonResponse resp = this.SendHttpRequestAndReceiveJsonResponse(req);

            return this.ParseLineFloat(resp.returnString);
        }


        public Boolean MotorAssign(UInt32 variable, float value)
        {
            // curl -v --upload-file MotorAssign.json --header "Content-Type:application/json" http://localhost:8080/engine/:motor
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/engine/:motor");

            // PUT /engine/:motor, written alphabetically as
            // {"address":variable,"function":"assign","value":...}; returns whether the reply is
            // an ACK.
            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "PUT";
            JsonMotorAssignRequest body = new JsonMotorAssignRequest();
            body.function = "assign";
            body.address = variable;
            body.value = ConvertFloatParameterToHex(value);

            JsonResponse resp = this.SendHttpRequestWithJsonAndReceiveJsonResponse(req, body);

            return this.IsReturnStringAnAck(resp.returnString);
        }

        ////////////////////////////
        // CAMERA VERSIONS

        public virtual CameraVersionInfo GetCameraVersion(SsdpDevice device)
        {
            // Caches the version on the device object itself; it is fetched again only while the
            // object has no version or no SOC version.
            if (null == device.CameraFirmwareVersion || null == device.CameraFirmwareVersion.SOCVersion)
            {
                device.CameraFirmwareVersion = this.GetCameraVersionInfo_direct(device);
            }
            return device.CameraFirmwareVersion;
        }

        public virtual CameraVersionInfo GetCameraVersionInfo_direct(SsdpDevice device)
        {
            // curl -v http://localhost:8080/camera/version
            return CameraVersionInfo.New(this.GetCameraVersions_All(device));
        }

        public virtual Dictionary<String, String> GetCameraVersions_All(SsdpDevice device)
        {
            // curl -v http://localhost:8080/camera/version

            Dictionary<string, string> versionDictionary = null;
            // The URL uses m_ipAddress; the device argument does not change which camera is asked.
            // A failed request gives an empty string, so the result is null.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_ipAddress + "/camera/version");

            String token = CameraCommsToken;
            if (!String.IsNullOrEmpty(token))
            {
                req.Headers.Add("Authorization", String.Format("Bearer {0}", token));

                //Accept all certs (rough)
                req.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => true;
                // Http/2 is not supported at this time.
                req.ProtocolVersion = HttpVersion.Version11;
            }
            else
            {
                req.ProtocolVersion = HttpVersion.Version10;
            }

            req.Method = "GET";
            req.Timeout = 20000;    //This can take a very long time, so very long timeout.
            versionDictionary = deserializeVersionsToDictionary(SendHttpRequestAndReceiveTextResponse(req));

            // quick fix for MIR 2.54 Release because the SOC version reports typically N/A
            if (null != versionDictionary)
            {
                string value = string.Empty;
                if (versionDictionary.TryGetValue("SOC", out value) == true)
                {
                    if (value.CompareTo("N/A") == 0)
                    {
                        versionDictionary["SOC"] = "2.54.2";
                    }
                }
            }

            return versionDictionary;
        }

        private static Dictionary<String, String> deserializeVersionsToDictionary(String st)
        {
            // Empty text returns null, which GetCameraVersions_All and GetCameraInfo_Rev3_static
            // both check for.
            return JsonConvert.DeserializeObject<Dictionary<String, String>>(st);

        }





        private bool StreamingVideoIsRotatedYUV
        {
            get
            {
                {
                    // The listed device types decide from the SOC version: 1.0.17 or earlier is
                    // rotated and 1.0.18 is not; the result is then cached. AuroraEngine sets
                    // false without marking it known, so it is re-evaluated on each read, and
                    // unlisted types keep the field's initial true.
                    if (false == this._streamingVideoTypeIsKnown)
                    {
                        GeminiCamera.CoreLibrary_DeviceType deviceType;

                        deviceType = this.DeviceType;
                        switch (deviceType)
                        {
                            case GeminiCamera.CoreLibrary_DeviceType.Mir320Engine:
                            case GeminiCamera.CoreLibrary_DeviceType.GeminiCamera:
                            case GeminiCamera.CoreLibrary_DeviceType.CinderEngine:
                            case GeminiCamera.CoreLibrary_DeviceType.CinderCamera:
                            case GeminiCamera.CoreLibrary_DeviceType.Cinder640BaeCamera:
                            case GeminiCamera.CoreLibrary_DeviceType.SecureCinder320Engine:
                            case GeminiCamera.CoreLibrary_DeviceType.SecureCinder320Camera:
                            case GeminiCamera.CoreLibrary_DeviceType.Cinder640UlisCamera:
                                VersionInfo socVersion;
                                // GetCameraVersion can send a request the first time; a null
                                // version here throws NullReferenceException out of the getter.
                                socVersion = this.GetCameraVersion(this._currentConnectedDevice).SOCVersion;
                                if (1 == socVersion.Major && 0 == socVersion.Mid && socVersion.Minor <= 17)
                                {
                                    this._streamingVideoIsRotatedYUV = true;
                                }
                                else
                                {
                                    this._streamingVideoIsRotatedYUV = false;
                                }
                                this._streamingVideoTypeIsKnown = true;

                                break;
                            case GeminiCamera.CoreLibrary_DeviceType.AuroraEngine:
                                this._streamingVideoIsRotatedYUV = false;
                                break;

                            default:
                                break;
                        }
                    }
                    return (this._streamingVideoIsRotatedYUV);
                }

            }
        }

        public bool SupportsUDPStreaming
        {
            get
            {
                // Constant false.
                return (false);
            }
        }

        /// <summary>
        /// Indexed by the integer value of GUIOverlayType and CameraStreamingDataType, so each list
        /// must stay in its enum's order.
        /// </summary>
        private string[] _guiOverlayStrings = { "GUI", "graphics", "all" };
        private string[] _streamingDataBufferStrings = { "blended", "pdata", "vl" };

        /// <summary>
        /// Its initial true is what StreamingVideoIsRotatedYUV returns for device types it does not
        /// classify.
        /// </summary>
        private bool _streamingVideoIsRotatedYUV = true;

        private bool _streamingVideoTypeIsKnown = false;

        private bool _supportsUDPStreamingIsKnown = false;

        private bool _supportsUDPStreaming = true;

        /// <summary>
        /// Performs no I/O; the object has no address until Open, TestBeforeOpen or PIN_Required
        /// assigns one.
        /// </summary>
        public GeminiCamera()
            : base()
        {
        }


        /// <summary>
        /// The order matches _streamingDataBufferStrings, which is indexed by these values.
        /// </summary>
        public enum CameraStreamingDataType { blended = 0, pdata = 1, vl = 2 };
        /// <summary>
        /// Members take implicit values from 0 upwards in declaration order; GetEngineType produces
        /// a subset of them and the switches in this class test by name.
        /// </summary>
        public enum CoreLibrary_DeviceType
        {
            Unknown,
            Mir320Engine,
            Mir320EngineItar,
            GeminiCamera,
            Mir320EngineRev2,
            Mir640TeledyneDalsaEngine,
            Mir320TdProbeCard,
            AuroraEngine,
            AuroraDebugEngine,
            CinderEngine,
            CinderEngineItar,
            CinderCamera,
            ProvidenceEngine,
            ProvidenceCamera,
            Mir640DrsU6800Engine,
            MirHpBaeAthena2,
            Cinder640BaeEngine,
            Cinder640BaeCamera,
            FocusMotorSandbox,
            SecureCinder320Engine,
            SecureCinder320Camera,
            AuroraTdRainbow,
            Cinder640UlisEngine,
            Cinder640UlisCamera
        }

        /// <summary>
        /// FlashProgram_Cinder640 maps Engine, Aptina and VLCM to transfer ids; Unknown and
        /// CameraMainBoard are rejected there.
        /// </summary>
        public enum FirmwareTarget { Unknown = 0, Engine = 1, CameraMainBoard = 2, Aptina = 3, VLCM = 4 };
        /// <summary>
        /// The member name is sent as the "type" of key and mouse events, so the spellings are wire
        /// format.
        /// </summary>
        public enum GUIAction { press = 0, release = 1, move = 2 };
        /// <summary>
        /// The order matches _guiOverlayStrings, which is indexed by these values.
        /// </summary>
        public enum GUIOverlayType { GUI = 0, graphics = 1, all = 2 };
        /// <summary>
        /// The value is used as the shutter index in GetShutter's query and as the id in
        /// SetShutter's body.
        /// </summary>
        public enum SFE_Shutter { NUC_Flag = 1, HT_Flag = 2 };
        /// <summary>
        /// NUC and HT positions share the values 1 and 2, so a cast from a reply value always shows
        /// the first name for a given number.
        /// </summary>
        public enum SFE_ShutterPosition { NUC_Close = 1, NUC_Open = 2, HT_Close = 1, HT_Open = 2 };

        /// <summary>
        /// PostGUIEvent_Key sends the numeric value in hex; Qt_Key_Space and Qt_Key_Any share 32,
        /// which is harmless because the number, not the name, is sent.
        /// </summary>
        public enum Qt_Keymapping
        {
            Qt_Key_Escape = 16777216,
            Qt_Key_Tab = 16777217,
            Qt_Key_Backtab = 16777218,
            Qt_Key_Backspace = 16777219,
            Qt_Key_Return = 16777220,
            Qt_Key_Enter = 16777221,
            Qt_Key_Insert = 16777222,
            Qt_Key_Delete = 16777223,
            Qt_Key_Pause = 16777224,
            Qt_Key_Print = 16777225,
            Qt_Key_SysReq = 16777226,
            Qt_Key_Clear = 16777227,
            Qt_Key_Home = 16777232,
            Qt_Key_End = 16777233,
            Qt_Key_Left = 16777234,
            Qt_Key_Up = 16777235,
            Qt_Key_Right = 16777236,
            Qt_Key_Down = 16777237,
            Qt_Key_PageUp = 16777238,
            Qt_Key_PageDown = 16777239,
            Qt_Key_Shift = 16777248,
            Qt_Key_Control = 16777249,
            Qt_Key_Meta = 16777250,
            Qt_Key_Alt = 16777251,
            Qt_Key_AltGr = 16781571,
            Qt_Key_CapsLock = 16777252,
            Qt_Key_NumLock = 16777253,
            Qt_Key_ScrollLock = 16777254,
            Qt_Key_F1 = 16777264,
            Qt_Key_F2 = 16777265,
            Qt_Key_F3 = 16777266,
            Qt_Key_F4 = 16777267,
            Qt_Key_F5 = 16777268,
            Qt_Key_F6 = 16777269,
            Qt_Key_F7 = 16777270,
            Qt_Key_F8 = 16777271,
            Qt_Key_F9 = 16777272,
            Qt_Key_F10 = 16777273,
            Qt_Key_F11 = 16777274,
            Qt_Key_F12 = 16777275,
            Qt_Key_F13 = 16777276,
            Qt_Key_F14 = 16777277,
            Qt_Key_F15 = 16777278,
            Qt_Key_F16 = 16777279,
            Qt_Key_F17 = 16777280,
            Qt_Key_F18 = 16777281,
            Qt_Key_F19 = 16777282,
            Qt_Key_F20 = 16777283,
            Qt_Key_F21 = 16777284,
            Qt_Key_F22 = 16777285,
            Qt_Key_F23 = 16777286,
            Qt_Key_F24 = 16777287,
            Qt_Key_F25 = 16777288,
            Qt_Key_F26 = 16777289,
            Qt_Key_F27 = 16777290,
            Qt_Key_F28 = 16777291,
            Qt_Key_F29 = 16777292,
            Qt_Key_F30 = 16777293,
            Qt_Key_F31 = 16777294,
            Qt_Key_F32 = 16777295,
            Qt_Key_F33 = 16777296,
            Qt_Key_F34 = 16777297,
            Qt_Key_F35 = 16777298,
            Qt_Key_Super_L = 16777299,
            Qt_Key_Super_R = 16777300,
            Qt_Key_Menu = 16777301,
            Qt_Key_Hyper_L = 16777302,
            Qt_Key_Hyper_R = 16777303,
            Qt_Key_Help = 16777304,
            Qt_Key_Direction_L = 16777305,
            Qt_Key_Direction_R = 16777312,
            Qt_Key_Space = 32,
            Qt_Key_Any = 32,
            Qt_Key_Exclam = 33,
            Qt_Key_QuoteDbl = 34,
            Qt_Key_NumberSign = 35,
            Qt_Key_Dollar = 36,
            Qt_Key_Percent = 37,
            Qt_Key_Ampersand = 38,
            Qt_Key_Apostrophe = 39,
            Qt_Key_ParenLeft = 40,
            Qt_Key_ParenRight = 41,
            Qt_Key_Asterisk = 42,
            Qt_Key_Plus = 43,
            Qt_Key_Comma = 44,
            Qt_Key_Minus = 45,
            Qt_Key_Period = 46,
            Qt_Key_Slash = 47,
            Qt_Key_0 = 48,
            Qt_Key_1 = 49,
            Qt_Key_2 = 50,
            Qt_Key_3 = 51,
            Qt_Key_4 = 52,
            Qt_Key_5 = 53,
            Qt_Key_6 = 54,
            Qt_Key_7 = 55,
            Qt_Key_8 = 56,
            Qt_Key_9 = 57,
            Qt_Key_Colon = 58,
            Qt_Key_Semicolon = 59,
            Qt_Key_Less = 60,
            Qt_Key_Equal = 61,
            Qt_Key_Greater = 62,
            Qt_Key_Question = 63,
            Qt_Key_At = 64,
            Qt_Key_A = 65,
            Qt_Key_B = 66,
            Qt_Key_C = 67,
            Qt_Key_D = 68,
            Qt_Key_E = 69,
            Qt_Key_F = 70,
            Qt_Key_G = 71,
            Qt_Key_H = 72,
            Qt_Key_I = 73,
            Qt_Key_J = 74,
            Qt_Key_K = 75,
            Qt_Key_L = 76,
            Qt_Key_M = 77,
            Qt_Key_N = 78,
            Qt_Key_O = 79,
            Qt_Key_P = 80,
            Qt_Key_Q = 81,
            Qt_Key_R = 82,
            Qt_Key_S = 83,
            Qt_Key_T = 84,
            Qt_Key_U = 85,
            Qt_Key_V = 86,
            Qt_Key_W = 87,
            Qt_Key_X = 88,
            Qt_Key_Y = 89,
            Qt_Key_Z = 90,
            Qt_Key_BracketLeft = 91,
            Qt_Key_Backslash = 92,
            Qt_Key_BracketRight = 93,
            Qt_Key_AsciiCircum = 94,
            Qt_Key_Underscore = 95,
            Qt_Key_QuoteLeft = 96,
            Qt_Key_BraceLeft = 123,
            Qt_Key_Bar = 124,
            Qt_Key_BraceRight = 125,
            Qt_Key_AsciiTilde = 126,
            Qt_Key_nobreakspace = 160,
            Qt_Key_exclamdown = 161,
            Qt_Key_cent = 162,
            Qt_Key_sterling = 163,
            Qt_Key_currency = 164,
            Qt_Key_yen = 165,
            Qt_Key_brokenbar = 166,
            Qt_Key_section = 167,
            Qt_Key_diaeresis = 168,
            Qt_Key_copyright = 169,
            Qt_Key_ordfeminine = 170,
            Qt_Key_guillemotleft = 171,
            Qt_Key_notsign = 172,
            Qt_Key_hyphen = 173,
            Qt_Key_registered = 174,
            Qt_Key_macron = 175,
            Qt_Key_degree = 176,
            Qt_Key_plusminus = 177,
            Qt_Key_twosuperior = 178,
            Qt_Key_threesuperior = 179,
            Qt_Key_acute = 180,
            Qt_Key_mu = 181,
            Qt_Key_paragraph = 182,
            Qt_Key_periodcentered = 183,
            Qt_Key_cedilla = 184,
            Qt_Key_onesuperior = 185,
            Qt_Key_masculine = 186,
            Qt_Key_guillemotright = 187,
            Qt_Key_onequarter = 188,
            Qt_Key_onehalf = 189,
            Qt_Key_threequarters = 190,
            Qt_Key_questiondown = 191,
            Qt_Key_Agrave = 192,
            Qt_Key_Aacute = 193,
            Qt_Key_Acircumflex = 194,
            Qt_Key_Atilde = 195,
            Qt_Key_Adiaeresis = 196,
            Qt_Key_Aring = 197,
            Qt_Key_AE = 198,
            Qt_Key_Ccedilla = 199,
            Qt_Key_Egrave = 200,
            Qt_Key_Eacute = 201,
            Qt_Key_Ecircumflex = 202,
            Qt_Key_Ediaeresis = 203,
            Qt_Key_Igrave = 204,
            Qt_Key_Iacute = 205,
            Qt_Key_Icircumflex = 206,
            Qt_Key_Idiaeresis = 207,
            Qt_Key_ETH = 208,
            Qt_Key_Ntilde = 209,
            Qt_Key_Ograve = 210,
            Qt_Key_Oacute = 211,
            Qt_Key_Ocircumflex = 212,
            Qt_Key_Otilde = 213,
            Qt_Key_Odiaeresis = 214,
            Qt_Key_multiply = 215,
            Qt_Key_Ooblique = 216,
            Qt_Key_Ugrave = 217,
            Qt_Key_Uacute = 218,
            Qt_Key_Ucircumflex = 219,
            Qt_Key_Udiaeresis = 220,
            Qt_Key_Yacute = 221,
            Qt_Key_THORN = 222,
            Qt_Key_ssharp = 223,
            Qt_Key_division = 247,
            Qt_Key_ydiaeresis = 255,
            Qt_Key_Multi_key = 16781600,
            Qt_Key_Codeinput = 16781623,
            Qt_Key_SingleCandidate = 16781628,
            Qt_Key_MultipleCandidate = 16781629,
            Qt_Key_PreviousCandidate = 16781630,
            Qt_Key_Mode_switch = 16781694,
            Qt_Key_Kanji = 16781601,
            Qt_Key_Muhenkan = 16781602,
            Qt_Key_Henkan = 16781603,
            Qt_Key_Romaji = 16781604,
            Qt_Key_Hiragana = 16781605,
            Qt_Key_Katakana = 16781606,
            Qt_Key_Hiragana_Katakana = 16781607,
            Qt_Key_Zenkaku = 16781608,
            Qt_Key_Hankaku = 16781609,
            Qt_Key_Zenkaku_Hankaku = 16781610,
            Qt_Key_Touroku = 16781611,
            Qt_Key_Massyo = 16781612,
            Qt_Key_Kana_Lock = 16781613,
            Qt_Key_Kana_Shift = 16781614,
            Qt_Key_Eisu_Shift = 16781615,
            Qt_Key_Eisu_toggle = 16781616,
            Qt_Key_Hangul = 16781617,
            Qt_Key_Hangul_Start = 16781618,
            Qt_Key_Hangul_End = 16781619,
            Qt_Key_Hangul_Hanja = 16781620,
            Qt_Key_Hangul_Jamo = 16781621,
            Qt_Key_Hangul_Romaja = 16781622,
            Qt_Key_Hangul_Jeonja = 16781624,
            Qt_Key_Hangul_Banja = 16781625,
            Qt_Key_Hangul_PreHanja = 16781626,
            Qt_Key_Hangul_PostHanja = 16781627,
            Qt_Key_Hangul_Special = 16781631,
            Qt_Key_Dead_Grave = 16781904,
            Qt_Key_Dead_Acute = 16781905,
            Qt_Key_Dead_Circumflex = 16781906,
            Qt_Key_Dead_Tilde = 16781907,
            Qt_Key_Dead_Macron = 16781908,
            Qt_Key_Dead_Breve = 16781909,
            Qt_Key_Dead_Abovedot = 16781910,
            Qt_Key_Dead_Diaeresis = 16781911,
            Qt_Key_Dead_Abovering = 16781912,
            Qt_Key_Dead_Doubleacute = 16781913,
            Qt_Key_Dead_Caron = 16781914,
            Qt_Key_Dead_Cedilla = 16781915,
            Qt_Key_Dead_Ogonek = 16781916,
            Qt_Key_Dead_Iota = 16781917,
            Qt_Key_Dead_Voiced_Sound = 16781918,
            Qt_Key_Dead_Semivoiced_Sound = 16781919,
            Qt_Key_Dead_Belowdot = 16781920,
            Qt_Key_Dead_Hook = 16781921,
            Qt_Key_Dead_Horn = 16781922,
            Qt_Key_Back = 16777313,
            Qt_Key_Forward = 16777314,
            Qt_Key_Stop = 16777315,
            Qt_Key_Refresh = 16777316,
            Qt_Key_VolumeDown = 16777328,
            Qt_Key_VolumeMute = 16777329,
            Qt_Key_VolumeUp = 16777330,
            Qt_Key_BassBoost = 16777331,
            Qt_Key_BassUp = 16777332,
            Qt_Key_BassDown = 16777333,
            Qt_Key_TrebleUp = 16777334,
            Qt_Key_TrebleDown = 16777335,
            Qt_Key_MediaPlay = 16777344,
            Qt_Key_MediaStop = 16777345,
            Qt_Key_MediaPrevious = 16777346,
            Qt_Key_MediaNext = 16777347,
            Qt_Key_MediaRecord = 16777348,
            Qt_Key_MediaPause = 16777349,
            Qt_Key_MediaTogglePlayPause = 16777350,
            Qt_Key_HomePage = 16777360,
            Qt_Key_Favorites = 16777361,
            Qt_Key_Search = 16777362,
            Qt_Key_Standby = 16777363,
            Qt_Key_OpenUrl = 16777364,
            Qt_Key_LaunchMail = 16777376,
            Qt_Key_LaunchMedia = 16777377,
            Qt_Key_Launch0 = 16777378,
            Qt_Key_Launch1 = 16777379,
            Qt_Key_Launch2 = 16777380,
            Qt_Key_Launch3 = 16777381,
            Qt_Key_Launch4 = 16777382,
            Qt_Key_Launch5 = 16777383,
            Qt_Key_Launch6 = 16777384,
            Qt_Key_Launch7 = 16777385,
            Qt_Key_Launch8 = 16777386,
            Qt_Key_Launch9 = 16777387,
            Qt_Key_LaunchA = 16777388,
            Qt_Key_LaunchB = 16777389,
            Qt_Key_LaunchC = 16777390,
            Qt_Key_LaunchD = 16777391,
            Qt_Key_LaunchE = 16777392,
            Qt_Key_LaunchF = 16777393,
            Qt_Key_LaunchG = 16777486,
            Qt_Key_LaunchH = 16777487,
            Qt_Key_MonBrightnessUp = 16777394,
            Qt_Key_MonBrightnessDown = 16777395,
            Qt_Key_KeyboardLightOnOff = 16777396,
            Qt_Key_KeyboardBrightnessUp = 16777397,
            Qt_Key_KeyboardBrightnessDown = 16777398,
            Qt_Key_PowerOff = 16777399,
            Qt_Key_WakeUp = 16777400,
            Qt_Key_Eject = 16777401,
            Qt_Key_ScreenSaver = 16777402,
            Qt_Key_WWW = 16777403,
            Qt_Key_Memo = 16777404,
            Qt_Key_LightBulb = 16777405,
            Qt_Key_Shop = 16777406,
            Qt_Key_History = 16777407,
            Qt_Key_AddFavorite = 16777408,
            Qt_Key_HotLinks = 16777409,
            Qt_Key_BrightnessAdjust = 16777410,
            Qt_Key_Finance = 16777411,
            Qt_Key_Community = 16777412,
            Qt_Key_AudioRewind = 16777413,
            Qt_Key_BackForward = 16777414,
            Qt_Key_ApplicationLeft = 16777415,
            Qt_Key_ApplicationRight = 16777416,
            Qt_Key_Book = 16777417,
            Qt_Key_CD = 16777418,
            Qt_Key_Calculator = 16777419,
            Qt_Key_ToDoList = 16777420,
            Qt_Key_ClearGrab = 16777421,
            Qt_Key_Close = 16777422,
            Qt_Key_Copy = 16777423,
            Qt_Key_Cut = 16777424,
            Qt_Key_Display = 16777425,
            Qt_Key_DOS = 16777426,
            Qt_Key_Documents = 16777427,
            Qt_Key_Excel = 16777428,
            Qt_Key_Explorer = 16777429,
            Qt_Key_Game = 16777430,
            Qt_Key_Go = 16777431,
            Qt_Key_iTouch = 16777432,
            Qt_Key_LogOff = 16777433,
            Qt_Key_Market = 16777434,
            Qt_Key_Meeting = 16777435,
            Qt_Key_MenuKB = 16777436,
            Qt_Key_MenuPB = 16777437,
            Qt_Key_MySites = 16777438,
            Qt_Key_News = 16777439,
            Qt_Key_OfficeHome = 16777440,
            Qt_Key_Option = 16777441,
            Qt_Key_Paste = 16777442,
            Qt_Key_Phone = 16777443,
            Qt_Key_Calendar = 16777444,
            Qt_Key_Reply = 16777445,
            Qt_Key_Reload = 16777446,
            Qt_Key_RotateWindows = 16777447,
            Qt_Key_RotationPB = 16777448,
            Qt_Key_RotationKB = 16777449,
            Qt_Key_Save = 16777450,
            Qt_Key_Send = 16777451,
            Qt_Key_Spell = 16777452,
            Qt_Key_SplitScreen = 16777453,
            Qt_Key_Support = 16777454,
            Qt_Key_TaskPane = 16777455,
            Qt_Key_Terminal = 16777456,
            Qt_Key_Tools = 16777457,
            Qt_Key_Travel = 16777458,
            Qt_Key_Video = 16777459,
            Qt_Key_Word = 16777460,
            Qt_Key_Xfer = 16777461,
            Qt_Key_ZoomIn = 16777462,
            Qt_Key_ZoomOut = 16777463,
            Qt_Key_Away = 16777464,
            Qt_Key_Messenger = 16777465,
            Qt_Key_WebCam = 16777466,
            Qt_Key_MailForward = 16777467,
            Qt_Key_Pictures = 16777468,
            Qt_Key_Music = 16777469,
            Qt_Key_Battery = 16777470,
            Qt_Key_Bluetooth = 16777471,
            Qt_Key_WLAN = 16777472,
            Qt_Key_UWB = 16777473,
            Qt_Key_AudioForward = 16777474,
            Qt_Key_AudioRepeat = 16777475,
            Qt_Key_AudioRandomPlay = 16777476,
            Qt_Key_Subtitle = 16777477,
            Qt_Key_AudioCycleTrack = 16777478,
            Qt_Key_Time = 16777479,
            Qt_Key_Hibernate = 16777480,
            Qt_Key_View = 16777481,
            Qt_Key_TopMenu = 16777482,
            Qt_Key_PowerDown = 16777483,
            Qt_Key_Suspend = 16777484,
            Qt_Key_ContrastAdjust = 16777485,
            Qt_Key_MediaLast = 16842751,
            Qt_Key_unknown = 33554431,
            Qt_Key_Call = 17825796,
            Qt_Key_Camera = 17825824,
            Qt_Key_CameraFocus = 17825825,
            Qt_Key_Context1 = 17825792,
            Qt_Key_Context2 = 17825793,
            Qt_Key_Context3 = 17825794,
            Qt_Key_Context4 = 17825795,
            Qt_Key_Flip = 17825798,
            Qt_Key_Hangup = 17825797,
            Qt_Key_No = 16842754,
            Qt_Key_Select = 16842752,
            Qt_Key_Yes = 16842753,
            Qt_Key_ToggleCallHangup = 17825799,
            Qt_Key_VoiceDial = 17825800,
            Qt_Key_LastNumberRedial = 17825801,
            Qt_Key_Execute = 16908291,
            Qt_Key_Printer = 16908290,
            Qt_Key_Play = 16908293,
            Qt_Key_Sleep = 16908292,
            Qt_Key_Zoom = 16908294,
            Qt_Key_Cancel = 16908289
        }


        #region Communications Helpers

        /// <summary>
        /// Static, so requests from every instance are serialized through it; it is used only as
        /// the object for C# lock (a monitor), and the Mutex's own wait handle is not used.
        /// </summary>
        private static object _communicationsLock = new Mutex();

        #endregion


        #region Camera Info

        /// <summary>
        /// Regular-expression sources held as C# literals; "\\-" in the literal becomes "\-" in the
        /// pattern text.
        /// </summary>
        public static string[] _geminiCameraModelPrefixList = new string[]{    // this list is kept consistent with the SDK
							"T.200\\-.*",
							"T.300\\-.*",
							"T.300\\+\\-.*",
							"T.400\\-.*",
							"T.400\\+\\-.*",
							"T.401\\-.*",
							"T.401P\\-.*",
							"T.450\\-.*",
							"T.450S\\-.*",
							"T.480\\-.*",
							"T.32S\\-.*",
                            "T.32\\+\\-.*"
                         };

        public static string[] _orionCameraModelPrefixList = new string[]{
            "T.X500\\-.*",
            "T.X501\\-.*",
            "T.X520\\-.*",
            "T.X560\\-.*",
            "T.X580\\-.*"
        };
        #endregion

        /// <summary>
        /// Written alphabetically as {"address":...,"id":...,"key":"..."} by FlashProgram.
        /// </summary>
        [System.Runtime.Serialization.DataContractAttribute()]
        internal class JsonFlashProgramRequest
        {
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string key;

            [System.Runtime.Serialization.DataMemberAttribute()]
            internal uint id;

            [System.Runtime.Serialization.DataMemberAttribute()]
            internal uint address;
        }

        /// <summary>
        /// Written alphabetically as fftp_id, key, post_cmd, pre_cmd by FlashProgram_Cinder640.
        /// </summary>
        [System.Runtime.Serialization.DataContractAttribute()]
        internal class JsonFlashProgramRequest_Cinder640
        {
            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string key;

            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string fftp_id;

            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string pre_cmd;

            [System.Runtime.Serialization.DataMemberAttribute()]
            internal string post_cmd;
        }

        /// <summary>
        /// Serialized as {"key":"..."} in the JSON part of the firmware upload.
        /// </summary>
        [DataContract]
        internal class JsonUpdateOsImage
        {
            [DataMember]
            internal string key;
        }

        /// <summary>
        /// Serialized as {"file":name} in the JSON part of the push_image upload.
        /// </summary>
        [DataContract]
        internal class JsonLCDImage
        {
            [DataMember]
            internal string file;
        }

        /// <summary>
        /// Written alphabetically as function, id, value by SetShutter and SetShutterAndTimeIt.
        /// </summary>
        [DataContract]
        internal class JsonShutterMoveRequest
        {
            [DataMember]
            internal string function;

            [DataMember]
            internal uint id;

            [DataMember]
            internal uint value;
        }

        /// <summary>
        /// Serialized as {"function":"home"} by MotorHome.
        /// </summary>
        [DataContract]
        internal class JsonMotorHomeRequest
        {
            [DataMember]
            internal string function;
        }

        /// <summary>
        /// Written as function then value by MotorMove and MoveMotorAndTimeIt.
        /// </summary>
        [DataContract]
        internal class JsonMotorMoveRequest
        {
            [DataMember]
            internal string function;

            [DataMember]
            internal uint value;
        }

        /// <summary>
        /// Written alphabetically as address, function, value by MotorAssign.
        /// </summary>
        [DataContract]
        internal class JsonMotorAssignRequest
        {
            [DataMember]
            internal string function;

            [DataMember]
            internal uint address;

            [DataMember]
            internal uint value;
        }
    }
}
