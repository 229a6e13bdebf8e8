/*
 * Declares the network calls the app relies on: GET, POST, PUT and DELETE returning response text,
 * downloads of a byte range set by offset and count, a file upload with extra name-value fields,
 * and Gemini-suffixed variants that take optional protocol and token strings.
 */
using BriviFen.Base;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;

namespace BriviFen.Services
{
    internal interface INetworkManager : IBaseLocator
    {
        string Get(string url, Dictionary<string, string> headers = null);
        byte[] DownloadSmallFile(string url, int offset, int byteCount, string protocol = null, string token = null);
        /// <summary>
        /// Unlike DownloadSmallFile, this writes the range to tempFilename and returns only a
        /// success flag.
        /// </summary>
        bool DownloadLargeFileToTempFile(string url, int offset, int byteCount, string tempFilename, string accept = "", string protocol = null, string token = null);
        /// <summary>
        /// This overload drops protocol and token and adds a cancellation token and a progress
        /// callback that takes two long values.
        /// </summary>
        bool DownloadLargeFileToTempFile(string url, int offset, int byteCount, string tempFilename, CancellationToken cancelToken, Action<long, long> downloadProgressDelegate, string accept = "");
        string DeleteFile(string url, string protocol = null, string token = null);
        string Post(string url, string jsonText);
        string Post(string url, string jsonText, Dictionary<string, string> headers);
        string Put(string url, object body);
        string UploadLargeFile(string url, string file, string paramName, string contentType, NameValueCollection nvc, string method = "PUT");

        string GetForGemini(string url, string protocol = null, string token = null);
        string PostForGemini(string url, string body, Dictionary<string, string> headers = null, string protocol = null, string token = null);
        string PutForGemini(string url, string body, string protocol = null, string token = null);
        string DeleteForGemini(string url, string protocol = null, string token = null);
    }
}
