using System;
using System.ComponentModel;
using System.Net;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Thin web download client; it is IDisposable and owns its connections, so dispose it when
    /// done.
    /// </summary>
    public interface IBasicWebClient : IDisposable
    {
        /// <summary>
        /// Downloads the specified file to a byte array
        /// </summary>
        /// <param name="url">URL to download from</param>
        /// <returns>Returns the file as a byte array</returns>
        byte[] DownloadData(string url);

        /// <summary>
        /// Downloads the file from the specified URL and saves it to the specified location
        /// </summary>
        /// <param name="url">URL of the file to download</param>
        /// <param name="path">Location where we want to save the file</param>
        /// <param name="onDownloadFileCompleted">File downloaded complete callback</param>
        /// <param name="onDownloadProgressChanged">File downloaded progress changed</param>
        void DownloadFileAsync(string url, string path, AsyncCompletedEventHandler onDownloadFileCompleted
            , DownloadProgressChangedEventHandler onDownloadProgressChanged);

        /// <summary>
        /// Cancels executed web operations
        /// </summary>
        void CancelAsync();
    }
}
