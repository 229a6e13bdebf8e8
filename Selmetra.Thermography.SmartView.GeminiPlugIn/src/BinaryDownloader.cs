/*
 * Downloads a resource with HTTP GET into a byte array, using one HttpClient per instance with a
 * 15-second timeout. DownloadBinaryAsync makes up to three attempts when IsTransient sees a socket
 * error or cancellation wrapped in an HttpRequestException, and it reports a client timeout as
 * TimeoutException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Selmetra.Thermography.SmartView.GeminiPlugIn
{
    public class BinaryDownloader
    {
        /// <summary>
        /// Created once in the constructor and reused for every download by this instance; both
        /// branches set the same 15-second timeout.
        /// </summary>
        private readonly HttpClient _client;

        public BinaryDownloader(bool ignoreCertErrors)
        {
            if (ignoreCertErrors)
            {
                _client = new HttpClient(new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (req, cert, chain, errors) => true
                })
                {
                    Timeout = TimeSpan.FromSeconds(15)
                };
            }
            else
            {
                _client = new HttpClient
                {
                    Timeout = TimeSpan.FromSeconds(15)
                };
            }
        }

        /// <summary>
        /// headers must be non-null; every key and value is copied onto each attempt's request. If
        /// the caller's token is cancelled, the OperationCanceledException propagates unchanged.
        /// </summary>
        public async Task<byte[]> DownloadBinaryAsync(string url, WebHeaderCollection headers, CancellationToken token = default)
        {
            // Counts from 1: a transient failure on attempt 1 waits 250 ms, on attempt 2 waits 500
            // ms, and on attempt 3 it is rethrown because the filter requires attempt < 3.
            int attempt = 0;

            while (true)
            {
                attempt++;
                try
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        foreach (string key in headers.Keys)
                        {
                            request.Headers.Add(key, headers[key]);
                        }

                        using (var response = await _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                        {
                            // This exception has no inner exception, so IsTransient returns false
                            // and a non-success status is never retried.
                            if (!response.IsSuccessStatusCode)
                            {
                                throw new HttpRequestException(
                                    $"Server returned {(int)response.StatusCode} {response.ReasonPhrase}");
                            }

                            using (var responseStream = await response.Content.ReadAsStreamAsync())
                            using (var ms = new MemoryStream(5 * 1024 * 1024))
                            {
                                await responseStream.CopyToAsync(ms, 81920, token);
                                return ms.ToArray();
                            }
                        }
                    }
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    // The caller's token is not cancelled here, so the cancellation came from the
                    // client's Timeout.
                    throw new TimeoutException("The download timed out.");
                }
                catch (HttpRequestException ex) when (IsTransient(ex) && attempt < 3)
                {
                    // The delay runs in the catch block, outside the try, so cancelling the token
                    // during back-off propagates directly.
                    await Task.Delay(TimeSpan.FromMilliseconds(250 * attempt), token);
                }
            }
        }

        /// <summary>
        /// Transient means the request failed with a socket error or a cancellation underneath the
        /// HttpRequestException.
        /// </summary>
        private static bool IsTransient(HttpRequestException ex)
        {
            var inner = ex.InnerException;
            return inner is System.Net.Sockets.SocketException ||
                   inner is TaskCanceledException;
        }
    }
}
