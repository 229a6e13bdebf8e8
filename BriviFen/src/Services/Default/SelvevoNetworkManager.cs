using System;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Threading;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using BriviFen.Base;
using BriviFen.Logger;

namespace BriviFen.Services.Default
{
    internal class SelvevoNetworkManager : INetworkManager, IBaseLocator
    {
        /// <summary>
        /// Resolved once, when the type is first used, against the process working directory at
        /// that moment; later directory changes do not move it.
        /// </summary>
        private static readonly string CERTIFICATE_FILE_PATH = Path.Combine(Environment.CurrentDirectory, @"ConfigFiles\Certificate\", "server.p12");
        /// <summary>
        /// Sends a GET request to the specified url and returns the response from the server.
        /// </summary>
        /// <param name="url">Url to send the GET request to</param>
        /// <param name="headers">Optional headers to include in the request</param>
        /// <returns>Response from server for the specified url</returns>
        public string Get(string url, Dictionary<string, string> headers = null)
        {
            string result = "";

            // Any exception from either branch, including a non-success status on plain HTTP, is
            // logged at debug level and turned into an empty string, so callers cannot tell a
            // failed request from an empty body.
            try
            {
                if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    // HTTPS replies are returned whatever their status code, and AddHeaders drops
                    // any Content-Type, Accept or Authorization entry from headers.
                    result = GetHttpsSync(url, headers);
                }
                else
                {
                    using (System.Net.WebClient client = new System.Net.WebClient())
                    {
                        if (null != headers)
                        {
                            foreach (KeyValuePair<string, string> kvp in headers)
                            {
                                client.Headers[kvp.Key] = kvp.Value.ToString();
                            }
                        }

                        result = client.DownloadString(url);
                    }
                }
            }
            catch (System.Exception e)
            {
                result = "";
                SelmetraLogger.Logger.LogDebug(e.Message);
            }

            return result;
        }

        /// <summary>
        /// Posts a Json string and returns the server response
        /// </summary>
        /// <param name="jsonText"></param>
        public string Post(string url, string jsonText)
        {
            string result = string.Empty;
            // HTTPS posts go through PostHttpsSync with no extra headers and return the body
            // whatever the status.
            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return PostHttpsSync(url, jsonText, null);   
            }
            
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            // Plain HTTP requests use HTTP/1.0 and time out after 3000 ms.
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "POST";
            request.Timeout = 3000;
            request.Accept = "application/json";
            request.ContentType = "application/json";

            MemoryStream memStream = new MemoryStream();
            BinaryWriter binWriter = new BinaryWriter(memStream);
            // The char[] overload writes the characters with the writer's default UTF-8 encoding
            // and, unlike Write(string), adds no length prefix. The stream therefore holds exactly
            // the JSON bytes, and ContentLength is taken from it.
            binWriter.Write(jsonText.ToCharArray());
            request.ContentLength = memStream.Length;

            request.GetRequestStream().Write(memStream.ToArray(), 0, (int)memStream.Length);
            // A non-success status makes GetResponse throw WebException, which this overload lets
            // escape to the caller.
            using (WebResponse response = request.GetResponse())
            {
                if (response == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }
                using (StreamReader repResult = new StreamReader(response.GetResponseStream()))
                {
                    result = repResult.ReadToEnd().Trim();
                    response.Close();
                    repResult.Close();
                }
            }
            
            return result;
        }

        /// <summary>
        /// Posts a Json string with custom headers and returns the server response
        /// </summary>
        /// <param name="url">Url to post the request to</param>
        /// <param name="body">Json body to include in the request</param>
        /// <param name="headers">Custom headers to include in the request</param>
        public string Post(string url, string body, Dictionary<string, string> headers)
        {
            string result = string.Empty;
            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return PostHttpsSync(url, body, headers);
            }
            
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "POST";
            request.Timeout = 3000;
            request.Accept = "application/json";
            request.ContentType = "application/json";

