using RestSharp;

namespace FlashAir.Plugin
{
    /// <summary>
    /// The plugin code in the other files depends on this interface rather than on the HTTP client,
    /// so a different implementation can be passed in through the constructor.
    /// </summary>
    public interface ICommunicator
    {
        /// <summary>
        /// Executes an HTTP request
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="method">The method.</param>
        /// <returns>System.String.</returns>
        string SendRequest(string url, Method method = Method.GET);

        /// <summary>
        /// Creates a GET request to the FlashAir and copies the
        /// resulting content to the destination file.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="destinationFile">The destination file.</param>
        /// <returns>True if ok</returns>
        bool Download(string url, string destinationFile);
    }
}
