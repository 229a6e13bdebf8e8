using RestSharp;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Defines a service capable of creating web api clients
    /// </summary>
    public interface IWebApiClientViewModelCreator
    {
        /// <summary>
        /// Creates a web api client
        /// </summary>
        /// <param name="url">URL  to create the client for</param>
        /// <returns>The required web api client</returns>
        IRestClient CreateRestClient(string url);

        /// <summary>
        /// Creates a web api request
        /// </summary>
        /// <param name="resource">Resource to create the request for</param>
        /// <param name="method">Method of the request</param>
        /// <returns>The required web api request</returns>
        IRestRequest CreateRestRequest(string resource, Method method);
    }
}