            // Add custom headers
            if (null != headers)
            {
                foreach (KeyValuePair<string, string> kvp in headers)
                {
                    // Skip standard headers that are set by the request object
                    if (!string.Equals(kvp.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(kvp.Key, "Accept", StringComparison.OrdinalIgnoreCase))
                    {
                        // Other restricted names such as Content-Length, Host or User-Agent make
                        // this indexer throw ArgumentException.
                        request.Headers[kvp.Key] = kvp.Value.ToString();
                    }
                }
            }

            MemoryStream memStream = new MemoryStream();
            BinaryWriter binWriter = new BinaryWriter(memStream);
            binWriter.Write(body.ToCharArray());
            request.ContentLength = memStream.Length;

            request.GetRequestStream().Write(memStream.ToArray(), 0, (int)memStream.Length);
            // Unlike the two-argument overload, a WebException that carries a response is turned
            // into that error body, so a 4xx or 5xx reply returns its text instead of throwing.
            try
            {
                using (WebResponse response = request.GetResponse())
                {
                    if (response == null)
                    {
                        throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                    }
                    using (StreamReader repResult = new StreamReader(response.GetResponseStream()))
                    {
                        result = repResult.ReadToEnd().Trim();
                        response.Close();
                        repResult.Close();
                    }
                }
            }
            catch (WebException ex)
            {
                // Return the body of an error response when the server sent one
                var response = ex.Response as HttpWebResponse;
                // A WebException without a response, such as a timeout or refused connection, is
                // reported as ArgumentNullException instead.
                if (response != null)
                {
                    using (var s = response.GetResponseStream())
                    using (var sr = new StreamReader(s))
                    {
                        result = sr.ReadToEnd().Trim();
                    }
                }
                else
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
            }
            
            return result;
        }

