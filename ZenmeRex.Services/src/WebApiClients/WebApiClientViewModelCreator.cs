namespace ZenmeRex.Services.WebApiClients
{
    using RestSharp;

    /// <summary>
    /// Class for creating rest calls for the web apis
    /// </summary>
    public class WebApiClientViewModelCreator : IWebApiClientViewModelCreator
    {
        /// <summary>
        /// Creates the rest client.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>IRestClient.</returns>
        public IRestClient CreateRestClient(string url)
        {
            // Each call builds a new RestClient for the given base URL, so clients are never
            // shared or cached here.
            return new RestClient(url);
        }

        /// <summary>
        /// Creates the rest request.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="method">HTTP Method</param>
        /// <returns>IRestRequest.</returns>
        public IRestRequest CreateRestRequest(string resource, Method method)
        {
            return new RestRequest(resource, method);
        }

        /// <summary>
        /// Gets WebApiClientViewModelCreator
        /// </summary>
        public static IWebApiClientViewModelCreator Instance { get; } = new WebApiClientViewModelCreator();

        /// <summary>
        /// The private constructor keeps Instance as the only way to get this creator, so all
        /// callers share one object.
        /// </summary>
        private WebApiClientViewModelCreator()
        {
        }
    }
}
