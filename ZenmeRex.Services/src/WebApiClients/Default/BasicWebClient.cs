using System;
using System.ComponentModel;
using System.Net;

namespace ZenmeRex.Services.WebApiClients.Default
{
    /// <summary>
    /// Defines a basic web client for accessing the Internet.
    /// </summary>
    public class BasicWebClient : IBasicWebClient
    {
        /// <summary>
        /// Tells whether it has been disposed off or not.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Web client for making web requests.
        /// </summary>
        private readonly WebClient _webClient;

        /// <summary>
        /// Asynchronous file download completed event.
        /// </summary>
        private AsyncCompletedEventHandler _onDownloadFileCompleted;

        /// <summary>
        /// Asynchronous file download changed event.
        /// </summary>
        private DownloadProgressChangedEventHandler _onDownloadProgressChanged;

        /// <summary>
        /// Handles the completion of a file download.
        /// </summary>
        /// <param name="sender">The <see cref="WebClient"/> object raising this event.</param>
        /// <param name="e">An <see cref="AsyncCompletedEventArgs"/> object that contains event data.</param>
        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Forwards to the handler given in the most recent DownloadFileAsync call; if none was
            // given, the event is dropped.
            _onDownloadFileCompleted?.Invoke(sender, e);
        }

        /// <summary>
        /// Handles the progress updates of a file download.
        /// </summary>
        /// <param name="sender">The <see cref="WebClient"/> object raising this event.</param>
        /// <param name="e">An <see cref="DownloadProgressChangedEventArgs"/> object that contains event data.</param>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _onDownloadProgressChanged?.Invoke(sender, e); 
        }

        /// <summary>
        /// Handles the actual disposal of the object.
        /// </summary>
        /// <param name="isDisposing">
        /// Tells whether the complete disposal has started or not. If <c>False</c> then we care not
        /// dispose off any contained members.
        /// </param>
        protected void Dispose(bool isDisposing)
        {
            if (_isDisposed)
            {
                return;
            }

            // The WebClient is a managed object, so it is released only on an explicit Dispose and
            // not from the finalizer.
            if (isDisposing && _webClient != null)
            {
                // The handlers are unhooked before Dispose so that a late event cannot call back
                // into this object.
                _webClient.DownloadFileCompleted -= WebClient_DownloadFileCompleted;
                _webClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;

                _webClient.Dispose();
            }

            _isDisposed = true;
        }        

        /// <summary>
        /// Default constructor for the <see cref="BasicWebClient"/> class.
        /// </summary>
        public BasicWebClient()
        {
            _webClient = new WebClient();
            _webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
            _webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
        }

        /// <summary>
        /// Destructor for the <see cref="BasicWebClient"/> class.
        /// </summary>
        ~BasicWebClient()
        {
            // Passes false because other managed objects may already be finalized when the
            // finalizer runs.
            Dispose(false);
        }

        /// <summary>
        /// Downloads the resource with the specified URI as a byte array.
        /// </summary>
        /// <param name="url">The URL request to have the response data downloaded as raw bytes.</param>
        public byte[] DownloadData(string url)
        {
            return _webClient.DownloadData(url);
        }

        /// <summary>
        /// Downloads the specified resource to a local file as an asynchronous operation using a task object.
        /// </summary>
        /// <param name="url">The URL request to download data from.</param>
        /// <param name="path">The local file path to download to.</param>
        /// <param name="onDownloadFileCompleted">Event handler to capture the completion of the download.</param>
        /// <param name="onDownloadProgressChanged">Event handler to capture the download progress updates.</param>
        public void DownloadFileAsync(string url, string path, AsyncCompletedEventHandler onDownloadFileCompleted, DownloadProgressChangedEventHandler onDownloadProgressChanged)
        {
            // The handlers are replaced, not added, so a second download started before the first
            // ends redirects the first download's events as well. WebClient also refuses
            // concurrent operations.
            _onDownloadFileCompleted = onDownloadFileCompleted;
            _onDownloadProgressChanged = onDownloadProgressChanged;

            // new Uri throws UriFormatException for a relative or badly formed URL.
            _webClient.DownloadFileAsync(new Uri(url), path);
        }

        /// <summary>
        /// Cancels a pending asynchronous operation.
        /// </summary>
        public void CancelAsync()
        {
            _webClient.CancelAsync(); 
        }

        /// <summary>
        /// Entry point for object disposal.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Disposal is done, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }
    }
}