        /// <summary>
        /// Puts an object serialized as Json and returns the server response
        /// </summary>
        /// <param name="body"></param>
        public string Put(string url, object body)
        {
            string result = string.Empty;
            // There is no HTTPS branch: every URL, whatever its scheme, goes through
            // HttpWebRequest without the client certificate.
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "PUT";
            request.Timeout = 3000;
            request.Accept = "application/json";
            request.ContentType = "application/json";

            MemoryStream memStream = new MemoryStream();
            
            // The body is serialized with DataContractJsonSerializer for its runtime type, so that
            // type must be one the serializer supports; a null body fails at GetType.
            var serializer = new DataContractJsonSerializer(body.GetType());
            serializer.WriteObject(memStream, body);
            request.ContentLength = memStream.Length;

            request.GetRequestStream().Write(memStream.ToArray(), 0, (int)memStream.Length);
            // A non-success status throws WebException out of this method.
            using (WebResponse response = request.GetResponse())
            {
                if (response == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }
                using (StreamReader repResult = new StreamReader(response.GetResponseStream()))
                {
                    result = repResult.ReadToEnd().Trim();
                    response.Close();
                    repResult.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes the resource at url and returns the trimmed reply. HTTPS goes to DeleteHttpsSync
        /// with the token. On plain HTTP, protocol and token are ignored, no timeout is set and a
        /// non-success status throws WebException.
        /// </summary>
        public string DeleteFile(string url, string protocol = null, string token = null)
        {
            string result = string.Empty;
            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return DeleteHttpsSync(url, token);
            }
            
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "DELETE";
            request.Accept = "application/json";

            using (WebResponse response = request.GetResponse())
            {
                if (response == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }
                using (StreamReader repResult = new StreamReader(response.GetResponseStream()))
                {
                    result = repResult.ReadToEnd().Trim();
                    response.Close();
                    repResult.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the bytes the download callback stores in bodyContent; null means no body was
        /// read.
        /// </summary>
        public byte[] DownloadSmallFile(string url, int offset, int byteCount, string protocol = null, string token = null)
        {
            byte[] bodyContent = null;
            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                SetUpHttpsDownload(url, offset, byteCount, (response) =>
                {
                    // The HTTPS path reads the body only for a success status, while the plain path
                    // only calls its action when ContentLength is positive. On plain HTTP an empty
                    // or chunked body therefore leaves null.
                    if (response.IsSuccessStatusCode)
                    {
                        bodyContent = response.Content.ReadAsByteArrayAsync().Result;
                    }
                }, accept: "", protocol, token);
            }
            else
            {
                SetUpDownload(url, offset, byteCount, (response) =>
                {
                    using (BinaryReader reader = new BinaryReader(response.GetResponseStream()))
                    {
                        // ContentLength is narrowed to int, so lengths above int.MaxValue do not
                        // fit this single read.
                        bodyContent = reader.ReadBytes((int)response.ContentLength);
                        response.Close();
                        reader.Close();
                    }
                }, accept: "", protocol, token);
            }

            return bodyContent;
        }

        /// <summary>
        /// Streams a ranged download into tempFilename in chunks of up to 1,000,000 bytes and
        /// returns true once the loop finishes. Any exception inside the callback gives false.
        /// Exceptions from sending the request itself, such as WebException on plain HTTP or
        /// AggregateException on HTTPS, escape to the caller.
        /// </summary>
        public bool DownloadLargeFileToTempFile(string url, int offset, int byteCount, string tempFilename, string accept = "", string protocol = null, string token = null)
        {
            bool succeeded = false;
            if (url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                SetUpHttpsDownload(url, offset, byteCount, (response) =>
                {
                    try
                    {
                        // A non-success status returns false before the temp file is created.
                        if (!response.IsSuccessStatusCode)
                        {
                            succeeded = false;
                            return;
                        }
                        FileStream tempFileStream = File.Create(tempFilename);
                        using (Stream stream = response.Content.ReadAsStreamAsync().Result)
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                // Without a Content-Length header the remaining count is 0, so the
                                // loop is skipped and an empty file still counts as success.
                                long totalBytesRemaining = (response.Content.Headers.ContentLength ?? 0);
                                long chunkSize = 1000000L; //1 MB in bytes;
                                long totalBytesDownloaded = 0;
                                // Example: with 2,500,000 bytes remaining, the reads are 1,000,000
                                // and 1,000,000, then chunkSize shrinks to 500,000 for the last
                                // one; a 300,000-byte body is read in a single call.
                                if (chunkSize > totalBytesRemaining)
                                {
                                    chunkSize = totalBytesRemaining;
                                }
                                while (totalBytesRemaining > 0)
                                {
                                    byte[] buffer = reader.ReadBytes((int)chunkSize);
                                    tempFileStream.Write(buffer, 0, buffer.Length);
                                    totalBytesRemaining -= buffer.Length;
                                    totalBytesDownloaded += buffer.Length;
                                    if (totalBytesRemaining < chunkSize)
                                    {
                                        chunkSize = totalBytesRemaining;
                                    }
                                }
                                tempFileStream.Close();
                                succeeded = true;
                            }
                        }
                    }
                    catch
                    {
                        succeeded = false;
                    }
                }, accept, protocol, token);
            }
            else
            {
                // SetUpDownload runs this callback only when Content-Length is positive, so an
                // empty or unknown-length reply creates no file and leaves false.
                SetUpDownload(url, offset, byteCount, (response) =>
                {
                    try
                    {
                        FileStream tempFileStream = File.Create(tempFilename);
                        using (BinaryReader reader = new BinaryReader(response.GetResponseStream()))
                        {
                            long totalDownloadSize = 0;
                            // Same chunk loop as the HTTPS branch, bounded by the response's
                            // Content-Length.
                            long totalBytesRemaining = response.ContentLength;
                            long chunkSize = 1000000L; //1 MB in bytes;
                            if (chunkSize > totalBytesRemaining)
                            {
                                chunkSize = totalBytesRemaining;
                            }
                            while (totalBytesRemaining > 0)
                            {
                                byte[] buffer = reader.ReadBytes((int)chunkSize);
                                tempFileStream.Write(buffer, 0, buffer.Length);
                                totalBytesRemaining -= buffer.Length;
                                totalDownloadSize += buffer.Length;
                                if (totalBytesRemaining < chunkSize)
                                {
                                    chunkSize = totalBytesRemaining;
                                }
                            }
                            tempFileStream.Close();
                            response.Close();
                            reader.Close();
                            succeeded = true;
                        }
                    }
                    catch
                    {
                        succeeded = false;
                    }
                }, accept, protocol, token);
            }

            return succeeded;
        }

        /// <summary>
        /// Plain-HTTP variant with cancellation and progress reporting. There is no HTTPS branch
        /// and no token, so HTTPS URLs also go through HttpWebRequest without the client
        /// certificate. Cancellation and any read error both end in false rather than an exception,
        /// and the bytes written so far stay in the file.
        /// </summary>
        public bool DownloadLargeFileToTempFile(string url, int offset, int byteCount, string tempFilename, CancellationToken cancelToken, Action<long, long> downloadProgressDelegate, string accept = "")
        {
            bool succeeded = false;
            
            SetUpDownload(url, offset, byteCount, (response) =>
            {
                try
                {
                    FileStream tempFileStream = File.Create(tempFilename);
                    using (BinaryReader reader = new BinaryReader(response.GetResponseStream()))
                    {
                        long totalDownloadSize = 0;
                        // totalBytesRemaining keeps the full Content-Length for progress
                        // reporting, while remainingBuffer is the value that counts down.
                        long totalBytesRemaining = response.ContentLength;
                        long remainingBuffer = response.ContentLength;
                        long chunkSize = 1000000L; //1 MB in bytes;
                        if (chunkSize > remainingBuffer)
                        {
                            chunkSize = remainingBuffer;
                        }
                        while (remainingBuffer > 0)
                        {
                            // Checked before each chunk, so cancellation takes effect at most one
                            // chunk late. The OperationCanceledException thrown here is caught by
                            // the catch below and becomes false.
                            if(cancelToken.IsCancellationRequested)
                            {
                                tempFileStream.Close();
                                response.Close();
                                reader.Close();
                                succeeded = false;
                                cancelToken.ThrowIfCancellationRequested();
                            }
                            byte[] buffer = reader.ReadBytes((int)chunkSize);
                            tempFileStream.Write(buffer, 0, buffer.Length);
                            remainingBuffer -= buffer.Length;
                            totalDownloadSize += buffer.Length;
                            // Reports bytes written so far against the total. For 2,500,000 bytes
                            // the calls are (1,000,000, 2,500,000), (2,000,000, 2,500,000) and
                            // (2,500,000, 2,500,000). An exception from the delegate also ends in
                            // false.
                            downloadProgressDelegate?.Invoke(totalDownloadSize, totalBytesRemaining);
                            if (remainingBuffer < chunkSize)
                            {
                                chunkSize = remainingBuffer;
                            }
                        }
                        tempFileStream.Close();
                        response.Close();
                        reader.Close();
                        succeeded = true;
                    }
                }
                catch
                {
                    succeeded = false;
                }
            }, accept);

            return succeeded;
        }

        /// <summary>
        /// Sends a plain GET and hands the response to reponseAction only when Content-Length is
        /// positive. The response is disposed as soon as the callback returns, so the callback must
        /// finish reading synchronously.
        /// </summary>
        private void SetUpDownload(string url, int offset, int byteCount, Action<HttpWebResponse> reponseAction, string accept = "", string protocol = null, string token = null)
        {
            // The range query is added only when both values differ from -1, and always starts
            // with '?', so url should carry no query of its own. Example: ".../f" with offset 0
            // and byteCount 4096 becomes ".../f?offset=0&size=4096".
            if (-1 != offset && -1 != byteCount)
            {
                url += ("?offset=" + offset.ToString());
                url += ("&size=" + byteCount.ToString());
            }

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "GET";
            // A non-empty accept leaves the Accept header unset rather than copying the value in.
            if (string.IsNullOrEmpty(accept))
            {
                request.Accept = "application/octet-stream";
            }
            // Bearer authorization is sent only for PROTOCOL_VERSION2 with a non-empty token.
            if (protocol == Utils.CommonConstants.PROTOCOL_VERSION2 && !string.IsNullOrEmpty(token))
            {
                request.Headers[HttpRequestHeader.Authorization] = $"Bearer {token}";
            }
            
            // A non-success status throws WebException here, before the callback runs.
            using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
            {
                if (response == null)
                {
                    throw new ArgumentNullException("The response to the HttpWebRequest was NULL");
                }

                if (response.ContentLength > 0)
                {
                    reponseAction?.Invoke(response);
                }
            }
        }
        
        /// <summary>
        /// HTTPS counterpart of SetUpDownload that uses a fresh certificate-based HttpClient.
        /// Unlike SetUpDownload, it runs the callback for every status and any length, so callers
        /// check IsSuccessStatusCode themselves.
        /// </summary>
        private void SetUpHttpsDownload(string url, int offset, int byteCount, Action<HttpResponseMessage> responseAction, string accept = "", string protocol = null, string token = null)
        {
            if (-1 != offset && -1 != byteCount)
            {
                url += ("?offset=" + offset.ToString());
                url += ("&size=" + byteCount.ToString());
            }
            
            using (HttpClient httpClient = HttpsUtils.CreateSSLClient(CERTIFICATE_FILE_PATH))
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                // Accept is always application/octet-stream here; the accept and protocol
                // parameters have no effect.
                request.Headers.Accept.Clear();
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/octet-stream"));
                // The Authorization header is added whatever value token has.
                request.Headers.Add("Authorization", $"Bearer {token}");

                // Blocking on Result wraps send failures in AggregateException, which propagates
                // to the download method.
                var response = httpClient.SendAsync(request).Result;
                responseAction.Invoke(response);
            }
        }

        /// <summary>
        /// Sends the form fields in nvc and one file as a multipart/form-data request, using PUT
        /// unless method says otherwise, and returns the response body. Errors while writing the
        /// request propagate, while any error getting or reading the response gives an empty
        /// string.
        /// </summary>
        public string UploadLargeFile(string url, string file, string paramName, string contentType, NameValueCollection nvc, string method = "PUT")
        {
            string result = "";
            // The boundary is a run of dashes plus the current tick count in hex, so it changes on
            // each call.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            // Delimiter written before each part: CRLF, two dashes, the boundary, then CRLF.
            byte[] boundarybytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

            HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
            wr.ContentType = "multipart/form-data; boundary=" + boundary;
            wr.Method = method;
            wr.KeepAlive = true;
            wr.Credentials = System.Net.CredentialCache.DefaultCredentials;
            
            System.IO.Stream requestStream = wr.GetRequestStream();
            string formitemTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";

            // One text part per key, with the value written as UTF-8 after the blank line.
            foreach (string key in nvc.Keys)
            {
                requestStream.Write(boundarybytes, 0, boundarybytes.Length);
                string formitem = string.Format(formitemTemplate, key, nvc[key]);
                byte[] formitembytes = Encoding.UTF8.GetBytes(formitem);
                requestStream.Write(formitembytes, 0, formitembytes.Length);
            }

            requestStream.Write(boundarybytes, 0, boundarybytes.Length);

            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
            // filename carries the file argument exactly as passed, so a full path is sent as the
            // part's file name.
            string header = string.Format(headerTemplate, paramName, file, contentType);
            byte[] headerbytes = Encoding.UTF8.GetBytes(header);
            requestStream.Write(headerbytes, 0, headerbytes.Length);
            FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
            byte[] buffer = new byte[4096];
            int bytesRead = 0;
            
            // The file is read in 4096-byte blocks and each block is written straight to the
            // request stream.
            while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                requestStream.Write(buffer, 0, bytesRead);
            }
            fileStream.Close();
            
            // The closing delimiter adds two trailing dashes to end the multipart body.
            byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            requestStream.Write(trailer, 0, trailer.Length);
            requestStream.Close();
            
            WebResponse wresp = null;
            try
            {
                // A non-success status throws here and is swallowed by the catch, leaving result
                // empty.
                wresp = wr.GetResponse();
                using (Stream stream2 = wresp.GetResponseStream())
                {
                    using (StreamReader reader2 = new StreamReader(stream2))
                    {
                        result = reader2.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                if (wresp != null)
                {
                    wresp.Close();
                    wresp = null;
                }
            }
            finally
            {
                wr = null;
            }

            return result;
        }

        #region Gemini Helper Methods
        
        /// <summary>
        /// Sends an HTTPS GET request.
        /// </summary>
        private string GetHttpsSync(string url, Dictionary<string, string> headers)
        {
            using (HttpClient httpClient = HttpsUtils.CreateSSLClient(CERTIFICATE_FILE_PATH))
            {
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                    // Content-Type, Accept and Authorization entries are dropped by AddHeaders.
                    AddHeaders(request, headers);
                    var response = httpClient.SendAsync(request).Result;
                    // The body is returned whatever the status code.
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
        }

        /// <summary>
        /// Sends a GET through the client from CreateGeminiClientWithDefaultCert rather than the
        /// certificate file, using HTTP/1.1 and an optional bearer token; protocol is ignored. The
        /// body is returned for any status, and send failures surface as AggregateException.
        /// </summary>
        public string GetForGemini(string url, string protocol = null, string token = null)
        {
            using (HttpClient httpClient = HttpsUtils.CreateGeminiClientWithDefaultCert())
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    request.Version = HttpVersion.Version11;

                    if (!string.IsNullOrEmpty(token))
                    {
                        request.Headers.Add("Authorization", "Bearer " + token);
                    }

                    var response = httpClient.SendAsync(request).Result;
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
        }

        /// <summary>
        /// POST counterpart of GetForGemini. An empty body sends no content, and the token header
        /// is added after AddHeaders, which has already dropped any Authorization entry in headers.
        /// </summary>
        public string PostForGemini(string url, string body, Dictionary<string, string> headers = null, string protocol = null, string token = null)
        {
            using (HttpClient httpClient = HttpsUtils.CreateGeminiClientWithDefaultCert())
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Version = HttpVersion.Version11;
                    if (!string.IsNullOrEmpty(body))
                    {
                        request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                        // StringContent sets "application/json; charset=utf-8"; this line replaces
                        // it with a bare "application/json" without the charset parameter.
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    }

                    if (null != headers)
            {
                        AddHeaders(request, headers);
                    }

                    if (!string.IsNullOrEmpty(token))
                    {
                        request.Headers.Add("Authorization", "Bearer " + token);
                    }

                    var response = httpClient.SendAsync(request).Result;
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
        }

        /// <summary>
        /// Same shape as PostForGemini, but with PUT and no extra headers.
        /// </summary>
        public string PutForGemini(string url, string body, string protocol = null, string token = null)
        {
            using (HttpClient httpClient = HttpsUtils.CreateGeminiClientWithDefaultCert())
            {
                using (var request = new HttpRequestMessage(HttpMethod.Put, url))
                {
                    request.Version = HttpVersion.Version11;
                    if (!string.IsNullOrEmpty(body))
                    {
                        request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    }

                    if (!string.IsNullOrEmpty(token))
                    {
                        request.Headers.Add("Authorization", "Bearer " + token);
                    }

                    var response = httpClient.SendAsync(request).Result;
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
        }

        /// <summary>
        /// DELETE through the Gemini client; the token is optional and the body is returned for any
        /// status.
        /// </summary>
        public string DeleteForGemini(string url, string protocol = null, string token = null)
        {
            using (HttpClient httpClient = HttpsUtils.CreateGeminiClientWithDefaultCert())
            {
                using (var request = new HttpRequestMessage(HttpMethod.Delete, url))
                {
                    request.Version = HttpVersion.Version11;
                    if (!string.IsNullOrEmpty(token))
                    {
                        request.Headers.Add("Authorization", "Bearer " + token);
                    }

                    var response = httpClient.SendAsync(request).Result;
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
        }
        /// <summary>
        /// HTTPS POST used by both Post overloads. The content type stays "application/json;
        /// charset=utf-8", and no bearer token can be sent because AddHeaders drops Authorization.
        /// </summary>
        private string PostHttpsSync(string url, string body, Dictionary<string, string> headers)
        {
            using (HttpClient httpClient = HttpsUtils.CreateSSLClient(CERTIFICATE_FILE_PATH))
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    if (!string.IsNullOrEmpty(body))
                    {
                        request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                    }

                    AddHeaders(request, headers);

                    var response = httpClient.SendAsync(request).Result;
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
        }

        /// <summary>
        /// Sends an HTTPS DELETE request.
        /// </summary>
        private string DeleteHttpsSync(string url, string token)
        {
            using (HttpClient httpClient = HttpsUtils.CreateSSLClient(CERTIFICATE_FILE_PATH))
            {
            using (var request = new HttpRequestMessage(HttpMethod.Delete, url))
            {
                    // Authorization is always sent, with whatever token value is given.
                    request.Headers.Add("Authorization", $"Bearer {token}");
                    var response = httpClient.SendAsync(request).Result;
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
        }

        /// <summary>
        /// Copies headers onto the request except the names IsRestrictedHeader matches; a null
        /// dictionary is a no-op. Content header names such as Content-Length are refused by
        /// request.Headers.Add, which throws.
        /// </summary>
        private void AddHeaders(HttpRequestMessage request, Dictionary<string, string> headers)
        {
            if (null == headers) return;

            foreach (var kvp in headers)
            {
                if (!IsRestrictedHeader(kvp.Key))
                {
                    request.Headers.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// The match is case-insensitive, so "authorization" or "accept" is dropped as well.
        /// </summary>
        private bool IsRestrictedHeader(string headerName)
        {
            return string.Equals(headerName, "Content-Type", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(headerName, "Accept", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(headerName, "Authorization", StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
